/*
 * Drops a platform to movePos.y after the player touches it, then snaps it back. OnTriggerEnter
 * starts InitFall once per cycle. InitFall turns the platform red, waits delay, and lets
 * FixedUpdate ease it down until resetTime has passed. It then restores the platform's color and
 * start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlatFalling : MonoBehaviour {

    public Vector3 movePos;
    public float delay, resetTime;
    private Vector3 startPoint;

    private bool canFall;
    private bool falling;
    public float smoothTime;
    private Vector3 vel = Vector3.zero;
    private float defST;

    private Color defaultColor;

    public void Start() {
        defST = smoothTime;
        defaultColor = GetComponent<Renderer>().material.color;
        startPoint.x = gameObject.transform.position.x;
        startPoint.y = gameObject.transform.position.y;
        startPoint.z = gameObject.transform.position.z;

        // Only the inspector y is kept as the target height, so the drop is straight down.
        movePos.x = transform.position.x;
        movePos.z = transform.position.z;
    }

    public void FixedUpdate() {

        if (canFall == true) {
            gameObject.transform.position = Vector3.SmoothDamp(transform.position, movePos, ref vel, smoothTime);
            // Shrinking smoothTime by 0.09 per step, down to about 0.5, makes the fall speed up;
            // starting from 1.4 this takes about ten steps.
            if (smoothTime > 0.5f) { smoothTime -= 0.09f; }
        } else {
            smoothTime = defST;
            vel = Vector3.zero;
        }

        if (transform.position.y < movePos.y + 0.01f) { canFall = false; }


    }

    public void OnTriggerEnter(Collider col) {

        if (col.tag == "Player" && falling == false) {
            StartCoroutine_Auto(InitFall());
        }

    }

    public IEnumerator InitFall() {

        falling = true;
        gameObject.renderer.material.color = Color.red;
        yield return new WaitForSeconds(delay);
        canFall = true;
        yield return new WaitForSeconds(resetTime);
        canFall = false;
        GetComponent<Renderer>().material.color = defaultColor;
        this.transform.position = startPoint;
        falling = false;
    }
}
