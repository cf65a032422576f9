/*
 * Moves a CharacterController from the Horizontal axis and the w or space keys, flips facing by
 * negating the x scale, and adds gravity while airborne. Each physics step FixedUpdate builds the
 * movement vector and calls MoveCharactor. MoveCharactor first applies how far the platform under
 * the character moved since the last step, then applies the movement. It then records the
 * character's pose relative to that platform, which OnControllerColliderHit picks during Move.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class MovePlayer : MonoBehaviour {

    private Vector3 movement = Vector3.zero;
    private CharacterController controller;

    /// <summary>
    /// Counts jumps spent since the character was last grounded; with maxJumps 2, one jump from the
    /// ground and one in the air are allowed.
    /// </summary>
    private int canJump;
    private bool jumpHeld;

    /// <summary>
    /// Original x scale captured in Awake; facing sets the scale to this value or its negation, so
    /// repeated flips never compound.
    /// </summary>
    private float xScale;

    public float speed, jumpStrength, gravitySpd;

    public bool faceRight;

    public int maxJumps;

    private CollisionFlags collisionFlags;

    private Transform activePlatform;
    /// <summary>
    /// Character position and rotation recorded after the last move, both in world space and in the
    /// platform's local space.
    /// </summary>
    private Vector3 activeLocalPlatformPoint;
    private Vector3 activeGlobalPlatformPoint;
    private Vector3 lastPlatformVelocity;
    private Quaternion activeLocalPlatformRotation;
    private Quaternion activeGlobalPlatformRotation;

    public void Awake() { controller = (CharacterController)GetComponent(typeof(CharacterController)); faceRight = true; xScale = gameObject.transform.localScale.x; }

    public void FixedUpdate() {

        movement.x = Input.GetAxis("Horizontal") * speed;

        if (Input.GetAxis("Horizontal") > 0) {
            faceRight = true;
            Vector3 scale = gameObject.transform.localScale;
            scale.x = xScale;
            gameObject.transform.localScale = scale;
        }
        if (Input.GetAxis("Horizontal") < 0) {
            faceRight = false;
            Vector3 scale = gameObject.transform.localScale;
            scale.x = -xScale;
            gameObject.transform.localScale = scale;
        }

        if (controller.isGrounded) { canJump = 0; }


        // A press spends one jump however many physics steps the key is held.
        bool jumpKey = Input.GetKey("w") || Input.GetKey("space");
        if (canJump < maxJumps) {
            if (jumpKey && !jumpHeld) {
                canJump++;
                movement.y = jumpStrength;
            }
        }
        jumpHeld = jumpKey;


        // With gravitySpd 20 and a 0.02 s step, movement.y drops by 0.4 per airborne step; while
        // grounded it is left unchanged.
        if (!controller.isGrounded) { activePlatform = null; movement.y -= gravitySpd * Time.deltaTime; }

        print(controller.isGrounded);
        MoveCharactor();
    }

    public void MoveCharactor() {

        if (activePlatform != null) {

            Vector3 newPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
            Vector3 moveDistance = (newPlatformPoint - activeGlobalPlatformPoint);

            if (moveDistance != Vector3.zero) {
                controller.Move(moveDistance);
            }

            lastPlatformVelocity = (newPlatformPoint - activeGlobalPlatformPoint);

            Quaternion newGlobalPlatformRotation = activePlatform.rotation * activeLocalPlatformRotation;
            Quaternion rotationDiff = newGlobalPlatformRotation * Quaternion.Inverse(activeGlobalPlatformRotation);


            // Removes any tilt from the platform's rotation change, so only turning about the
            // character's up axis is carried over.
            rotationDiff = Quaternion.FromToRotation(rotationDiff * transform.up, transform.up) * rotationDiff;
            transform.rotation = rotationDiff * transform.rotation;

        } else {
            lastPlatformVelocity = Vector3.zero;
        }

        controller.Move(movement);

        if (activePlatform != null) {
            // Recorded after the move so that the next step's difference measures only how far the
            // platform itself moved.
            activeGlobalPlatformPoint = transform.position;
            activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);

            activeGlobalPlatformRotation = transform.rotation;
            activeLocalPlatformRotation = Quaternion.Inverse(activePlatform.rotation) * transform.rotation;
        }
    }

    public void OnControllerColliderHit(ControllerColliderHit hit) {

        // A nearly straight-down move onto a surface whose normal points mostly upward marks that
        // surface as the platform.
        if (hit.moveDirection.y < -0.9f) {
            if (hit.normal.y > 0.5f) {
                activePlatform = hit.collider.transform;
            }
        }

        // Equality matches only when Above is the sole flag set; such a ceiling hit subtracts one
        // extra gravity step.
        if (controller.collisionFlags == CollisionFlags.Above) {

            movement.y -= gravitySpd * Time.deltaTime;

        }

    }
}
