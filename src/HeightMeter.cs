using UnityEngine;

[System.Serializable]
public class HeightMeter : MonoBehaviour {

	// Top and Bottom of map
	public Transform topScreen;
	public Transform bottomScreen;
	
	// Top and Bottom of Meter
	public Transform topMeter;
	public Transform bottomMeter;

	// Player
	private Transform player;
	public Transform playerInd;
	private float playerRel;
	private float playerIndRel;
	
	//Lava
	public Transform lava;
	public Transform lavaInd;
	private float lavaRel;
	private float lavaIndRel;
	
	//Stored locations
	private Vector3 topS;
	private Vector3 botS;
	private Vector3 topM;
	private Vector3 botM;
	
	// distance between points
	private float mPerTop;
	private float mPerBot;
	private float sPerTop;
	private float sPerBot;
	
	/// <summary>
	/// Needs scene objects named "LavaMarker", "MarkerTop", "MarkerBottom" and one tagged "Player".
	/// </summary>
	public virtual void Awake ()
	{
		lava = GameObject.Find("LavaMarker").transform;
		topScreen = GameObject.Find("MarkerTop").transform;
   		bottomScreen = GameObject.Find("MarkerBottom").transform;

   		player = GameObject.FindGameObjectWithTag("Player").transform;
		
		// Calculate our stored vectors
		topS = topScreen.position;
		botS = bottomScreen.position;
		topM = topMeter.position;
		botM = bottomMeter.position;
		//calculate our distance
		mPerTop = topMeter.position.y - bottomMeter.position.y;
		mPerBot = 0;
		sPerTop = topScreen.position.y- bottomScreen.position.y;
		sPerBot = 0;
	}
	public virtual void Update ()
	{
		// Player
		playerRel = (player.position.y - bottomScreen.position.y);		// Are we above the bottom?
		
		//Lava
		lavaRel = (lava.position.y - bottomScreen.position.y);
		
		// Divides by sPerTop, so MarkerTop and MarkerBottom must have different heights.
		float playerRel2 = playerRel/sPerTop; 	// How far are we on the player scale.
		float lavaRel2 = lavaRel/sPerTop; 		// How far is the lava.
				
		float playerIndY = mPerTop * playerRel2;			// Where are we on the final indicator.
		float lavaIndY = mPerTop * lavaRel2;				// Where is the lava on the final indicator.
		// The player marker is clamped only at the top and the lava marker only at the bottom.
		if(playerIndY + bottomMeter.position.y < topMeter.position.y)
			playerInd.position = new Vector3(playerInd.position.x, playerIndY + bottomMeter.position.y, playerInd.position.z);
		else
			playerInd.position = new Vector3(playerInd.position.x, topMeter.position.y, playerInd.position.z);		// Stay within limits.
		//Lava
		if(lavaIndY + bottomMeter.position.y > bottomMeter.position.y)
			lavaInd.position = new Vector3(lavaInd.position.x, lavaIndY + bottomMeter.position.y, lavaInd.position.z);
		else 
			lavaInd.position = new Vector3(lavaInd.position.x, bottomMeter.position.y, lavaInd.position.z);		// Stay within limits.
		

	}
}
