/*
 * Moves a platform by moveAmmount once the player steps on it and eases it back when the player
 * leaves; with fallAfter it instead drops after arriving, then snaps to its start. InitMove turns
 * the platform blue and sets canMove after delay, while InitReset sets canReset. FixedUpdate eases
 * toward movePos, startPoint or the fall point, checking the flags in that order. It then tests
 * for arrival and starts InitFall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlatMoving : MonoBehaviour {

    public Vector3 moveAmmount;
    private Vector3 movePos;
    public float delay, resetTime;
    private Vector3 startPoint;
    private bool canMove, canReset;

    public float smoothTime;
    public float fallSmoothTime;

    public bool fallAfter, disappearAfter;

    private Vector3 vel = Vector3.zero;
    float defST, defFST;

    private Color defaultColor;

    private bool canFall, canVanish;

    public void Start() {
        defST = smoothTime;
        defFST = fallSmoothTime;
        defaultColor = GetComponent<Renderer>().material.color;

        startPoint.x = transform.position.x;
        startPoint.y = transform.position.y;
        startPoint.z = transform.position.z;

        // The target is fixed at Start as the starting position plus moveAmmount.
        movePos.x = startPoint.x + moveAmmount.x;
        movePos.y = startPoint.y + moveAmmount.y;
        movePos.z = startPoint.z + moveAmmount.z;
    }

    public void FixedUpdate() {

        if (canMove == true) {
            gameObject.transform.position = Vector3.SmoothDamp(transform.position, movePos, ref vel, smoothTime);
        } else if (canReset == true) {
            gameObject.transform.position = Vector3.SmoothDamp(transform.position, startPoint, ref vel, smoothTime);
        } else if (canFall == true) {
            // Falls toward a point 5 units below movePos at the starting depth; start (0,0,0) with
            // moveAmmount (3,2,0) falls toward (3,-3,0).
            gameObject.transform.position = Vector3.SmoothDamp(transform.position, new Vector3(movePos.x, movePos.y - 5, startPoint.z), ref vel, fallSmoothTime);
            if (fallSmoothTime > 0.5f) { fallSmoothTime -= 0.09f; }
        }

        // Each branch picks each axis's comparison by the direction of the move; moveAmmount
        // (4,-2,0) takes the third branch and arrives once y is below start.y - 1.99 and x is
        // above start.x + 3.99.
        if (movePos.y > startPoint.y && movePos.x > startPoint.x) {
            // Still true every step while parked at the target, and while a platform that moved
            // sideways or down falls, so InitFall starts each physics step; it does nothing while
            // the platform already falls.
            if (transform.position.y > movePos.y - 0.01f && transform.position.x > movePos.x - 0.01f) { canMove = false; StartCoroutine_Auto(InitFall()); }
        } else if (movePos.y > startPoint.y) {
            if (transform.position.y > movePos.y - 0.01f && transform.position.x < movePos.x + 0.01f) { canMove = false; StartCoroutine_Auto(InitFall()); }
        } else if (movePos.x > startPoint.x) {
            if (transform.position.y < movePos.y + 0.01f && transform.position.x > movePos.x - 0.01f) { canMove = false; StartCoroutine_Auto(InitFall()); }
        } else {
            if (transform.position.y < movePos.y + 0.01f && transform.position.x < movePos.x + 0.01f) { canMove = false; StartCoroutine_Auto(InitFall()); }
        }
    }

    public void OnTriggerEnter(Collider col) {

        // Touches are ignored while the platform falls.
        if(col.tag == "Player" && canFall == false) {
            StartCoroutine_Auto(InitMove());
        }

    }

    public void OnTriggerExit(Collider col) {

        // A fallAfter platform stays where it is when the player leaves, until its fall resets it.
        if (col.tag == "Player" && fallAfter == false) {
            InitReset();
        }
    }

    public IEnumerator InitMove() {
        if (canMove == false) {
            // Velocity is kept when the platform is already moving, so a re-entry doesn't jerk it.
            vel = Vector3.zero;
        }

        gameObject.renderer.material.color = Color.blue;
        canReset = false;
        yield return new WaitForSeconds(delay);
        canMove = true;
    }

    public void InitReset() {

        if (canReset == false) {
            vel = Vector3.zero;
        }            

        canMove = false;
        GetComponent<Renderer>().material.color = defaultColor;
        canReset = true;
    }

    public IEnumerator InitFall() {

        // The canFall guard makes the repeated per-step calls do nothing during a fall.
        if (fallAfter == true && canFall == false) {
            vel = Vector3.zero;
            fallSmoothTime = defFST;

            gameObject.GetComponent<Renderer>().material.color = Color.red;
            canFall = true;
            yield return new WaitForSeconds(resetTime);
            canFall = false;
            GetComponent<Renderer>().material.color = defaultColor;
            // canMove stays false, so after the snap the platform waits at its start for the next
            // entry.
            this.transform.position = startPoint;
        }
    }
}
