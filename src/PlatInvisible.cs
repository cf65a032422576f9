/*
 * Hides this object's renderer at start and shows it for good once an object tagged Player enters
 * the trigger.
 */
using UnityEngine;

[System.Serializable]
public class PlatInvisible : MonoBehaviour {

    public void Start() {
        GetComponent<Renderer>().enabled = false;
    }

    public void OnTriggerEnter(Collider col) {

        if (col.tag == "Player") {
            BlinkVisible();
        }
    }

    public void BlinkVisible() {
        GetComponent<Renderer>().enabled = true;

    }
}
