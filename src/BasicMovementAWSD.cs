/*
 * Drives a practice screen for the four power-ups. The vertical axis moves this object up and down
 * and lights one of two arrows. Keys 1 to 4 or pad buttons start a demo: they tint the player's
 * shells, spawn an atom orb and, for some powers, an extra prefab, and record the power code in
 * previousPressed. Update then animates that demo each frame until SetNormal clears the code. The
 * B axis or the handler's A press loads the "game" scene at normal speed.
 */
using UnityEngine;

public class BasicMovementAWSD : MonoBehaviour {

	/// <summary>
	/// The vertical axis runs from -1 to 1, so y stays within plus or minus range. With 0.5, y
	/// stays between -0.5 and 0.5.
	/// </summary>
	public float range = 0.5f;

	/// <summary>
	/// Holds the current demo code ("RB", "LB", "LT" or "RT"), or empty. It chooses the animation
	/// branch in Update and the menu text that is highlighted.
	/// </summary>
	private string previousPressed = string.Empty;

	private GameObject 		player;
	private Renderer 		innerShell;
	private Renderer 		outerShell;

	public Material Red		= null;
	public Material Green 	= null;
	public Material Yellow 	= null; 
	public Material Blue 	= null;
	public Material White 	= null;

	/// <summary>
	/// Seconds since the last highlight change. Power inputs are ignored until this passes 0.3.
	/// </summary>
	public float pressedTime;

	private GameObject up;
	private GameObject down;

	private InputHandlerPattern input;

	private GameObject orb;
	private Atom orbScript;

	/// <summary>
	/// Set by SetUpPlayer. From then on, previousPressed decides whether Update animates anything.
	/// </summary>
	private bool isplaying;

	private GameObject powerup;

	private ParticleSystem impact;
	private ParticleSystem trail;

	public virtual void Start () {
		
		player = GameObject.Find("Player");
		foreach(Transform child in player.transform){
			if(child.gameObject.name == "Inner Shell") innerShell = child.gameObject.renderer;
			else if(child.gameObject.name == "Outer Shell") outerShell = child.gameObject.renderer;
		}

		up = GameObject.Find("Up");
		down = GameObject.Find("Down");

		input = GetComponent("InputHandlerPattern") as InputHandlerPattern;

		// Shows the PowerUpText objects whose names contain "Text" and hides the rest.
		SetText("Text");
		PlayerPrefs.SetString("showSplash", "false");

		impact = GameObject.Find("Player/Impact").GetComponent("ParticleSystem") as ParticleSystem;
		trail = GameObject.Find("Player/Trail").GetComponent("ParticleSystem") as ParticleSystem;
	}
	
	public virtual void Update () {

		// Sets y straight from the axis every frame, with no smoothing; x and z are kept.
		float y = Input.GetAxis("Vertical") * range;
		transform.position = new Vector3(transform.position.x, y, transform.position.z);

		// This uses scaled time, so during the green demo (timeScale 0.3) the 0.3 s gate takes
		// about 1 s of real time.
		pressedTime+= Time.deltaTime;

		if(pressedTime > 0.3f) {
			// The else-if chain starts at most one power per frame, in the order red, yellow,
			// blue, green. Key 3 maps to green and key 4 to blue.
			if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetAxis("RB") != 0){
				PowerRed();
				SetText("Shield");
			}
			else if(Input.GetKeyDown(KeyCode.Alpha2) || input.rightTrigger != 0 || input.axis_RightTrigger != 0){
				PowerYellow();
				SetText("Shockwave");
			}
			else if(Input.GetKeyDown(KeyCode.Alpha4) || input.leftTrigger != 0){
				PowerBlue();
				SetText("Magnet");
			}
			else if(Input.GetKeyDown(KeyCode.Alpha3)  || Input.GetAxis("LB") != 0 ){
				PowerGreen();
				SetText("Slow Time");
			}
		}


