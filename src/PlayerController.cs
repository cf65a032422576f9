/*
 * Drives a platformer character through its CharacterController. Each Update reads horizontal
 * input from the "Horizontal" axis, from the "HOR" axis when OUYA is set, or from GameMenu.vertMov
 * when touchControls is set. It then applies jumping and gravity, moves the controller, flips the
 * sprite and plays a matching animation. OnControllerColliderHit marks the surface landed on as
 * the active platform, and MoveCharactor adds that platform's movement and turn to the player's
 * own. Other objects request jumps through MakeJump, and ChangeGravity stops all movement.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class PlayerController:MonoBehaviour {
	// Animation & Direction
	public CharacterAnimationState charState;
	public GameObject theSprite;
	public tk2dAnimatedSprite animSprite;
	/// <summary>
	/// Starting sprite x scale, kept so that facing can flip by sign without losing its size.
	/// </summary>
	private float xScale;
	// Movement
	public float speed = 6;									// Horizontal speed
	public float jumpSpeed = 8;								// Jump Ignition speed
	public float gravity = 20;								// Velocity of simulated Gravity
	public int canJump = 0;									// Are we allowed to jump
	public int maxJumps = 2;								// Hom many jumps can we do
	public Vector3 moveDirection = Vector3.zero;			// Direction of travel
	public bool faceRight = true; 							// Are we facing Right?
	public bool onWall = false;
	public CharacterController controller;
	/// <summary>
	/// Grounded frames move down by antiBump times speed, 0.75 × 6 = 4.5 units per second with
	/// defaults, which keeps the controller pressed against the ground.
	/// </summary>
	public float antiBump = .75f;
	public bool touchControls = false;
	public float xChanger = 0;
	public string hover;
	/// <summary>
	/// Set by MakeJump and used up by Jumping on the next Update.
	/// </summary>
	private bool makeJump = false;
	public bool OUYA = false;
	
	// Moving Platform
	private Transform activePlatform;
	private Vector3 activeLocalPlatformPoint;
	private Vector3 activeGlobalPlatformPoint;
	private Vector3 lastPlatformVelocity;
	private Quaternion activeLocalPlatformRotation;
	private Quaternion activeGlobalPlatformRotation;
	private bool canMove = true;
	private bool startedLevel = false;

	public virtual void Awake ()
	{
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		animSprite = (tk2dAnimatedSprite)theSprite.GetComponent(typeof(tk2dAnimatedSprite));
		faceRight = true;
		xScale = theSprite.transform.localScale.x;
	}
	
	public virtual void Update () 
	{
		if (canMove)
		{
			if (controller.isGrounded)  										// Are we grounded?
			{
				if(canJump > 0)
				{
					if(SoundManager.inst) SoundManager.inst.PlayLand();
					canJump = 0;
				}
				if(!touchControls)
				{
					if(!startedLevel)
					{	
						if(Input.GetAxis("HOR") > 0.01f || Input.GetAxis("HOR") < -0.01f )
						{
							startedLevel = true;
							PlayerCols.levelOver = false;
						}
					}
					if(!OUYA) // NO OUYA
						moveDirection = new Vector3(Input.GetAxis("Horizontal"), -antiBump, 0); 	// Get and calc Input direction
					else		//IS OUYA
					{
						print ("YO");
						moveDirection = new Vector3(Input.GetAxis("HOR"), -antiBump, 0); 	// Get and calc Input direction
					}
				}
				else
				{
					moveDirection = new Vector3(GameMenu.vertMov.x, -antiBump, 0);
				}

				// Converted to world space and then scaled, so with default speed and no rotation,
				// axis 1 gives x = 6 and y = -4.5.
				moveDirection = transform.TransformDirection(moveDirection);				// Allows Jump direction to be good when we're on moving platform.

				moveDirection *= speed;
				if(moveDirection.x >= .1f || moveDirection.x <= -.1f)
				{
					charState = CharacterAnimationState.walk;
				}
				else charState = CharacterAnimationState.idle;
			}
			else																		// If we're not grounded.
			{
				charState = CharacterAnimationState.jump;
				if(!touchControls)
				{
					if(!OUYA)
						moveDirection.x = Input.GetAxis("Horizontal");
					else 
						moveDirection.x = Input.GetAxis("HOR");
				}
				else moveDirection.x = GameMenu.vertMov.x;
				moveDirection.x *= speed;
			}
			Jumping();
			// Gravity is added only in the air, since grounded frames rebuild y from scratch.
			// Leaving the ground also drops the platform, so the player no longer follows its
			// motion.
			if (!controller.isGrounded)
			{
				activePlatform = null;
				moveDirection.y -= gravity * Time.deltaTime;							// Ignore gravity if we're grounded.
			}

			MoveCharactor();															// Actually move character around.
			DetectDirection();
		}
		RunAnimation();
	}
	
	public virtual void DetectDirection()											// If we are not facing the right direction.
	{
		// The 0.5 dead zone applies after the speed multiply; axis 0.05 × 6 = 0.3 leaves the
		// facing unchanged.
		if(moveDirection.x >= .5f){
			faceRight = true;
			Vector3 scale = theSprite.transform.localScale;
			scale.x = xScale;
			theSprite.transform.localScale	= scale;
		}
		else if(moveDirection.x <=-.5f){
			faceRight = false;
			Vector3 scale = theSprite.transform.localScale;
			scale.x = -xScale;
			theSprite.transform.localScale	= scale;
		}
	}

	public virtual void Jumping()
	{
		// Each press allows one jump until the limit, so holding Jump does not use them all.
		if(canJump != maxJumps)										// If we can still jump.
		{
			// Key presses and MakeJump requests both count. With defaults, y starts at 8 and loses
			// 20 per second, so the apex comes after 0.4 seconds.
			if(Input.GetButtonDown("Jump") || Input.GetKeyDown("w") || makeJump)
			{
				canJump++;
				moveDirection.y = jumpSpeed;
				makeJump = false;
			}
		}
	}

	public virtual void MoveCharactor()
	{	
		// The point saved after last frame's move is projected through the platform's current
		// transform. The difference is how far the platform carried the player, and it is applied
		// before the player's own motion.
		if(activePlatform != null)
		{
			Vector3 newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
			Vector3 moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
			if (moveDistance != Vector3.zero)
				controller.Move(moveDistance);

			lastPlatformVelocity = (newGlobalPlatformPoint - activeGlobalPlatformPoint) / Time.deltaTime;

			Quaternion newGlobalPlatformRotation = activePlatform.rotation * activeLocalPlatformRotation;
			Quaternion rotationDiff = newGlobalPlatformRotation * Quaternion.Inverse(activeGlobalPlatformRotation);

			// Keeps only the platform's turn about the player's up axis, dropping any tilt, so the
			// player stays upright.
			rotationDiff = Quaternion.FromToRotation(rotationDiff * transform.up, transform.up) * rotationDiff;
			transform.rotation = rotationDiff * transform.rotation;
		}
		else
		{
			lastPlatformVelocity = Vector3.zero;
		}
		controller.Move(moveDirection * Time.deltaTime);
		if(activePlatform != null)
		{
			// Saved in platform space after moving, so the next frame can measure the platform's
			// motion.
			activeGlobalPlatformPoint = transform.position;
			activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
			activeGlobalPlatformRotation = transform.rotation;
			activeLocalPlatformRotation = Quaternion.Inverse(activePlatform.rotation) * transform.rotation;
		}
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{

		// Landing almost straight down on a surface that faces mostly up makes that collider the
		// active platform.
		if(hit.moveDirection.y < -.9f)
			if(hit.normal.y > .5f)
				activePlatform = hit.collider.transform;
		// Touching only a ceiling adds an extra gravity step, which cuts the rise short.
		if(controller.collisionFlags == CollisionFlags.Above)
		{
			moveDirection.y -= gravity * Time.deltaTime;
		}
	}

	public virtual void OnGUI()
	{		
	}
	public virtual void ManualLeft()
	{
		xChanger = -1;
	}
	public virtual void ManualRight()
	{
		xChanger = 1;
	}
	public virtual void ManualStop()
	{
		xChanger = 0;
	}

	//Animation
	public virtual void RunAnimation()
	{
		// Play is called only when the clip changes, so a running clip is not restarted every
		// frame.
		switch (charState)
		{
		case CharacterAnimationState.idle:
			if( animSprite.CurrentClip.name != "Idle" )
			{
				animSprite.Play("Idle");
			}
			break;
		case CharacterAnimationState.walk:
			if( animSprite.CurrentClip.name != "Walk" )
			{
				animSprite.Play("Walk");
			}
			break;
		case CharacterAnimationState.jump:
			if( animSprite.CurrentClip.name != "Jump" )
			{
				animSprite.Play("Jump");
			}
			break;
		case CharacterAnimationState.die:
			if(animSprite.CurrentClip.name != "Die" )
			{
				animSprite.Play("Die");
			}
			break;
		}
	}
	public virtual void MakeJump()
	{
		if(canJump != maxJumps)
		{
			makeJump = true;
		}
	}
	/// <summary>
	/// Also switches to the die animation and clears canMove. Nothing in this class sets canMove
	/// back, so Update stops moving the character while RunAnimation keeps playing.
	/// </summary>
	public virtual void ChangeGravity(float chg)
	{
		gravity = chg;
		charState = CharacterAnimationState.die;
		canMove = false;
	}
}
