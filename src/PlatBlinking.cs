/*
 * Toggles theObj's active state on a timer, on player contact, or both. FixedUpdate toggles
 * whenever switchable and automated are both set, and Cycle clears switchable for the wait. A
 * touch toggles theObj and sets switchableOverride, so a running Cycle won't re-arm switching.
 * ForceCycle then waits delay, re-arms switching and, for a block that is not automated, toggles
 * it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlatBlinking : MonoBehaviour {

    public GameObject theObj;
    public float delay, offDelay, startDelay;
    public bool startsOn, switchOnTouch, automated, resets;
    bool switchableOverride;

    private bool switchable = true;

    public void Awake() {
        // DelayStart runs up to its first yield right here, so an automated block stays idle for
        // startDelay.
        StartCoroutine_Auto(DelayStart());
        switchable = true;
        if (startsOn == true) { Alternate(); }
    }

    public void FixedUpdate() {
        if (switchable == true && automated == true) {
            // Toggles first so Cycle waits delay while theObj is on and offDelay while it is off.
            // Cycle sets switchable again after its wait; without resets the block toggles once.
            switchable = false;
            Alternate();
            if (resets) { StartCoroutine_Auto(Cycle()); }
        }
    }

    public void OnTriggerEnter(Collider col) {

        // Reacts only while theObj is active, so a touch can switch it off but never back on.
        if (switchOnTouch == true && col.tag == "Player" && theObj.active) {
            if (SoundManager.inst) { SoundManager.inst.PlayBreakWall();}
            if (resets) { StartCoroutine_Auto(ForceCycle()); }
            switchableOverride = true;
            Alternate();
        }

    }

    public IEnumerator Cycle() {
        // With offDelay 0 both phases last delay; with delay 2 and offDelay 0.5, theObj stays on
        // for 2 s and off for 0.5 s.
        if (offDelay == 0) {
            switchable = false;
            yield return new WaitForSeconds(delay);
            if (switchableOverride == false) { switchable = true; }
        } else {
            switchable = false;
            if (theObj.active) {
                yield return new WaitForSeconds(delay);
            } else {
                yield return new WaitForSeconds(offDelay);
            }

            if (switchableOverride == false) { switchable = true; }

        }
    }

    public IEnumerator ForceCycle() {
        switchable = false;
        yield return new WaitForSeconds(delay);
        switchable = true;
        switchableOverride = false;
        if (automated == false) { Alternate(); }
    }

    public void Alternate() { theObj.active = !theObj.active; }

    public IEnumerator DelayStart() {
        if (automated == true) {
            automated = false;
            yield return new WaitForSeconds(startDelay);
            automated = true;
        }
    }
}
