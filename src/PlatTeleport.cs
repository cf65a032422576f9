/*
 * Moves an object tagged Player to movePos's x and y, keeping its z. This happens either after
 * delay on each entry or, in stay mode, once a counter drains. The counter is the red and green of
 * managedColor: each stay step lowers it by upNum, and FixedUpdate raises it after exit until red
 * reaches 1. Green reaching 0 starts one InitTeleport, with repeatStopper blocking another until
 * resetTime ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlatTeleport : MonoBehaviour {

    public Transform movePos; //moves to this point
    public float delay, resetTime; //delay to teleport, time until it can run again
    public bool instantTel; //teleport instantly?

    private Vector3 startPoint; //starting position
    private bool canFall;
    private Color defaultColor;
    private Color managedColor;

    public float upNum;
    private bool countUp;
    private bool repeatStopper = true;

    public void Start() {

        defaultColor = Color.black;
        managedColor = Color.black;

        startPoint.x = transform.position.x;
        startPoint.y = transform.position.y;
        startPoint.z = transform.position.z;


    }

    public void FixedUpdate() {
        // With upNum 0.02 the counter climbs from 0 to 1 in 50 physics steps and drains back in
        // about 50 stay steps.
        if (countUp == true && managedColor.r < 1) {
            managedColor.g += upNum;
            managedColor.r += upNum;
        }
    }

    public void OnTriggerEnter(Collider col) {

        if (instantTel == true) {
            if (col.tag == "Player") {
                StartCoroutine_Auto(InitTeleport(col.gameObject));

            }
        }


    }

    public void OnTriggerStay(Collider col) {

        if (instantTel == false) {
            if (col.tag == "Player") {
                Teleporting(col.gameObject);
                countUp = false;
            }
        }

    }

    public void OnTriggerExit(Collider col) {
        if (col.tag == "Player" ) {
            countUp = true;
        }
    }

    public IEnumerator InitTeleport(GameObject theObj) {

        yield return new WaitForSeconds(delay);

        if (SoundManager.inst) { SoundManager.inst.PlayTeleport();}

        theObj.transform.position = new Vector3(movePos.position.x, movePos.position.y, theObj.transform.position.z);
        // The effect spawns half a unit below the new position and is destroyed after 2 s.
        var particle = (GameObject)Instantiate(VarHolder.telePar, new Vector3(theObj.transform.position.x, theObj.transform.position.y - 0.5f, theObj.transform.position.z), theObj.transform.rotation);
        Destroy(particle, 2);

        yield return new WaitForSeconds(resetTime);

        // Back to black, so the counter restarts from 0 and discards anything FixedUpdate added
        // since the exit.
        managedColor = defaultColor;

        repeatStopper = true;
    }

    public void Teleporting (GameObject c) {

        Color color = managedColor;
        color.r -= upNum;
        color.g -= upNum;
        managedColor = new Color(color.r, color.g, color.b);
        if (managedColor.g <= 0 && repeatStopper == true) {
            repeatStopper = false;
            StartCoroutine_Auto(InitTeleport(c));
        }
    }
}
