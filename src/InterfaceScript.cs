/*
 * Sets up the in-game HUD. Awake builds a four-step counter graphic for each of the four
 * power-ups, choosing the touch or controller variant from the GameManager's current system, and
 * hides the button overlay that does not apply. Other components then call in to set the counter
 * levels, show or hide the splash and trial objects, and animate the up/down buttons. Update
 * counts down the press timer used by HandleUpDownButtons.
 */
using UnityEngine;

[System.Serializable]
public class PowerUpGraphic
{
	public string _name;
	public GameObject[] graphic;
	
	/// <summary>
	/// Looks up children named x1 to x4 under "&lt;name&gt;" or "&lt;name&gt; Touch", so the scene
	/// must contain all four for ShowGraphic to work.
	/// </summary>
	public PowerUpGraphic (string n, bool isTouch){
		_name = n;
		graphic = new GameObject[4];
		
		for (int i=0; i<4; i++)
		{
			if (isTouch)
				graphic[i] = GameObject.Find(_name + " Touch/x" + (i+1));
			else
				graphic[i] = GameObject.Find(_name + "/x" + (i+1));
		}
		
	}
	
	public virtual void ShowGraphic (int amount){
		// Activates the first amount objects and deactivates the rest; amount 2 shows x1 and x2,
		// amount 0 or less hides all four, and any value above 4 shows all four.
		for (int i=0; i<4; i++)
		{						
			if (amount-1 >= i)
				graphic[i].SetActiveRecursively(true);
			else
				graphic[i].SetActiveRecursively(false);				
		}
	}	
}

[System.Serializable]
public class InterfaceScript : MonoBehaviour {
	
	// Data
	GameManager game;
	public PowerUpGraphic magnet;
	public PowerUpGraphic slow;
	public PowerUpGraphic shield;
	public PowerUpGraphic shockwave;	
	GameObject up;
	GameObject down;
	public GameObject upTouch;
	public GameObject downTouch;
	float buttontimer;
	public bool isSplashing;
	
	// Use this for initialization
	public virtual void Awake () {		
		up = GameObject.Find("Up_Pressed");
		down = GameObject.Find("Down_Pressed");
		// The GameManager must be found before the graphics are built, because both the touch
		// check and TogglePowerUps read from it.
		game = GameObject.Find("Main Camera").GetComponent("GameManager") as GameManager;
		
		// Create power up graphics.
		magnet = new PowerUpGraphic("Magnet", game.currentSystem == system.Touch);
		slow = new PowerUpGraphic("Slow Time", game.currentSystem == system.Touch);
		shield = new PowerUpGraphic("Shield", game.currentSystem == system.Touch);
		shockwave = new PowerUpGraphic("Shockwave", game.currentSystem == system.Touch);		

		// turn them off to begin with.
		TogglePowerUps(new int[4]{0,0,0,0});
									
		upTouch = GameObject.Find("TouchUp");
		downTouch = GameObject.Find("TouchDown");
			
		// show the correct buttons overlay.
		if (game.currentSystem == system.Touch){
						
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("ControllerButtons"))		
				g.SetActiveRecursively(false);
			
		}else{
			
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("TouchButtons"))		
				g.SetActiveRecursively(false);
			
		}
	}
	
	public virtual void NoSplash(){
		isSplashing = false;
		GameObject.Find("Splash").SetActiveRecursively(false);
	}
	
	public virtual void ShowSplash(){
		isSplashing = true;
		GameObject.Find("Splash").SetActiveRecursively(true);
	}
	
	public virtual void SetTouch (){
	}
	
	public virtual void StartGame(){		
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("MenuText")){
			g.renderer.enabled = false;
		}
		
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("ControllerButtons"))		
			g.SetActiveRecursively(false);
			
		GameObject.Find("Tip of the play").renderer.enabled = false;
	}
	
	/// <summary>
	/// arr needs at least four entries, in the order magnet, slow, shield, shockwave; in trial mode
	/// the shockwave counter is left as it is.
	/// </summary>
	public virtual void TogglePowerUps(int[] arr)
	{
		magnet.ShowGraphic(arr[0]);
		slow.ShowGraphic(arr[1]);
		shield.ShowGraphic(arr[2]);
		
		// only show shockwave in non trial mode
		if (!game.isTrial)
			shockwave.ShowGraphic(arr[3]);
	}	
	
	// Update is called once per frame
	public virtual void Update () {
		buttontimer -= Time.deltaTime;
	}
	
	// -1 << 1, -1 = down, 1 = up, 0 = default.
	public virtual void HandleUpDownButtons(float dir)
	{
		// make sure enough time has passed to play another button anim.
		if (buttontimer <= 0)
		{			
			// A press moves the other button's object to z -0.7174882 and holds the pose for 0.15
			// seconds. With no direction, both objects return to z 0.3083437, but only after that
			// timer has run out.
			if (dir > 0) // up button (player jump)
			{
				 // set top to pressed state
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, up.transform.localPosition.y, 0.3083437F);			
				down.transform.localPosition = new Vector3(down.transform.localPosition.x, down.transform.localPosition.y, -0.7174882F);
				buttontimer = 0.15F;
			}
			else if (dir < 0) // down button (player thrust)
			{				
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, up.transform.localPosition.y, -0.7174882F);			
				down.transform.localPosition = new Vector3(down.transform.localPosition.x, down.transform.localPosition.y, 0.3083437F);
				buttontimer = 0.15F;
			}
			else
			{
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, up.transform.localPosition.y, 0.3083437F);			
				down.transform.localPosition = new Vector3(down.transform.localPosition.x, down.transform.localPosition.y, 0.3083437F);
			}
		}
	}
	
	public virtual void SplashDone(){
		isSplashing = false;
	}
	
	public virtual void SetTrialMode (bool b) {
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Trial"))
			g.renderer.enabled = b;		
		
		// When b is false, all shockwave counter objects are deactivated.
		if (!b)
			shockwave.ShowGraphic(0);
	}
}
