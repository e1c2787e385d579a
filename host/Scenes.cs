// Stand-in for the Unity editor's scenes and prefabs: code that lays out just the objects, children,
// tags, components and inspector values that the scripts look up. Art and sounds are blank
// placeholders; sizes and positions are plain values that let the game play.
using UnityEngine;

/// <summary>
/// Every scene is built in code here; the builder for each scene name is stored in Register and
/// laid out again on each load, so objects come only from the methods below.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Register adds each name as a blank AudioClip under "Audio/" + name, so a script that loads a
	/// sound by path gets a clip whose name Program prints under "sounds:" once an AudioSource
	/// plays it.
	/// </summary>
	static readonly string[] clips = {
		"Menu_Switch", "Menu_Select", "menulayer", "Death", "Slow_Time2", "Shield", "Magnet2", "Shockwave2",
		"Hit_Blue", "Hit_Green", "Hit_Yellow", "Hit_Red", "layer1", "layer2", "layer3", "layer4", "layer5",
		"layer6", "layer7", "LevelExplosion", "hodor" };
	static readonly string[] particleMaterials = { "ParticleSquareBlue", "ParticleAccelerateGreen", "ParticleLineYellow", "ParticleCrossRed" };
	/// <summary>
	/// The order sets the height of each power's icons in GameScene. Controller copies sit at y 5 -
	/// p: Magnet 5, Slow Time 4, Shield 3, Shockwave 2. Touch copies sit at local y 4.5 - 3p: 4.5,
	/// 1.5, -1.5, -4.5.
	/// </summary>
	static readonly string[] powers = { "Magnet", "Slow Time", "Shield", "Shockwave" };

	// Touch lays the game scene out with GameManager.currentSystem = Touch.
	public static void Register (bool touch) {
		UnityPlayer.scenes["init"] = InitScene;
		// The touch flag is captured here, so every later load of "game" lays out the same control
		// system.
		UnityPlayer.scenes["game"] = () => GameScene(touch);
		UnityPlayer.scenes["highscores"] = HighscoresScene;
		UnityPlayer.scenes["credits"] = CreditsScene;
		UnityPlayer.scenes["game_instructions"] = InstructionsScene;
		UnityPlayer.scenes["options"] = OptionsScene;
		UnityPlayer.scenes["purchase"] = PurchaseScene;
		foreach (string clip in clips) Resources.Add("Audio/" + clip, new AudioClip(clip));
		foreach (string m in particleMaterials) Resources.Add("Meshes/Materials/" + m, new Material(m));
		// Prefabs are registered as builder functions, not as built objects.
		Resources.AddPrefab("Prefabs/Atom", AtomPrefab);
		Resources.AddPrefab("Prefabs/Electron", ElectronPrefab);
		// Green and Red powers have a renderer that starts disabled and no collider. Blue and
		// Yellow get a sphere collider and their script; AddComponent returns the component, so
		// .gameObject hands back the built object.
		Resources.AddPrefab("Prefabs/PowerGreen", () => Hidden(Shown("PowerGreen", null, 0, 0)));
		Resources.AddPrefab("Prefabs/PowerRed", () => Hidden(Shown("PowerRed", null, 0, 0)));
		Resources.AddPrefab("Prefabs/PowerBlue", () => Sphere(Shown("PowerBlue", null, 0, 0)).AddComponent<Blue>().gameObject);
		Resources.AddPrefab("Prefabs/PowerYellow", () => Sphere(Shown("PowerYellow", null, 0, 0)).AddComponent<Yellow>().gameObject);
		Resources.AddPrefab("Prefabs/PowerBlue Instructions", () => Shown("PowerBlue Instructions", null, 0, 0));
		// These start with empty text, which Program.Texts skips until a script sets one.
		Resources.AddPrefab("Prefabs/ScoreMesh", () => Text("ScoreMesh", "", null, 0, 0));
		Resources.AddPrefab("Prefabs/HighScoreText", () => Text("HighScoreText", "", null, 0, 0));
	}

	static void InitScene () {
		Obj("OUYA", null, 0, 0).AddComponent<OuyaAnswers>();
		Obj("Init", null, 0, 0).AddComponent<init>();
	}

	static void GameScene (bool touch) {
		// The MainCamera tag is what Camera.main searches for. With orthographicSize 7.5 the stub
		// maps Screen.height / 15 pixels to one unit, so world y from -7.5 to 7.5 is on screen. On
		// a 16:9 screen, x runs from about -13.3 to 13.3.
		GameObject cam = Tag(Obj("Main Camera", null, 0, 0), "MainCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographicSize = 7.5f;
		cam.AddComponent<Animation>();
		GameManager game = cam.AddComponent<GameManager>();
		game.currentSystem = touch ? system.Touch : system.Normal;
		// Each Colour call makes a separate named Material, so these five are not shared with any
		// other scene.
		game.Red = Colour("Red", Color.red);
		game.Green = Colour("Green", Color.green);
		game.Blue = Colour("Blue", Color.blue);
		game.Yellow = Colour("Yellow", Color.yellow);
		game.White = Colour("White", Color.white);
		cam.AddComponent<Score>();
		cam.AddComponent<Audio>();

		// The ship at x -9 gets its reader in Ship before these scripts. Its sphere collider has
		// radius 0.5 × 1.45 = 0.725 in the world.
		GameObject player = Ship(-9);
		player.AddComponent<Player>();
		player.AddComponent<InterfaceScript>();
		player.AddComponent<PlayerGraphics>();
		Sphere(player);
		Shown("Core", player, 0, 0);
		// Lights and particle systems have no renderer, so Program.Visible never lists them.
		Obj("Halo", player, 0, 0).AddComponent<Light>();
		Obj("Player Light", player, 0, 0).AddComponent<Light>();
		Obj("Smoke", player, 0, 0).AddComponent<ParticleSystem>();

		// The grabber starts on the ship's x. At scale 4 its collider's world radius is 0.5 × 4 =
		// 2.
		GameObject grabber = Sphere(Obj("ElectronGrabber", null, -9, 0));
		grabber.transform.localScale = new Vector3(4, 4, 4);
		grabber.AddComponent<Grabber>();

		// The container needs its renderer for LevelController.SetUV. Of its children,
		// SetParticleSpeed changes only the two star systems; Sprite and Nebula carry no
		// ParticleSystem.
		GameObject level = Shown("Level Container", null, 0, 0);
		level.AddComponent<LevelController>();
		Obj("Stars Near", level, 0, 0).AddComponent<ParticleSystem>();
		Obj("Stars Far", level, 0, 0).AddComponent<ParticleSystem>();
		Shown("Sprite", level, 8, 5).AddComponent<UVAnimation>();
		Shown("Nebula", level, -8, 5).AddComponent<RandomRotate>().forwardRotateSpeed = 20;
		Shown("Section", null, 0, -7).AddComponent<DestroySection>();

		// SplashClip finds the ship by the name "Player", which Ship gives it.
		Shown("Splash", null, 0, 0).AddComponent<SplashClip>();
		string[] rows = { "Play", "Instructions", "Highscores", "Options", "Credits" };
		// Five rows, Menu1 to Menu5, at y 4.1, 2.6, 1.1, -0.4 and -1.9, each 1.5 apart.
		for (int i = 0; i < rows.Length; i++) Tag(Text("Menu" + (i + 1), rows[i], null, -6, 4.1f - 1.5f * i), "MenuText");
		GameObject tips = Text("Tip of the play", "Tip:", null, -4, -6.5f);
		string[] tipTexts = { "Green atoms speed you up", "Red atoms end the run", "Spend electrons on powers" };
		// All three tips share one spot, local (2, 0) under "Tip:", which is world (-2, -6.5).
		// They start hidden.
		foreach (string tip in tipTexts) Hidden(Tag(Text(tip, tip, tips, 2, 0), "Tip"));
		// Button_Y has no renderer itself; only its children can show.
		GameObject buttonY = Obj("Button_Y", null, 8, -6.5f);
		Shown("Pressed", buttonY, 0, 0);
		Shown("ButtonToHide", buttonY, 0, 0);
		Text("Y", "Y", buttonY, 0, 0);
		Text("Purchase", "Buy the full game", null, 10, -6.5f);
		Tag(Text("Trial", "Trial", null, -10, 6.5f), "Trial");
		Hidden(Tag(Text("Buy Prompt", "Buy the full game to go past level 3", null, 0, 2), "Plxbuy"));
		Hidden(Text("TotalScore", "0", null, 0, 7));
		// Explosion is switched off as soon as it exists. Program.OnScreen skips inactive objects,
		// so it stays out of the output until a script turns it back on.
		GameObject death = Tag(Obj("Death Effects", null, 0, 0), "Death");
		Shown("Explosion", death, 0, 0).AddComponent<ParticleSystem>();
		death.transform.Find("Explosion").gameObject.SetActiveRecursively(false);
		// FPS uses a GUIText, which Program.Texts lists only while it is enabled and its text is
		// not empty.
		Obj("FPS", null, 12, 7).AddComponent<GUIText>().gameObject.AddComponent<FPS>();

		// The pad's arrows land at world (-11, -4.5) and (-11, -5.5). The touch arrows sit under a
		// parent at (11, 0), so their local x of -22 puts them at world (-11, 2) and (-11, -2), on
		// the same side as the pad.
		GameObject pad = Tag(Shown("Controller Buttons", null, -11, -5), "ControllerButtons");
		Shown("Up_Pressed", pad, 0, 0.5f);
		Shown("Down_Pressed", pad, 0, -0.5f);
		GameObject touchPad = Tag(Shown("Touch Buttons", null, 11, 0), "TouchButtons");
		Shown("TouchUp", touchPad, -22, 2);
		Shown("TouchDown", touchPad, -22, -2);
		for (int p = 0; p < powers.Length; p++) {
			// Controller icons go to world x -11.4 to -9.6. Touch icons, under the touch parent,
			// go to x 11.6 to 13.4. Only the icons are tagged; the power objects themselves keep
			// no tag.
			Stack(Obj(powers[p], null, -12, 5 - p), "ControllerButtons");
			Stack(Obj(powers[p] + " Touch", touchPad, 0, 4.5f - 3 * p), "Untagged");
		}
	}

	/// <summary>
	/// This scene and the credits, options, purchase and init scenes have no camera, so
	/// Program.OnScreen counts every active object as on screen. InputHandlerPattern is added first
	/// on the board.
	/// </summary>
	static void HighscoresScene () {
		GameObject board = Obj("Highscores", null, 0, 0);
		board.AddComponent<InputHandlerPattern>();
		board.AddComponent<HighScores>();
		board.AddComponent<Feedback>();
		board.AddComponent<Audio>();
		Obj("Score List", null, 0, 0);
		Hidden(Shown("indicator", null, -1.2f, -4));
		Text("ScoreMesh", "_____", null, 0, -3.5f);
		GameObject container = Obj("New Highscore Container", null, 0, 0);
		Text("New Highscore", "New highscore!", container, 0, 6.5f);
		Text("Confirm", "O: Confirm", container, 5, -6.5f);
		// Restart starts hidden on the same spot as Confirm.
		Hidden(Text("Restart", "O: Play again", null, 5, -6.5f));
		Tag(Shown("Rank", null, -8, 6.5f), "TouchButtons");
		Tag(Text("Red Hint", "Up/Down: Letter", null, -5, -6.5f), "Red");
		Tag(Text("Yellow Hint", "A: Back", null, 0, -6.5f), "Yellow");
		Tag(Text("Blue Hint", "Y: Saved name", null, 0, -5.5f), "Blue");
		string[] arrows = { "Up_Pressed", "Down_Pressed", "Left_Pressed", "Right_Pressed" };
		// The four arrows share one position but have different names, so Program.Visible lists
		// each one.
		foreach (string arrow in arrows) Shown(arrow, null, -10, -5);
	}

	static void CreditsScene () {
		GameObject credits = Obj("Credits", null, 0, 0);
		credits.AddComponent<InputHandlerPattern>();
		credits.AddComponent<Credits>();
		Text("Credits Title", "Credits", null, 0, 6);
	}

	static void InstructionsScene () {
		// This camera keeps z 0, unlike the game scene's -10. Program.OnScreen checks only screen
		// x and y, so this changes nothing about what is listed.
		Tag(Obj("Main Camera", null, 0, 0), "MainCamera").AddComponent<Camera>().orthographicSize = 7.5f;
		GameObject ship = Ship(-6);
		// The demo ship gets the same five colour materials that GameManager gets in the game
		// scene.
		BasicMovementAWSD demo = ship.AddComponent<BasicMovementAWSD>();
		demo.Red = Colour("Red", Color.red);
		demo.Green = Colour("Green", Color.green);
		demo.Blue = Colour("Blue", Color.blue);
		demo.Yellow = Colour("Yellow", Color.yellow);
		demo.White = Colour("White", Color.white);
		ship.AddComponent<Instructions>();
		Shown("Up", null, -10, 1);
		Shown("Down", null, -10, -1);
		string[] buttons = { "RB", "RT", "LB", "LT" };
		for (int i = 0; i < buttons.Length; i++) Tag(Text(buttons[i], buttons[i], null, 6, 3 - 2 * i), "MenuText");
		// The intro and the four captions all sit at (0, 6) and all start visible. Program.Texts
		// joins whichever are showing into one row.
		Tag(Text("Intro Text", "Press a button to try its power", null, 0, 6), "PowerUpText");
		string[] captions = { "Shield", "Shockwave", "Slow Time", "Magnet" };
		foreach (string caption in captions) Tag(Text(caption + " Caption", caption, null, 0, 6), "PowerUpText");
	}

	static void OptionsScene () {
		Shown("Ring", null, 0, 0).AddComponent<BasicMovementRing>();
		Text("Options Title", "Options", null, 0, 6);
	}

	static void PurchaseScene () {
		// Without an OuyaAnswers in the scene, answers that OuyaSDK queues here would never reach
		// the listeners.
		Obj("OUYA", null, 0, 0).AddComponent<OuyaAnswers>();
		GameObject store = Obj("Store", null, 0, 0);
		store.AddComponent<InputHandlerPattern>();
		store.AddComponent<Purchase>();
		// "Purchase" and the hidden "Play Game" share (0, 0). The thanks text shares (0, 3) with
		// "Full Game". Both failure texts share (0, -3).
		Text("Purchase", "Buy the full game", null, 0, 0);
		Tag(Text("Full Game", "The shockwave and levels 4 to 7", null, 0, 3), "PowerUpText");
		Hidden(Text("Play Game", "Play Game", null, 0, 0));
		Hidden(Text("Thanks for Purchase", "Thanks for your purchase!", null, 0, 3));
		Hidden(Text("Transaction Failed", "Transaction Failed", null, 0, -3));
		Hidden(Text("Transaction Canceled", "Transaction Canceled", null, 0, -3));
	}

	// The ship's parts that the game and the instructions look up, with the controller's reader
	// first so that the scripts read this frame's input.
	static GameObject Ship (float x) {
		GameObject ship = Obj("Player", null, x, 0);
		// Children placed later take this scale through the parent, as the collider radius above
		// shows.
		ship.transform.localScale = new Vector3(1.45f, 1.45f, 1.45f);
		ship.AddComponent<InputHandlerPattern>();
		Shown("Inner Shell", ship, 0, 0);
		Shown("Outer Shell", ship, 0, 0);
		Obj("Trail", ship, 0, 0).AddComponent<ParticleSystem>();
		Obj("Impact", ship, 0, 0).AddComponent<ParticleSystem>();
		return ship;
	}

	static GameObject AtomPrefab () {
		GameObject atom = Sphere(Obj("Atom", null, 0, 0));
		atom.AddComponent<Atom>();
		Shown("Outer Shell", atom, 0, 0);
		Shown("Inner Shell", atom, 0, 0);
		Obj("Halo Light", atom, 0, 0).AddComponent<Light>();
		Obj("Trail", atom, 0, 0).AddComponent<ParticleSystem>();
		return atom;
	}

	static GameObject ElectronPrefab () {
		// The electron has a renderer of its own, and its script is added only after its children
		// exist. Each trail starts disabled.
		GameObject electron = Shown("Electron", null, 0, 0);
		electron.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		Obj("Halo", electron, 0, 0).AddComponent<Light>();
		foreach (string colour in new[] { "Red", "Blue", "Yellow", "Green" })
			Obj("Trail " + colour, electron, 0, 0).AddComponent<TrailRenderer>().enabled = false;
		electron.AddComponent<Electron>();
		return electron;
	}

	// Icons x1 to x4; the controller's go with its overlay when touch replaces it.
	static void Stack (GameObject power, string tag) {
		// Icons sit at local x 0.6, 1.2, 1.8 and 2.4 from their power.
		for (int i = 1; i <= 4; i++) Tag(Shown("x" + i, power, 0.6f * i, 0), tag);
	}

	/// <summary>
	/// The position is set after parenting, so x and y are relative to the parent, and z is always
	/// 0. An object built only by Obj has no renderer and never appears in Program's output.
	/// </summary>
	static GameObject Obj (string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The MeshRenderer is what makes Program.Visible count the object.
	/// </summary>
	static GameObject Shown (string name, GameObject parent, float x, float y) {
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>
	/// The TextMesh moves the object out of Program.Visible and into Program.Texts.
	/// </summary>
	static GameObject Text (string name, string text, GameObject parent, float x, float y) {
		GameObject go = Shown(name, parent, x, y);
		go.AddComponent<TextMesh>().text = text;
		return go;
	}

	/// <summary>
	/// This needs a renderer, which is why every call here wraps Shown or Text. The object stays
	/// active, so scripts can still find it and enable the renderer to show it.
	/// </summary>
	static GameObject Hidden (GameObject go) {
		go.renderer.enabled = false;
		return go;
	}

	static GameObject Tag (GameObject go, string tag) {
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// The collider keeps the stub's default radius of 0.5, scaled by the object's world scale.
	/// </summary>
	static GameObject Sphere (GameObject go) {
		go.AddComponent<SphereCollider>();
		return go;
	}

	static Material Colour (string name, Color color) {
		Material m = new Material(name);
		m.color = color;
		return m;
	}
}

// Stands in for the game scene's splash animation: its event calls InterfaceScript.SplashDone a few
// seconds in, and the clip leaves Splash hidden; on a visit without the splash, at once.
public class SplashClip : MonoBehaviour {
	/// <summary>
	/// At Program's 1/60 s frames, three seconds is about 180 frames of "wait".
	/// </summary>
	public float length = 3;
	float played;

	InterfaceScript inter;

	public virtual void Start () {
		inter = GameObject.Find("Player").GetComponent("InterfaceScript") as InterfaceScript;
		// When the visit has no splash, the finish happens on the first Start instead of after the
		// clip.
		if (!inter.isSplashing) Done();
	}

	public virtual void Update () {
		played += Time.deltaTime;
		if (played >= length) Done();
	}

	void Done () {
		// InterfaceScript hears of the end first; only then are Splash and its children switched
		// off.
		inter.SplashDone();
		gameObject.SetActiveRecursively(false);
	}
}