		// The lit arrow moves to z -0.01 and the other goes back to 0.7809843. SetButtonHighlight
		// uses the same pair of depths for menu text.
		if(Input.GetAxis("Vertical") > 0){
			up.transform.position = new Vector3(up.transform.position.x, up.transform.position.y, -0.01f);
			down.transform.position = new Vector3(down.transform.position.x, down.transform.position.y, 0.7809843f);

		} else if(Input.GetAxis("Vertical") < 0) {
			down.transform.position = new Vector3(down.transform.position.x, down.transform.position.y, -0.01f);
			up.transform.position = new Vector3(up.transform.position.x, up.transform.position.y, 0.7809843f);
		} else{
			up.transform.position = new Vector3(up.transform.position.x, up.transform.position.y, 0.7809843f);
			down.transform.position = new Vector3(down.transform.position.x, down.transform.position.y, 0.7809843f);
		}


		if(Input.GetAxis("B") != 0 || input.pressed_A){
			// Time.timeScale carries across scene loads, so it is reset here first.
			Time.timeScale = 1;
			Application.LoadLevel("game");
		}

		//ANIMATING POWERUP?
		if(isplaying){
			// The green demo has no orb, so its code is let through without one.
			if(orb || previousPressed == "LB"){
				switch(previousPressed){
					case "RB":
						Vector3 u = orb.transform.position;
						// The red orb slides left at 8 units per scaled second. Starting from x =
						// -1, it reaches -3.518515 in about 0.31 s.
						u.x = orb.transform.position.x - (Time.deltaTime * 8);
						orb.transform.position = u;
						if(orb.transform.position.x <= -3.518515f) SetNormal();
						break;
					case "LB":
						//slow time			
						timer += Time.deltaTime;
						if(timer >= 0.23f) SetNormal();
						break;		
					case "LT":
						// MoveTowards stops at this object's position, so the end check below
						// passes only if that position's x is at or below -3.518515.
						orb.transform.position = Vector3.MoveTowards(orb.transform.position, transform.position, Time.deltaTime * 8);
						if(orb.transform.position.x <= -3.518515f) {
							SetNormal();
							Destroy(powerup);
							innerShell.renderer.material.color = Color.white;
							outerShell.renderer.material.color = Color.white;
							trail.startColor = Color.white;
						}
						break;
					case "RT":
						// Grows the yellow prefab by 20 per scaled second. Starting from scale 1,
						// it reaches 7.78 in about 0.34 s.
						float scale = powerup.transform.localScale.x;
						scale += Time.deltaTime * 20;
						powerup.transform.localScale = new Vector3(scale,scale,scale);
						if(powerup.transform.localScale.x >= 7.78f){
							SetNormal();
							Destroy(powerup);
							innerShell.renderer.material.color = Color.white;
							outerShell.renderer.material.color = Color.white;
							trail.startColor = Color.white;
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Ends a demo. It removes the orb and plays the impact burst for every power except yellow.
	/// Clearing the highlight empties previousPressed, so the switch in Update then matches no
	/// case. Time scale goes back to 1.
	/// </summary>
	public virtual void SetNormal () {
		Destroy(orb);
		if(previousPressed != "RT")impact.Play();
		SetButtonHighlight(string.Empty);
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Stores cur, pushes every MenuText object back and brings forward the one named cur. An empty
	/// cur highlights none. Resetting pressedTime restarts the 0.3 s input gate.
	/// </summary>
	public virtual void SetButtonHighlight (string cur) {
		previousPressed = cur;
		GameObject[] menutext = GameObject.FindGameObjectsWithTag ("MenuText");
		foreach (GameObject go in menutext) {
			go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0.7809843f);

			if(go.name == cur){
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, -0.01f);
			}
		}

		pressedTime = 0;
	}
	
	public virtual void SetUpPlayer (string type) {
		// Green keeps the 0.3 time scale that PowerGreen set just before this call; every other
		// power restores 1. An unknown code leaves both particle colours white.
		if(type != "LB") Time.timeScale = 1;
		isplaying = true;
		Color c = Color.white;

		switch(type){
			case "LB":
				c = Color.green;
				break;
			
			case "RB":
				c = Color.red;
				break;
			
			case "LT":
				c = Color.blue;
				break;
			
			case "RT":
				c = Color.yellow;
				break;
				
		}

		trail.startColor = c;
		impact.startColor = c;
	}
	
	public virtual void PowerBlue () {
		SetButtonHighlight("LT");
		// Each power tints both shells. It destroys any earlier orb first so only one exists. The
		// new orb is rotated 135° about z, and SetColorSpecial is used because the orb's Start has
		// not run yet.
		innerShell.renderer.material.color = new Color(0.0f, 0.525f, 1.0f, 1.0f);
		outerShell.renderer.material.color = new Color(0.0f, 0.525f, 1.0f, 1.0f);
		if(orb) Destroy(orb);
		orb = Instantiate(Resources.Load("Prefabs/Atom"), new Vector3(-1,1,0), Quaternion.identity) as GameObject;
		orb.transform.eulerAngles = new Vector3(0, 0, 135);
		orbScript = orb.GetComponent("Atom") as Atom;
		orbScript.SetColorSpecial(Blue, "Blue");

		if(powerup) Destroy(powerup);
		// The blue instructions prefab is placed at this object's position and rotated 270° about
		// x.
		powerup = Instantiate(Resources.Load("Prefabs/PowerBlue Instructions"), transform.position, Quaternion.identity) as GameObject;
		powerup.transform.eulerAngles = new Vector3(270, 0, 0);

		SetUpPlayer("LT");
	}
	
	public virtual void PowerRed () {
		SetButtonHighlight("RB");
		innerShell.renderer.material.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		outerShell.renderer.material.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		if(orb) Destroy(orb);
		// Red spawns no extra prefab; its branch in Update moves only the orb.
		orb = Instantiate(Resources.Load("Prefabs/Atom"), new Vector3(-1,0,0), Quaternion.identity) as GameObject;
		orb.transform.eulerAngles = new Vector3(0, 0, 135);
		orbScript = orb.GetComponent("Atom") as Atom;
		orbScript.SetColorSpecial(Red, "Red");
		SetUpPlayer("RB");
	}
	
	public virtual void PowerGreen () {
		SetButtonHighlight("LB");
		innerShell.renderer.material.color = new Color(0.14f, 0.83f, 0.161f, 1.0f);
		outerShell.renderer.material.color = new Color(0.14f, 0.83f, 0.161f, 1.0f);
		// Green spawns nothing. It slows time and resets timer, and the LB branch in Update ends
		// the demo.
		Time.timeScale = 0.3f;
		timer = 0;
		SetUpPlayer("LB");
	}

	public virtual void PowerYellow () {
		SetButtonHighlight("RT");
		innerShell.renderer.material.color = new Color(0.961f, 0.929f, 0.027f, 1.0f);
		outerShell.renderer.material.color = new Color(0.961f, 0.929f, 0.027f, 1.0f);
		if(orb) Destroy(orb);
		orb = Instantiate(Resources.Load("Prefabs/Atom"), new Vector3(-1,0,0), Quaternion.identity) as GameObject;
		orb.transform.eulerAngles = new Vector3(0, 0, 135);
		orbScript = orb.GetComponent("Atom") as Atom;
		orbScript.SetColorSpecial(Yellow, "Yellow");

		if(powerup) Destroy(powerup);
		// Yellow's prefab is the object scaled up in the RT branch of Update.
		powerup = Instantiate(Resources.Load("Prefabs/PowerYellow"), transform.position, Quaternion.identity) as GameObject;
		powerup.transform.eulerAngles = new Vector3(270, 0, 0);

		SetUpPlayer("RT");
	}

	/// <summary>
	/// Matches by substring of the object's name; for example, "Slow Time" shows every PowerUpText
	/// object whose name contains those words. Children follow their parent's visibility.
	/// </summary>
	public virtual void SetText (string toShow) {
		GameObject[] menutext = GameObject.FindGameObjectsWithTag ("PowerUpText");
		foreach (GameObject go in menutext) {
			if(go.renderer) go.renderer.enabled = go.name.Contains(toShow);
			foreach(Transform child in go.transform){
				child.gameObject.renderer.enabled = go.name.Contains(toShow);
			}
			
		}
	}

	/// <summary>
	/// Scaled seconds since the green demo began.
	/// </summary>
	private float timer;
	
}
