/*
 * Turns on-screen button presses, from the mouse or from touches, into a shared horizontal input
 * value that other scripts read through the static vertMov. Update calls MultiTouchy or Mouse,
 * depending on whether multitouch was enabled at Start. Both cast rays from this object's camera
 * at colliders tagged MoveBtns, set the left and right flags, or send MakeJump to the player.
 * Update then ramps vertMov.x toward -1 or 1 from those flags. The first button hit also clears
 * PlayerCols.levelOver, once.
 */
using UnityEngine;

[System.Serializable]
public class GameMenu : MonoBehaviour {

	public GameObject player;
	public bool isTouch = false;
	private bool startedLevel = false;
	/// <summary>
	/// Static, so a single value is shared by every GameMenu; PlayerController reads its x when
	/// touchControls is on.
	/// </summary>
	[System.NonSerialized]
	public static Vector3 vertMov;
	//booleaans to override touch events
	private bool right = false;
	private bool left = false;
	private bool OUYA = true;

	public virtual void Start () {
		if(Input.multiTouchEnabled)	isTouch = true;
	}

	public virtual void Update () {
		if(isTouch)
				MultiTouchy();
		else
			Mouse();
		if(OUYA)
		{
			if(Input.GetButtonDown("O"))
			{
				player.SendMessage("MakeJump");
			}
		}
		/***** BUTTON EVENTS *********/
		if(left)
		{
			// A reversal first zeroes the value, then it changes by 0.1 each frame. The limit is
			// checked before each step, so the value can settle just past ±1, at about -1.1.
			if(vertMov.x > 0.01)	vertMov.x = 0;	// Can't move right
			if(vertMov.x >= -1)	vertMov.x -= 0.1f;
		}
		else if(right)
		{
			if(vertMov.x < -0.01)	vertMov.x = 0;
			if(vertMov.x <= 1)	vertMov.x += 0.1f;
		}
	}
	public virtual void Mouse ()
	{
		if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
		{
			if(!startedLevel)
			{	
				startedLevel = true;
				PlayerCols.levelOver = false;
			}
		}
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		var hit = new RaycastHit();
		Debug.DrawRay(ray.origin,ray.direction*10, Color.cyan);
		if (Input.GetButton("Fire1") && Physics.Raycast(ray, out hit, 10)) {
			if(hit.collider.tag == "MoveBtns")
			{	
				if(!startedLevel)
				{	
					startedLevel = true;
					PlayerCols.levelOver = false;
				}
				if(hit.collider.name == "BtnJump" && Input.GetButtonDown("Fire1")) player.SendMessage("MakeJump");

				if(hit.collider.name == "BtnLeft")
				{
					right = false;
					left = true;
				}
				else if(hit.collider.name == "BtnRight")
				{
					left = false;
					right = true;
				}
				else if(Input.touchCount < 2)
				{
					// Any other MoveBtns collider, such as the jump button, stops horizontal
					// movement unless a second touch may still be holding a direction.
					vertMov.x = 0;
					left = false;
					right = false;
				}
			}
			else { vertMov.x = 0; left = false; right = false; }
		}
		else { vertMov.x = 0; left = false; right = false; }
	}
	
	public virtual void MultiTouchy () {
		if(Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary) {
					Ray ray = camera.ScreenPointToRay(Input.GetTouch(i).position);
					var hit = new RaycastHit();
					Debug.DrawRay(ray.origin,ray.direction*20, Color.cyan);
					if (Physics.Raycast(ray, out hit, 10)) {
						print (hit.collider.name);
						if(hit.collider.tag == "MoveBtns")
						{	
							if(!startedLevel)
							{	
								startedLevel = true;
								PlayerCols.levelOver = false;
							}
							
							if(hit.collider.name == "BtnJump") if(Input.GetTouch(i).phase == TouchPhase.Began) player.SendMessage("MakeJump");
							// Work out direction here
							
							if(hit.collider.name == "BtnLeft")
							{
								right = false;
								left = true;
							}
							else if(hit.collider.name == "BtnRight")
							{
								left = false;
								right = true;
							}
							else if(Input.touchCount < 2)
							{
								vertMov.x = 0;
								left = false;
								right = false;
							}
						}
					}
				}
			}
		}
		else
		{
			vertMov.x = 0;
			left = false;
			right = false;
		}
	}
}
