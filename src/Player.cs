/*
 * Runs a player object through a main menu, a start-up glide, play, pause and game over. Update
 * picks a handler from currentState each frame, and SwitchStates decides which state changes are
 * allowed. During play it reads keyboard, pad or touch input to move the player up and down, and
 * keeps up to four orbiting electrons. The electrons' types feed four timed power-ups, and atom
 * collisions are scored through the GameManager on the main camera. The electron list is shared
 * state: each change recolours the trail and smoke, refreshes the interface counts, and each
 * power-up consumes every electron of its type, its strength scaling with how many were held.
 * Start must run before Update, because it looks up the camera's components and creates the shield
 * and hourglass children.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour {

	private GameManager game;
	private Audio aud;
	
	private PlayerGraphics playerGraphics; //The player's graphics script.	
	private Vector3 startingpoint; //The starting state for the player.
	private Vector3 startingdirection; //Which direction the player accellerates from.
	public float movementspeed = 6f; //Movement speed of the player while on touch system.
	public float driftspeed = 0.75f; //How fast the player drifts towards the origin.
	public bool drifting; //Whether or not the player is drifting.
	/// <summary>
	/// Orbiting electrons, oldest first. AddElectron drops index 0 once maxElectrons is reached,
	/// and UpdateElectrons spaces the rest evenly around a circle.
	/// </summary>
	public List< Electron > electrons = new List< Electron >();
	/// <summary>
	/// Shared orbit rotation in radians, advanced 2.5 per second and wrapped back into 0 to 2π by
	/// UpdateElectrons.
	/// </summary>
	private float electronAngle;
	private int maxElectrons = 4;
	/// <summary>
	/// Counts consecutive atom hits carrying the same tag as previousHit. For example, Blue, Blue,
	/// Blue gives 1, 2, 3, and a Green hit after that resets it to 1.
	/// </summary>
	private int multiplier = 1;
	private string previousHit = "";
	private float radius = 1f;
	
	private int ishit;	
	private float smooth = 30f;

	private GameObject redPower; //Shield orb power up.
	private bool red;
	/// <summary>
	/// redTimer counts down the shield's remaining seconds from totalRedTime, which is kept so
	/// HandlePowerUps can scale the shrink animation against it.
	/// </summary>
	private float redTimer;
	private float totalRedTime;
	private float defaultRedTime = 0.5f;
	private GameObject shield;
	/// <summary>
	/// Each power-up delay holds the seconds since that power-up last fired, checked against a 0.15
	/// s cooldown. Starting at 0.5 lets each one fire on the first frame of play.
	/// </summary>
	private float redDelay = 0.5f;

	private GameObject greenPower; //Hourglass power up.
	public bool green;
	private float greenTimer;
	private float totalGreenTime;
	private float defaultGreenTime = 0.3f;
	private float previousSpeed;
	/// <summary>
	/// Time.timeScale used while the hourglass is active, so gameplay runs at about a third of
	/// normal speed.
	/// </summary>
	private float greenSpeed = 0.33f;
	private float greenDelay = 0.5f;
	private GameObject hourglass;

	private GameObject bluePower; //Vacuum power up.
	private bool blue;
	private float blueTimer;
	private float defaultBlueTime = 0.5f;
	private float blueDelay = 0.5f;
	private float totalBlueTime;

	private GameObject yellowPower; //Atom bomb power up.
	private bool yellow;
	public float yellowSpeed = 35f;
	/// <summary>
	/// The bomb object grows until its x scale reaches yellowSize, which PowerYellow computes from
	/// the electron count.
	/// </summary>
	private float yellowSize;
	public float defaultYellowSize = 7.5f;
	private float yellowDelay = 0.5f;

	private Color trailColor;
	private Color smokeColor;
	private ParticleSystem trail;
	private ParticleSystem smoke;
	private ParticleSystem impact;

	public InterfaceScript inter;

	private int menudir;
	private Camera cam;
	public state currentState = state.Game;
	private int currentMenuPos = 1;
	/// <summary>
	/// Seconds since the last menu move. A new move is accepted only after 0.3 s, so a held stick
	/// steps through entries once every 0.3 s.
	/// </summary>
	private float menudelay = 0.5f;
	private InputHandlerPattern input;
	/// <summary>
	/// Multiplier on the vertical axis during play: -1 when the "invert" preference is "true",
	/// otherwise 1.
	/// </summary>
	private int invert = 1;

	/// <summary>
	/// One-shot flag set on entering GameOver. The next GameOver frame runs the death effects once
	/// and clears it, while gameovertimer keeps counting toward the scene change.
	/// </summary>
	private bool gameover;
	private float gameovertimer;

	public virtual void Start() {
		input = GetComponent("InputHandlerPattern") as InputHandlerPattern;

		cam = GameObject.Find("Main Camera").GetComponent("Camera") as Camera;
		inter = GetComponent("InterfaceScript") as InterfaceScript;
		game = GameObject.Find("Main Camera").GetComponent("GameManager") as GameManager;
		aud = GameObject.Find("Main Camera").GetComponent("Audio") as Audio;
		inter.SetTrialMode(false);

		playerGraphics = GetComponent("PlayerGraphics") as PlayerGraphics; //Gets the player's graphics component.
		drifting = true; //Make the player drift back to the origin original so the program doesn't mess up.
		startingpoint = new Vector3(-9, 0, 0); //We store a bunch of starting positions.
		startingdirection = new Vector3(-9.778F, 4.1f, 0);
		
		redTimer = 0; //We initialize the timers for the sweet power ups.
		red = false;
		
		greenTimer = 0;
		green = false;

		yellow = false;
		
		blueTimer = 0;
		blue = false;
		
		transform.position = startingpoint;
		// Keeps the player's collider from colliding with the ElectronGrabber object's collider.
		Physics.IgnoreCollision(collider, GameObject.Find("ElectronGrabber").collider);
		
		// Start always opens in MainMenu, whatever the field's initial value. The restart branch
		// below can then move on to Starting.
		currentState = state.MainMenu;
		
		// Menu1 is both reset and highlighted here, since currentMenuPos is 1, so the first entry
		// starts out selected.
		GameObject.Find("Menu1").renderer.material.color = Color.white;
		GameObject.Find("Menu" + currentMenuPos).renderer.material.color = RGB(40, 156, 215);
		
		trailColor = new Color(1, 1, 1, 1);
		smokeColor = new Color(1, 1, 1, 1);

		trail = transform.Find("Trail").GetComponent("ParticleSystem") as ParticleSystem;
		smoke = transform.Find("Smoke").GetComponent("ParticleSystem") as ParticleSystem;
		impact = transform.Find("Impact").GetComponent("ParticleSystem") as ParticleSystem;

		// The hourglass and shield are created once, above the player, and parented to it so they
		// follow it. PowerGreen and PowerRed only show, hide and rescale them, rather than
		// creating new ones.
		hourglass = Instantiate(Resources.Load("Prefabs/PowerGreen"), new Vector3(transform.position.x, transform.position.y + 1.3f, transform.position.z), Quaternion.identity) as GameObject;
		hourglass.transform.eulerAngles = new Vector3(270, hourglass.transform.eulerAngles.y, hourglass.transform.eulerAngles.z);
		hourglass.transform.parent = transform;

		shield = Instantiate(Resources.Load("Prefabs/PowerRed"), new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z), Quaternion.identity) as GameObject;
		shield.transform.eulerAngles = new Vector3(90, shield.transform.eulerAngles.y, shield.transform.eulerAngles.z);
		shield.transform.eulerAngles = new Vector3(shield.transform.eulerAngles.x, 180, shield.transform.eulerAngles.z);
		shield.transform.parent = transform;
		
		// A "restart" value of "true" skips the menu. The player is placed at (-9.778, 4.1, 0),
		// and SwitchStates turns this into the offset (-0.778, 4.1, 0) from startingpoint. The
		// flag is cleared, so this happens only once.
		if (PlayerPrefs.GetString("restart") == "true") {
            transform.position = startingdirection;
            SwitchStates(state.Starting);
			PlayerPrefs.SetString("restart", "");
			
			// Trial mode is set from the "fullgame" preference only on a restart. Otherwise it is
			// decided when the game is started from the menu.
			if (PlayerPrefs.GetString("fullgame") == "true")
				inter.SetTrialMode(false);
			else
				inter.SetTrialMode(true);
		}

		// The splash shows when the preference is "true" or unset. Because it is written back to
		// "true" right after, any other stored value skips the splash for one load only.
		if (PlayerPrefs.GetString("showSplash") == "true" || PlayerPrefs.GetString("showSplash") == "") {
			inter.ShowSplash();
		} else {
			inter.isSplashing = false;
		}

		PlayerPrefs.SetString("showSplash", "true");

		// Puts the player at the first menu slot. HandleMenuInput later eases it toward the slot
		// of whichever entry is selected.
		transform.position = new Vector3(-9.778F, 4.1f, 0);
		
		if (PlayerPrefs.GetString("invert") == "true")
			invert = -1;
	}

	public virtual void Update() {
		// Nothing runs while the interface reports a splash. Otherwise exactly one state handler
		// runs per frame.
		if (!inter.isSplashing) {
			switch(currentState) { //Update function goes crazy on switches.
			case state.MainMenu:
				if (game.currentSystem == system.Normal)
					HandleMenuInput(5);
				else {
					// On touch systems, any touch that has not ended or been cancelled starts the
					// game from the menu.
					int breakout = 0;
					Touch[] myTouches = Input.touches;
					for (int i = 0;i < myTouches.Length;i++) {
						if (myTouches[i].phase != TouchPhase.Ended && myTouches[i].phase != TouchPhase.Canceled)
							breakout++;
					}
					if (breakout > 0)
							SwitchStates(state.Starting);
				}
				break;
				
			case state.Starting:
				// startingdirection is the offset from startingpoint set in SwitchStates. With
				// (-0.778, 4.1, 0), y falls 6.15 units per second and hits 0 after about 0.67 s.
				// Because x moves in proportion, it reaches -9 at that same moment.
				transform.position -= startingdirection*Time.deltaTime*1.5f; //Gradually accelerate the player towards origin until it reaches the game state.
				if (transform.position.y <= 0)
					SwitchStates(state.Game);
				break;
				
			case state.Game:
				HandleGameControls(); //Main player controls system.
				UpdateElectrons(Time.deltaTime);
				HandlePowerUps(Time.deltaTime); //Manages timers for power up durations.
				// Trial players can jump to the purchase scene at any time during play with the Y
				// button.
				if (game.isTrial && input.pressed_Y)
					Application.LoadLevel("purchase");
				break;

			case state.Paused:
				HandlePauseInput();
			break;

			case state.Options:
				HandleMenuInput(2);
				break;

			case state.GameOver:
				gameovertimer += Time.deltaTime;
				// The death effects run only on the first GameOver frame: music stops, the player
				// is hidden, objects tagged "Death" are activated, and electrons and atoms are
				// cleared.
				if (gameover) {
					aud.StopMusic();
					aud.death.Play(); //Player's death sound.
					playerGraphics.Hide(); //Hides the player's graphics.

					GameObject[] gos;
					gos = GameObject.FindGameObjectsWithTag("Death");
					for (int i = 0; i < gos.Length; i++)
						gos[i].SetActiveRecursively(true);

					foreach (Electron e in electrons) {
						e.SelfDestruct();
					}

					game.ClearAtoms();
					gameover = false;
				}

				// SwitchStates has reset Time.timeScale to 1, so this 2.1 s wait is not stretched
				// by slow motion. Then the game is ended and the high-score scene loads.
				if (gameovertimer >= 2.1f) {
					game.end();
    				Application.LoadLevel("highscores");
    			}
			break;
			}
		}
	}

	public virtual void SwitchStates(state NewState) { //This is a finite state machine (FSM). It decides which state the program is in.
		// The allowed changes depend on the current state. From Starting any request leads to
		// Game, from Paused only Game is accepted, and from Options every request is ignored.
		switch(currentState) {
		case state.MainMenu:
			switch(NewState) { //Change states only when allowed. If the SwitchStates function is called with a wrong new state, nothing happens.
			case state.Starting:
				currentState = state.Starting;
				// Stores the offset from startingpoint that the Starting case in Update subtracts
				// each frame, gliding the player back to startingpoint.
				startingdirection = transform.position - startingpoint;
				inter.StartGame();
				game.TurnOffTip();
				aud.StartMusic(1);
				if (game.isTrial) inter.SetTrialMode(true);
				else inter.SetTrialMode(false);
				game.scoreScript.ShowScore();
				break;
				
			// Instructions, Highscore, Credits and Exit leave currentState unchanged and either
			// load another scene or quit.
			case state.Instructions:
				Application.LoadLevel("game_instructions");
				break;

			case state.Highscore:
				Application.LoadLevel("highscores");
				break;
			
			case state.Options:
				Application.LoadLevel("options");
				currentState = state.Options;
				break;

			case state.Credits:
				Application.LoadLevel("credits");
				break;
				
			case state.Exit:
				Application.Quit();
				break;
			}
			break;
			
		case state.Starting:
			currentState = state.Game;
		break;
		
		case state.Game:
			switch(NewState) {
			case state.MainMenu:
				currentState = state.Game;
				game.gameinterface = true;
				
				
				GameObject[] gos;
				gos = GameObject.FindGameObjectsWithTag("MenuText");
				for (int i = 0; i < gos.Length; i++)
					gos[i].renderer.enabled = false;

				break;
				
			case state.Paused:
				currentState = state.Paused;
				break;
				
			case state.GameOver:
				currentState = state.GameOver;
				gameover = true;
				// The hourglass may have lowered Time.timeScale to greenSpeed. Resetting it keeps
				// the game-over timer and death effects at normal speed, and both power-up visuals
				// are hidden.
				Time.timeScale = 1f;
				shield.renderer.enabled = false;
				hourglass.renderer.enabled = false;
			break;
			}
		break;
		
		case state.Paused:
			if (NewState == state.Game)
				currentState = state.Game;
		break;
		
		case state.Options:
			
		break;
		}
	}
	

	/// <summary>
	/// max is the number of menu entries: 5 from MainMenu and 2 from Options. The selection wraps
	/// from 1 to max and back, and only the selected entry is highlighted.
	/// </summary>
	public virtual void HandleMenuInput(int max) { //The method used to handle the menu input for the main menu.
		menudelay += Time.deltaTime;
		float mov = 0;
		
		if (input.pressed_Y && game.isTrial)
			Application.LoadLevel("purchase");
		
		// Up is checked before down, so when both are held only the up move happens. Either move
		// resets the 0.3 s wait.
		if (menudelay > 0.3f) {
			if (Input.GetKeyDown(KeyCode.W) || input.leftStickInput.y < 0 || Input.GetAxis("Vertical") > 0 || input.dPadInput.y > 0) {
				mov = 1;
				menudelay = 0;
				// Moving up from entry 1 wraps to the last entry. With max 5, Menu1 turns white
				// and Menu5 is highlighted.
				if (currentMenuPos == 1) {
					currentMenuPos = max;
					GameObject.Find("Menu1").renderer.material.color = Color.white;
					GameObject.Find("Menu" + currentMenuPos).renderer.material.color = RGB(40, 156, 215);
					menudir = -1;
				} else {
					currentMenuPos -= 1;
					GameObject.Find("Menu" + currentMenuPos).renderer.material.color = RGB(40, 156, 215);
					GameObject.Find("Menu" + (currentMenuPos + 1)).renderer.material.color = Color.white;
					menudir = 1;
				}
				
				// Each entry sits 1.5 units below the one before, so selecting entry 3 sets the
				// player's target to y = 4.1 - 3.0 = 1.1.
				startingdirection = new Vector3(-9.778F, 4.1F - 1.5f*(currentMenuPos - 1), 0);
				aud.menuswitch.Play();
			} else if (Input.GetKeyDown(KeyCode.S) || input.leftStickInput.y > 0 || Input.GetAxis("Vertical") < 0 || input.dPadInput.y < 0) {
				mov = -1;
				menudelay = 0;
				// Moving down from the last entry wraps to entry 1, clearing the highlight on Menu
				// max.
				if (currentMenuPos == max) {
					currentMenuPos = 1;
					GameObject.Find("Menu" + max).renderer.material.color = Color.white;
					GameObject.Find("Menu" + currentMenuPos).renderer.material.color = RGB(40, 156, 215);
					menudir = 1;
				} else {
					currentMenuPos += 1;
					GameObject.Find("Menu" + currentMenuPos).renderer.material.color = RGB(40, 156, 215);
					GameObject.Find("Menu" + (currentMenuPos - 1)).renderer.material.color = Color.white;
					menudir = -1;
				}
				startingdirection = new Vector3(-9.778F, 4.1f - 1.5f*(currentMenuPos - 1), 0);
				aud.menuswitch.Play();
			}
		}
		
		// Each frame the player covers 10 × deltaTime of the remaining gap to its target, giving
		// an ease-out glide between entries.
		transform.position = Vector3.Lerp(transform.position, startingdirection, Time.deltaTime*10);
		
		// Confirm maps entries 1 to 6 onto states. SwitchStates ignores any that are not allowed
		// from the current state.
		if (Input.GetKeyDown(KeyCode.Space) || input.pressed_O) {
			switch(currentMenuPos) {
				case 1:
					SwitchStates(state.Starting);			
					break;
				case 2:
					SwitchStates(state.Instructions);
					break;
				case 3:
					SwitchStates(state.Highscore);
					break;
				case 4:
					SwitchStates(state.Options);
					break;
				case 5:
					SwitchStates(state.Credits);
					break;
				case 6:
					SwitchStates(state.Exit);
					break;
			}
		}
		
		// Only in MainMenu is the move passed on to the interface, negated so that up is -1 and
		// down is 1.
		switch(currentState) {
			case state.MainMenu:
				inter.HandleUpDownButtons(-mov);
				break;
		}
	}

	public virtual void HandleGameControls() { //The biggest method. Handles all the game input and movement during Game.
		
		float mov = 0;
		int breakout = 0;
		// The System button freezes time before pausing. HandlePauseInput sets Time.timeScale back
		// to 1 when play resumes.
		if (input.down_System) {
			Time.timeScale = 0;
			SwitchStates(state.Paused);
		}

		if (game.currentSystem == system.Normal) {
			mov = Input.GetAxis("Vertical") * invert;

			// With the hourglass active, movement is 2.3 times faster. This partly offsets the
			// scaled deltaTime: 0.33 × 2.3 ≈ 0.76 of normal speed in real time.
			if (!green)
				transform.position = new Vector3(transform.position.x, transform.position.y + mov*movementspeed*Time.deltaTime, transform.position.z); //Moving up/down

			else
				transform.position = new Vector3(transform.position.x, transform.position.y + mov*movementspeed*Time.deltaTime*2.3f, transform.position.z); //Moving up/down but faster

				
			transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, -4.7f, 4), transform.position.z); //Clamping position between limits

				
		} else if (game.currentSystem == system.Touch) {
			
			breakout = 0;
			Touch[] myTouches = Input.touches;
			for (int i = 0;i < myTouches.Length;i++) {
				if (myTouches[i].phase != TouchPhase.Ended && myTouches[i].phase != TouchPhase.Canceled)
					breakout++;
			}
			
			if (breakout > 0) {
			
				// Touches right of x = 200 fall into four bands, each a quarter of the screen
				// height. From the bottom they fire green, yellow, red and blue. On an 800-pixel
				// screen, a touch at y 500 lands in 400–600 and fires red. A touch exactly on a
				// boundary fires nothing.
				int j = Screen.height/4;
				Touch[] myTouches1 = Input.touches;
				for (int i = 0;i < myTouches1.Length;i++) {
					// Touches left of x = 200 move the player toward the touch, up or down
					// depending on whether the touch is above or below the player's screen
					// position.
					if (myTouches1[i].position.x < 200) {
						if (myTouches1[i].position.y > Camera.main.WorldToScreenPoint(transform.position).y)
		                    transform.position = new Vector3(transform.position.x, transform.position.y + movementspeed*Time.deltaTime*(!green ? 1 : 2.3f), transform.position.z); //Moving up/down
		                else                        
							transform.position = new Vector3(transform.position.x, transform.position.y - movementspeed*Time.deltaTime*(!green ? 1 : 2.3f), transform.position.z); //Moving up/down
						
					}
					if (myTouches1[i].position.x > 200) {
						if (myTouches1[i].position.y < j && greenDelay >= 0.15f) {
							greenDelay = 0;
							PowerGreen(GetElectronAmount("Green"));
						} else if (myTouches1[i].position.y > j && myTouches1[i].position.y < j*2 && yellowDelay >= 0.15f && !game.isTrial) {
							yellowDelay = 0;
							PowerYellow(GetElectronAmount("Yellow"));
						} else if (myTouches1[i].position.y > j*2 && myTouches1[i].position.y < j*3 && redDelay >= 0.15f) {
							redDelay = 0;
							PowerRed(GetElectronAmount("Red"));
						} else if (myTouches1[i].position.y > j*3 && blueDelay >= 0.15f) {
							blueDelay = 0;
							PowerBlue(GetElectronAmount("Blue"));
						}
				        
					}
				}
			}
			transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, -4.7f, 4), transform.position.z); //Clamping position between limits
		}
		
		// With no axis input and no active touch, drifting moves y toward 0 at driftspeed per
		// second. At exactly 0 the else branch moves it up, so it settles into small steps on
		// either side of 0.
		if (mov == 0 && drifting && breakout == 0) { //The new movement state of the player.
			if (transform.position.y > 0) {
				transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime*driftspeed, transform.position.z); //Gradually return the player to the center.
			} else {
				transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime*driftspeed, transform.position.z); //Gradually return the player to the center.
			}
		}
		
		// Runs on touch systems as well. It also advances the four cooldown timers that the touch
		// bands above check.
		HandlePowerUpInput(); //Powerup input management method.
	}
	
	public virtual void HandlePauseInput() {
		// Any nonzero value on the "B" axis resumes play at normal speed.
		if (Input.GetAxis("B") != 0) {
			Time.timeScale = 1;
			SwitchStates(state.Game);
		}
	}
	
	public virtual void HandlePowerUpInput() { //Powerup input management method.
		// At most one power-up fires per frame, checked in the order red, yellow, green, blue. A
		// delay resets whenever its trigger is accepted, even with no electrons of that type,
		// because the Power methods ignore a count of zero.
		greenDelay += Time.deltaTime;
		redDelay += Time.deltaTime;
		blueDelay += Time.deltaTime;
		yellowDelay += Time.deltaTime;
		
		if ((Input.GetKeyDown(KeyCode.Alpha1) || Input.GetAxis("RB") != 0) && redDelay >= 0.15f) { //Detects if we're pressing the keyboard number 1 or the button "RB". Also checks if the power up is off cooldown.
			redDelay = 0;
			PowerRed(GetElectronAmount("Red"));
		} else {
			if (Input.GetKeyDown(KeyCode.Alpha2) || input.rightTrigger !=0 || input.axis_RightTrigger != 0) {
				if (yellowDelay >= 0.15f && !game.isTrial){ //Same as above, only with button 2/right trigger. The system does not allow Bomb ability on trial mode.
					yellowDelay = 0;
					PowerYellow(GetElectronAmount("Yellow"));
					return;
				}
			}
			if ((Input.GetKeyDown(KeyCode.Alpha3) || Input.GetAxis("LB") != 0) && greenDelay >= 0.15f) {
				greenDelay = 0;
				PowerGreen(GetElectronAmount("Green"));
			} else if (Input.GetKeyDown(KeyCode.Alpha4) || input.leftTrigger != 0) {
				if (blueDelay >= 0.15f) {
					blueDelay = 0;
					PowerBlue(GetElectronAmount("Blue"));
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Only objects named "Atom" count, and their tag decides the scoring, sound and impact colour.
	/// </summary>
	public virtual void OnTriggerEnter(Collider c) { //Method when the player hits something.
		
		if (c.gameObject.name == "Atom") {
			ishit = 1;

			// The first hit compares against an empty previousHit, so it always sets multiplier to
			// 1.
			if (c.gameObject.tag == previousHit)
				multiplier += 1;
			else
				multiplier = 1;
			previousHit = c.gameObject.tag;
			
			switch(c.gameObject.tag) {
				case "Blue":
					aud.blueAudio.Play(); //Player collides with neutral atom.

					// While the hourglass is active, 3 is passed to HandlePoints instead of 1. The
					// same applies to every atom type.
					game.HandlePoints("Blue", (!green ? 1 : 3), false, c.gameObject.transform.position);
					ShowImpact(new Color(0, 0.29f, 1f, 1f));
				break;

				case "Green":
					// With the bomb active, a Green atom is sounded and scored as Blue.
					if (!yellow) { //Player collides with negative atom without bomb power up.
						aud.greenAudio.Play();
						game.HandlePoints("Green", (!green ? 1 : 3), false, c.gameObject.transform.position);
					} else { //Player collides with negative atom with bomb power up.
						aud.blueAudio.Play();
						game.HandlePoints("Blue", (!green ? 1 : 3), false, c.gameObject.transform.position);
					}
					ShowImpact(new Color(0.14f, 0.83f, 0.161f, 1f));
				break;

				case "Yellow":
					aud.yellowAudio.Play(); //Player collides with positive atom.
					// The last argument is true while either the bomb or the shield is active.
					game.HandlePoints("Yellow", (!green ? 1 : 3), yellow||red, c.gameObject.transform.position);
					ShowImpact(new Color(0.961f, 0.929f, 0.027f, 1f));
				break;

				case "Red":
					// A Red atom ends the game unless the shield or bomb is active, in which case
					// it is scored instead.
					if (red || yellow) { //Player collides with negative atom while invincible.
						aud.redAudio.Play();
						game.HandlePoints("Red", (!green ? 1 : 3), true, c.gameObject.transform.position);
						ShowImpact(new Color(1f, 0f, 0f, 1f));
					} else //Player collides with negative atom while not invincible.
						SwitchStates(state.GameOver);
				break;
			}

			//Atom manager
			Atom atom = c.gameObject.GetComponent("Atom") as Atom;
			// Every atom hit, including a fatal one, is deactivated and moved to y = 100, far
			// outside the -4.7 to 4 range the player is clamped to.
			atom.isActive = false; //Atom is now inactive. Let the AtomManager free it.
			atom.gameObject.transform.position = new Vector3(0, 100, 0);
		}
	}

	/// <summary>
	/// Spaces n electrons 2π/n apart around the player and turns the whole ring at 2.5 radians per
	/// second. With 4 electrons and angle 0, they sit at 0°, 90°, 180° and 270°. Each electron gets
	/// its desired position, then is updated with dt.
	/// </summary>
	public virtual void UpdateElectrons(float dt) {
		int num = electrons.Count;
		electronAngle += dt * 2.5f;
		// The orbit radius follows the player's x scale: a scale of 1.45 gives a radius of 1.
		// PowerYellow divides by the same factor.
		float radius = transform.localScale.x / 1.45f;

		while (electronAngle > Mathf.PI * 2.0f)
			electronAngle -= Mathf.PI * 2.0f;

		if (num > 0) {
			float inc = Mathf.PI * 2.0f / num;
			for (int i = 0; i < num; i++) {
				electrons[i].desiredpos = transform.position + new Vector3(Mathf.Cos(i*inc + electronAngle), Mathf.Sin(i*inc + electronAngle))*radius;
				
				electrons[i].UpdateMe(dt);
			}
		}
	}

	public virtual void AddElectron(Electron s) { 
		// When maxElectrons are already held, the oldest is destroyed and removed first, so a
		// fifth pickup replaces index 0.
		if (electrons.Count >= maxElectrons) {
			electrons[0].SelfDestruct();
			electrons.RemoveAt(0);
		}
		
		electrons.Add(s); //Add a new electron to the electron list.

		ChangeTailColour();
		
		inter.TogglePowerUps(CountElectrons()); //Toggle the borders when we grab a new element.
	}
	
	/// <summary>
	/// Matching electrons are destroyed first and then removed from the list in one RemoveAll, so
	/// no entry is skipped by shifting indexes inside the loop.
	/// </summary>
	public virtual void RemoveElectrons(string t) { //Remove electrons of a certain type.
		for (int i = 0; i < electrons.Count; i++)
			if (electrons[i].type == t)
				electrons[i].SelfDestruct();

		electrons.RemoveAll(c=> c.type == t);
		ChangeTailColour();
		inter.TogglePowerUps(CountElectrons());
	}
	
	/// <summary>
	/// Mixes the trail colour from the electron shares. Each Red, Green or Blue adds 1/n to its
	/// channel, and Yellow adds 0.5/n to both red and green. One Red plus one Yellow gives (0.75,
	/// 0.25, 0), and no electrons gives white. The smoke uses the same colour at alpha 0.05.
	/// </summary>
	public virtual void ChangeTailColour() {
		float num = (float)electrons.Count;
		Color col = new Color(0,0,0);
		col.a = 1;
		
		if (electrons.Count == 0)
			col = new Color(1,1,1,1);
		else {
			string electronstype;
			foreach (Electron e in electrons) {
				electronstype = e.type;
				if (electronstype == "Red")
					col.r += 1f/num;
				else if (electronstype == "Green")
					col.g += 1f/num;
				else if (electronstype == "Blue")
					col.b += 1f/num;
				else if (electronstype == "Yellow") {
					col.r += 0.5f/num;
					col.g += 0.5f/num;
				}
			}
		}
		
		trailColor = col;
		trail.startColor = trailColor;

		smokeColor = col;
		smokeColor.a = 0.05f;
		smoke.startColor = smokeColor;
	}

	/// <summary>
	/// Creates one electron of each of the four types. Each is handed to this object through
	/// SetParent rather than being added to electrons here.
	/// </summary>
	public virtual void RefillElectrons() {
		GameObject obj = Instantiate(Resources.Load("Prefabs/Electron")) as GameObject;
		Electron e = obj.GetComponent("Electron") as Electron;
		e.SetType("Blue");
		e.SetParent(gameObject, this);
		obj = Instantiate(Resources.Load("Prefabs/Electron")) as GameObject;
		e = obj.GetComponent("Electron") as Electron;
		e.SetType("Green");
		e.SetParent(gameObject, this);
		obj = Instantiate(Resources.Load("Prefabs/Electron")) as GameObject;
		e = obj.GetComponent("Electron") as Electron;
		e.SetType("Yellow");
		e.SetParent(gameObject, this);
		obj = Instantiate(Resources.Load("Prefabs/Electron")) as GameObject;
		e = obj.GetComponent("Electron") as Electron;
		e.SetType("Red");
		e.SetParent(gameObject, this);
	}

	public virtual int GetElectronAmount(string t) { //Counts electrons of a certain type, then returns int.
		// The count becomes the c argument of the Power methods, which do nothing when it is 0.
		int counter = 0;
		foreach (Electron e in electrons) {
			if (e.type == t)
				counter += 1;
		}
		return counter;
	}
	
	public virtual int[] CountElectrons() { //Counts electrons and returns an array of four with the amount of electrons all indexed by an int. Used for interface handling.
		// The index order is Blue 0, Green 1, Red 2, Yellow 3. Any other type string is not
		// counted.
		int[] q = new int[4];
		string t;
		foreach (Electron e in electrons) {
			t = e.type;
			if (t == "Blue")
				q[0] += 1;
			else if (t == "Green")
				q[1] += 1;
			else if (t == "Red")
				q[2] += 1;
			else if (t == "Yellow")
				q[3] += 1;
		}
		return q;
	}

	public virtual void HandlePowerUps(float dt) { //Powerup management method.
		float tmp;
		
		// The shield stays full size for its first 0.5 s, then shrinks linearly from 1.1 to 0.
		// Four red electrons give totalRedTime 1.5, so shrinking starts at redTimer 1.0, and at
		// 0.5 the scale is 0.55.
		if (red) { //Powerup near-end effect, fades out after a while.
			redTimer -= dt; //Timer

			//Animation start

			if (redTimer <= totalRedTime - 0.5f) {
				tmp = redTimer/(totalRedTime - 0.5f)*1.1f;
				
				if (tmp >= 0)
					shield.transform.localScale = new Vector3(tmp, tmp, tmp);
			}

			if (redTimer <= 0) {
				red = false;
				shield.renderer.enabled = false;
				playerGraphics.ChangeOrbColour(new bool[]{blue, green, yellow, red});
			}
		}
		
		// All timers use scaled deltaTime. A 0.4 s green timer (one electron) therefore lasts
		// about 1.2 s of real time at timeScale 0.33.
		if (green) {
			float tmp2 = hourglass.transform.eulerAngles.x + 5*Time.deltaTime;
			hourglass.transform.eulerAngles = new Vector3(tmp2, hourglass.transform.eulerAngles.y, hourglass.transform.eulerAngles.z);
			greenTimer -= dt;

			//Animation start

			if (greenTimer <= totalGreenTime - 0.16f) {
				// After the first 0.16 s, the hourglass shrinks and the audio time scale, 1 - 0.5
				// × tmp, rises from 0.45 toward 1 as tmp falls from 1.1 to 0.
				tmp = greenTimer/(totalGreenTime - 0.16f)*1.1f;
				
				if (tmp >= 0)
					hourglass.transform.localScale = new Vector3(tmp, tmp, tmp);

				aud.SetTimeScale(0.5f + (0.5f - tmp*0.5f));
			}

			// At the end, time and audio return to normal, and the hourglass is hidden and set
			// back to the 270° tilt it was given in Start.
			if (greenTimer <= 0) {
				green = false;
				hourglass.transform.localScale = Vector3.zero;
				hourglass.renderer.enabled = false;
				Time.timeScale = 1; //Reverts time back to normal!
				aud.SetTimeScale(1);
				playerGraphics.ChangeOrbColour(new bool[]{blue, green, yellow, red});
				tmp2 = 270;
        		hourglass.transform.eulerAngles = new Vector3(tmp2, hourglass.transform.eulerAngles.y, hourglass.transform.eulerAngles.z);
			}
		}
		// The bomb grows by yellowSpeed × dt on each axis every frame until it reaches yellowSize.
		// It is then destroyed and yellow is cleared.
		if (yellow) {
			if (yellowPower.transform.localScale.x < yellowSize)
				yellowPower.transform.localScale = yellowPower.transform.localScale + new Vector3(yellowSpeed, yellowSpeed, yellowSpeed)*dt;
			else {
				GameObject.Destroy(yellowPower);
				yellow = false;
				playerGraphics.ChangeOrbColour(new bool[]{blue, green, yellow, red});
			}
		}
		if (blue) {
			blueTimer -= dt;

			//Animation start

			if (blueTimer > 0.1f) {
				tmp = 10.5f + (blueTimer)/(totalBlueTime)*2.5f;
				if (tmp >= 0)
					bluePower.transform.localScale = new Vector3(tmp, tmp, tmp);
			}

			if (blueTimer <= 0.1f) {
				tmp = blueTimer/(0.1f)*10.5f;
				if (tmp >= 0)
					bluePower.transform.localScale = new Vector3(tmp, tmp, tmp);
			}

			if (blueTimer <= 0) {
				blue = false;
				GameObject.Destroy(bluePower);
				playerGraphics.ChangeOrbColour(new bool[]{blue, green, yellow, red});
			}
		}
	}

	/// <summary>
	/// c blue electrons give a duration of 0.5 + 0.3c s, so 3 give 1.4 s. A second trigger while
	/// active restarts the timer without creating another vacuum object.
	/// </summary>
	public virtual void PowerBlue(int c) {
		if (c > 0) {
			if (blue == false) {
				bluePower = Instantiate(Resources.Load("Prefabs/PowerBlue"), transform.position, Quaternion.identity) as GameObject;
				bluePower.transform.eulerAngles = new Vector3(270, bluePower.transform.eulerAngles.y, bluePower.transform.eulerAngles.z);
				Physics.IgnoreCollision(collider, bluePower.collider);
			}
			blueTimer = defaultBlueTime + c * 0.3f;
			totalBlueTime = blueTimer;
			blue = true;
			RemoveElectrons("Blue");

			aud.vacuum.Play();
			playerGraphics.ChangeOrbColour(1);
		}
	}

	/// <summary>
	/// c green electrons give 0.3 + 0.1c s of scaled time, so 2 give 0.5 s. A second trigger while
	/// active restarts the timer and the hourglass at full size.
	/// </summary>
	public virtual void PowerGreen(int c) {
		if (c > 0) {
			hourglass.transform.localScale = new Vector3(1, 1, 1);
			hourglass.renderer.enabled = true;

			green = true;
			greenTimer = defaultGreenTime + c * 0.1f;
			totalGreenTime = greenTimer;
			previousSpeed = game.speed;
			Time.timeScale = greenSpeed; //Enables SlowMo.
			aud.SetTimeScale(0.5f);
			playerGraphics.ChangeOrbColour(2);
			RemoveElectrons("Green");

			aud.slomo.Play();
		}
	}

	/// <summary>
	/// c red electrons give 0.5 + 0.25c s of shield. The shield starts at scale 1.1, and
	/// HandlePowerUps later shrinks it.
	/// </summary>
	public virtual void PowerRed(int c) {
		if (c > 0) {
			red = true;
			redTimer = defaultRedTime + c * 0.25f;
			shield.renderer.enabled = true;
			shield.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			totalRedTime = redTimer;
			playerGraphics.ChangeOrbColour(4);
			RemoveElectrons("Red");
			aud.shield.Play();
		}
	}

	/// <summary>
	/// The bomb is parented to the player. yellowSize is (7.5 + 1.5c) divided by the player's x
	/// scale over 1.45, so at scale 1.45 with c 2 the target is 10.5. A second trigger while active
	/// resets the scale to 1.1, so it grows again to the same size.
	/// </summary>
	public virtual void PowerYellow(int c) {
		if (c > 0) {
			if (yellow == false) {
				yellowPower = Instantiate(Resources.Load("Prefabs/PowerYellow"), transform.position, Quaternion.identity) as GameObject;
				yellowPower.transform.eulerAngles = new Vector3(270, yellowPower.transform.eulerAngles.y, yellowPower.transform.eulerAngles.z);
				playerGraphics.ChangeOrbColour(3);
				Physics.IgnoreCollision(collider, yellowPower.collider);
				yellowPower.transform.parent = transform;
				yellow = true;
				yellowSize = (defaultYellowSize + c * 1.5f) / (transform.localScale.x /1.45f);
			} else {
				yellowPower.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			}
			RemoveElectrons("Yellow");

			aud.explosion.Play();
		}
	}

	/// <summary>
	/// Converts 0–255 channel values to Unity's 0–1 floats. The three-argument Color constructor
	/// sets alpha to 1.
	/// </summary>
	public virtual Color RGB(int r, int g, int b) {
		return new Color(r/255.0f, g/255.0f, b/255.0f);
			
	}	
	
	/// <summary>
	/// Tints the impact particle system and emits a burst of 30 particles at once.
	/// </summary>
	public virtual void ShowImpact(Color c) {
		impact.startColor = c;
		impact.Emit(30);
	}
}
