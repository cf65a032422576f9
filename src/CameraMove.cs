/*
 * Lets the player drag this object with the mouse. Update starts a drag when a Fire1 ray hits this
 * object's own collider, and clears the drag when Fire1 is released. DragMe then moves the object
 * under the cursor every frame while the drag lasts.
 */
using UnityEngine;

[System.Serializable]
public class CameraMove : MonoBehaviour {

	public Vector3 screenSpace;
	public Vector3 offset;
	public bool havePosition;
	public bool isDragging;

	public virtual void Start () {
	
	}

	public virtual void DragMe()
	{
		if(isDragging)
		{
			if(!havePosition)
			{
				// The offset and screen depth are captured once per drag, so the object keeps its
				// distance from the cursor and stays at the same depth instead of snapping its
				// pivot to the pointer.
				screenSpace = Camera.main.WorldToScreenPoint(transform.position);
				offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
				havePosition = true;
			}
			Vector3 tempMouse = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
			Vector3 tempCurPosition = Camera.main.ScreenToWorldPoint(tempMouse) + offset;

			transform.position = tempCurPosition;
		}
	}

	public virtual void Update () {
		if(Input.GetButton("Fire1"))
		{
			Ray toScreen = Camera.main.ScreenPointToRay(Input.mousePosition );
			var hit = new RaycastHit();
			if(Physics.Raycast(toScreen, out hit))
			{
				if(hit.collider.gameObject == gameObject)
				{
					isDragging = true;
				}
			}
		}
		if(Input.GetButtonUp("Fire1"))
		{
			isDragging = false;
			havePosition = false;
		}
		DragMe();
	}
}
