/*
 * Plays the game through the Play helper and checks what a player would see, hear and reach: menu
 * moves, ship steering, atom motion and recycling, scoring, levels and phases, electrons and
 * power-ups, pause, game over and touch input. Each test opens a fresh device and scene through
 * Play, so nothing carries over except what the test puts in. A few read-only properties look up
 * the live components by object name each time they are read, so they stay valid after a scene
 * restart. Place and Stack let a test arrange a hit or read a HUD count without waiting for random
 * spawns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests run one at a time because Play's assembly attribute turns off parallel runs, and they all
/// share PlayerPrefs, Random.seed and the UnityPlayer object list.
/// </summary>
public class PlayTests {
	static GameManager Game { get { return Play.Get<GameManager>("Main Camera"); } }
	static Audio Sound { get { return Play.Get<Audio>("Main Camera"); } }
	static Player Ship { get { return Play.Get<Player>("Player"); } }
	static string Total { get { return Play.Get<TextMesh>("TotalScore").text; } }
	/// <summary>
	/// Collects every object carrying an Atom component, pooled (inactive) ones included, so a test
	/// can take one from the pool or check that none is active.
	/// </summary>
	static Atom[] Atoms { get { return UnityPlayer.objects.Select(go => go.GetComponent("Atom") as Atom).Where(a => a != null).ToArray(); } }

	// A pooled atom of that colour, dx ahead of the ship in its lane.
	static Atom Place (Material colour, string tag, float dx) {
		// First throws when the pool has no inactive atom left, which fails the test rather than
		// placing nothing.
		Atom atom = Atoms.First(a => !a.isActive);
		atom.SetColor(colour, tag);
		atom.isActive = true;
		// Same y as the ship, so with dx 0 the atom overlaps it and the next frame counts as a
		// hit.
		atom.transform.position = Ship.transform.position + new Vector3(dx, 0, 0);
		return atom;
	}

	// The icons shown in a HUD stack.
	static int Stack (string power) {
		// Counts the icons x1 to x4 under the stack that exist; GameObject.Find returns null for a
		// missing one, which converts to false.
		return Enumerable.Range(1, 4).Count(i => GameObject.Find(power + "/x" + i));
	}

	[Fact]
	public void TheSplashShowsOnTheFirstVisitOnly () {
		Play.Open("init");
		Play.Do("wait 2", "key S");
		Assert.True(GameObject.Find("Splash"));
		// The highlighted row's text carries its colour after the name, so matching "Play #289CD7"
		// proves Play is the selected row.
		Assert.True(Play.Shows("Play #289CD7"));
		// W, O and an axis push on B all follow the long wait; the test expects the game scene to
		// load and the splash to be gone afterwards.
		Play.Do("wait 180", "key W", "button O", "axis B 1");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.False(GameObject.Find("Splash"));
	}

	[Fact]
	public void TheMenuMovesTheHighlightWithWrappingAndPicksARow () {
		Play.Menu();
		Play.Do("key W");
		Assert.True(Play.Shows("Credits #289CD7"));
		Assert.Contains("Menu_Switch", UnityPlayer.soundsStarted);
		Assert.Equal(-0.7174882f, GameObject.Find("Up_Pressed").transform.localPosition.z);
		Play.Do("wait 30");
		// With the highlight wrapped up from Play to Credits, the ship is expected at 4.1 - 1.5 *
		// 4 = -1.9, checked to one decimal place.
		Assert.Equal(4.1f - 1.5f * 4, Ship.transform.position.y, 1);
		Play.Do("button O");
		Assert.Equal("credits", Application.loadedLevelName);
	}

	[Fact]
	public void EachMenuInputMovesOneRowPerGap () {
		Play.Menu();
		// The stick, the d-pad and the Vertical axis each count as a separate input; with 20-frame
		// waits between them, the highlight is expected to land on Options.
		Play.Do("axis LeftY 1 10", "wait 20", "axis DPadY -1", "wait 20", "axis Vertical -1");
		Assert.True(Play.Shows("Options #289CD7"));
		Play.Do("button Y");
		Assert.Equal("purchase", Application.loadedLevelName);
	}

	[Fact]
	public void PlayStartsFromTheFirstRow () {
		Play.Game();
		Assert.Equal(state.Game, Ship.currentState);
		// Once Play is picked the ship has glided to the first row, so its y is expected to lie in
		// the range -0.2 to 0.
		Assert.InRange(Ship.transform.position.y, -0.2f, 0);
		Assert.False(Play.Shows("Play") || Play.Shows("Tip"));
		Assert.True(Play.Shows("0  "));
		Assert.False(GameObject.Find("Controller Buttons"));
		Assert.True(Sound.layer1.isPlaying);
		Play.Do("wait 60");
		// After 60 frames at least one spawned atom must already be inside x < 18.
		Assert.Contains(Atoms, a => a.isActive && a.transform.position.x < 18);
		Play.Do("axis Vertical 1 30");
		Assert.True(Ship.transform.position.y > 1);
		// Steering up should also stretch the ship past 1.45 in x and scroll the level texture
		// forward.
		Assert.True(Ship.transform.localScale.x > 1.45f);
		Assert.True(Play.Get<Renderer>("Level Container").material.GetTextureOffset("_MainTex").x > 0);
	}

	[Fact]
	public void AtomsMoveLeftBlueFastestAndAreRecycledPastTheEdge () {
		Play.Game();
		Atom blue = Place(Game.Blue, "Blue", 10), red = Place(Game.Red, "Red", 10), gone = Place(Game.Blue, "Blue", 0);
		blue.transform.position = new Vector3(10, 4.3f, 0);
		red.transform.position = new Vector3(10, -4.5f, 0);
		gone.transform.position = new Vector3(-24.99f, 2.1f, 0);
		Play.Do("wait 1");
		// In one frame, blue is expected to move Game.speed / 60 to the left and red 0.8 times
		// that, checked to 4 decimal places.
		Assert.Equal(Game.speed / 60, 10 - blue.transform.position.x, 4);
		Assert.Equal(0.8f * Game.speed / 60, 10 - red.transform.position.x, 4);
		Assert.False(gone.isActive);
		// An atom already at x -24.99 crosses the left edge and goes back to the pool, parked at y
		// 100.
		Assert.Equal(100, gone.transform.position.y);
	}

	[Fact]
	public void TheShipSteersWithinItsBoundsDriftsBackAndCanBeInverted () {
		Play.Game();
		Play.Do("axis Vertical 1 200");
		// Holding up for 200 frames stops the ship at y 4; the 60 frames after release are
		// expected to bring it back to about 3.25.
		Assert.Equal(4, Ship.transform.position.y);
		Play.Do("wait 60");
		Assert.Equal(4 - 0.75f, Ship.transform.position.y, 2);
		Play.Game("invert", "true");
		Play.Do("axis Vertical 1 200");
		// With the invert pref set, the same push drives the ship down to its lower bound of -4.7.
		Assert.Equal(-4.7f, Ship.transform.position.y);
	}

	[Fact]
	public void AHitFloatsItsPointsToTheTotal () {
		Play.Game();
		Place(Game.Blue, "Blue", 0);
		Play.Do("wait 1");
		Assert.True(Play.Shows("+2"));
		Assert.Contains("Hit_Blue", UnityPlayer.soundsStarted);
		Play.Do("wait 60");
		// The +2 floats first, and the total only reads 2 once the 60 frames have passed.
		Assert.Equal("2", Total);
	}

	[Fact]
	public void AYellowHitCostsTwoPercentOfThePointsAndFlashesTheTotalRed () {
		Play.Game();
		Game.pointsgathered = 300;
		// The field and the shown text are both set, since the total's text is not rebuilt from
		// the field before the hit.
		Play.Get<TextMesh>("TotalScore").text = "300";
		Place(Game.Yellow, "Yellow", 0);
		Play.Do("wait 1");
		Assert.True(Play.Shows("-6"));
		Play.Do("wait 60");
		// 2% of 300 is 6, so -6 floats and the total settles at 294, shown in its flash colour.
		Assert.Equal("294", Total);
		Assert.True(Play.Shows("294 #"));
	}

	[Fact]
	public void AGreenPastPhaseThreeRaisesTheLevel () {
		Play.Game();
		// Two R presses from level 1 phase 1 reach phase 3, the last phase before the level goes
		// up.
		Play.Do("key R", "key R", "wait 20");
		Atom waiting = Place(Game.Blue, "Blue", 15);
		// Cleared so the list holds only the sounds the green hit starts, in order.
		UnityPlayer.soundsStarted.Clear();
		Place(Game.Green, "Green", 0);
		Play.Do("wait 1");
		Assert.Equal(2, Game.level);
		Assert.Equal(1, Game.phase);
		Assert.False(waiting.isActive);
		Assert.Equal(new[] { "Hit_Green", "LevelExplosion", "layer2" }, UnityPlayer.soundsStarted);
		Assert.True(Play.Get<Animation>("Main Camera").isPlaying);
		Assert.False(Sound.layer1.isPlaying);
		// The spawn timer is reset to the new level's first-phase spawn time plus one.
		Assert.Equal(Game.get_spawntime(2, 1) + 1, Game.spawntimer, 4);
	}

	[Fact]
	public void PhasesAndLevelsStepUpAndDown () {
		Play.Game();
		Play.Do("key F");
		Assert.Equal(1, Game.phase);
		Play.Do("key R");
		// At phase 2 the near stars are expected to play at 2/3 speed.
		Assert.Equal(2 / 3f, Play.Get<ParticleSystem>("Level Container/Stars Near").playbackSpeed, 4);
		// R, R, F goes from phase 2 to level 2 phase 1 and back down to level 1 phase 3.
		Play.Do("key R", "key R", "key F");
		Assert.Equal(1, Game.level);
		Assert.Equal(3, Game.phase);
		Assert.Equal(new[] { "layer1", "layer1", "layer2", "layer1" }, UnityPlayer.soundsStarted.Where(s => s.StartsWith("layer")));
		// A yellow hit is expected to leave the phase as it is.
		Game.HandlePoints("Yellow", 1, true, Vector3.zero);
		Assert.Equal(3, Game.phase);
	}

	[Fact]
	public void SpeedAndSpawnTimeFollowLevelAndPhase () {
		Play.Game();
		Assert.Equal(16, Game.get_speed(1, 1));
		// Expected values: 16 at level 1 phase 1 and 21 at level 3 phase 2; a level's top speed
		// equals its phase-3 speed.
		Assert.Equal(21, Game.get_speed(3, 2));
		Assert.Equal(Game.get_speed(4, 3), Game.get_max_speed(4));
		Assert.Equal(0.7f, Game.get_spawntime(1, 1), 4);
		Assert.Equal(0.35f, Game.get_spawntime(2, 3), 4);
	}

	[Fact]
	public void SpecialAtomsTakeTheirLevelsColours () {
		Play.Game();
		Game.pointsgathered = 100;
		foreach (int level in new[] { 1, 2, 3 }) {
			Game.level = level;
			// 300 single spawns, each after clearing the board, give enough draws to gather every
			// tag the level can produce.
			string[] tags = Enumerable.Range(0, 300).Select(i => {
				Game.ClearAtoms();
				Game.newAtom(3);
				// Single throws unless exactly one atom is active, so newAtom(3) must place
				// exactly one.
				return Atoms.Single(a => a.isActive).tag;
			}).Distinct().OrderBy(t => t).ToArray();
			if (level == 1) Assert.Equal(new[] { "Blue", "Green" }, tags);
			if (level == 2) Assert.Equal(new[] { "Blue", "Red" }, tags);
			if (level == 3) Assert.Contains("Yellow", tags);
		}
	}

	[Fact]
	public void EveryPatternIsPickedOnTheTopLevel () {
		Play.Game();
		Game.level = 7;
		bool lastRowOfPatternSeven = false;
		for (int i = 0; i < 400; i++) {
			Game.ClearAtoms();
			Game.SpawnPattern();
			Atom[] row = Atoms.Where(a => a.isActive).ToArray();
			// Pattern seven's last row is a single atom at y 6.5 - 2.2 * 5 = -4.5; any of the 400
			// spawns matching this is enough.
			lastRowOfPatternSeven |= row.Length == 1 && System.Math.Abs(row[0].transform.position.y - (6.5f - 2.2f * 5)) < 0.01f;
		}
		Assert.True(lastRowOfPatternSeven);
	}

	[Fact]
	public void TheGrabberHandsAnAtomsElectronsToTheShip () {
		Play.Game();
		Atom atom = Place(Game.Blue, "Blue", 2);
		atom.electronchance = 100;
		atom.AddElectron();
		int carried = atom.electrons.Count;
		Play.Do("wait 1");
		// The ship keeps at most four electrons, however many the atom carried.
		Assert.Equal(System.Math.Min(carried, 4), Ship.electrons.Count);
		Assert.Empty(atom.electrons);
		Assert.Equal(Ship.GetElectronAmount("Blue"), Stack("Magnet"));
		Assert.Equal(Ship.GetElectronAmount("Green"), Stack("Slow Time"));
	}

	[Fact]
	public void TheShipHoldsFourElectronsAndTheOldestGoes () {
		Play.Game();
		Play.Do("key T", "key T");
		Assert.Equal(new[] { "Blue", "Green", "Yellow", "Red" }, Ship.electrons.Select(e => e.type));
		// Two T presses give eight electrons; the four displaced ones are expected to be parked at
		// x -100.
		Assert.Equal(4, UnityPlayer.objects.Count(go => go.GetComponent("Electron") != null && go.transform.position.x == -100));
		Color trail = Play.Get<ParticleSystem>("Player/Trail").startColor;
		Assert.Equal(new[] { 0.375f, 0.375f, 0.25f }, new[] { trail.r, trail.g, trail.b });
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "Magnet", "Slow Time", "Shield", "Shockwave" }.Select(Stack));
	}

	[Fact]
	public void PowerUpsSpendTheirElectrons () {
		Play.Game();
		Play.Do("key T", "key Alpha1");
		// Alpha1 spends red, which shows the red power on the ship and turns its halo red.
		Assert.True(GameObject.Find("Player/PowerRed(Clone)").renderer.enabled);
		Assert.Equal(Color.red, Play.Get<Light>("Player/Halo").color);
		Play.Do("key Alpha3");
		// The slow-time power scales time to 0.33 and halves the music pitch.
		Assert.Equal(0.33f, Time.timeScale);
		Assert.Equal(0.5f, Sound.layer1.pitch);
		Assert.True(GameObject.Find("Player/PowerGreen(Clone)").renderer.enabled);
		Play.Do("key Alpha4");
		Assert.True(GameObject.Find("PowerBlue(Clone)"));
		Play.Do("key Alpha2");
		Assert.Equal(1, Ship.GetElectronAmount("Yellow"));
		Assert.DoesNotContain(Ship.electrons, e => e.type != "Yellow");
		// After 200 frames every power has run out and time, pitch, shell and halo are back to
		// normal.
		Play.Do("wait 200");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Sound.layer1.pitch);
		Assert.False(GameObject.Find("Player/PowerRed(Clone)").renderer.enabled);
		Assert.False(GameObject.Find("PowerBlue(Clone)"));
		Assert.Equal(Color.white, Play.Get<Light>("Player/Halo").color);
	}

	[Fact]
	public void APowerWaitsForItsCooldown () {
		Play.Game();
		// The second Alpha1 falls inside the first one's cooldown, so one red electron stays
		// unspent.
		Play.Do("key T", "key Alpha1", "key T", "key Alpha1");
		Assert.Equal(1, Ship.GetElectronAmount("Red"));
		Play.Do("key Alpha3", "key T", "key Alpha3");
		Assert.Equal(1, Ship.GetElectronAmount("Green"));
		// After 30 frames the cooldown has passed and Alpha1 spends the last red.
		Play.Do("wait 30", "key Alpha1");
		Assert.Equal(0, Ship.GetElectronAmount("Red"));
	}

	[Fact]
	public void TheVacuumPullsBlueAtomsToTheShip () {
		Play.Game();
		Atom blue = Place(Game.Blue, "Blue", 5), red = Place(Game.Red, "Red", 5);
		// The red atom sits half a unit off the ship's lane so it is not hit during the frame.
		red.transform.position += new Vector3(0, 0.5f, 0);
		Play.Do("key T", "key Alpha4");
		float pulled = blue.transform.position.x, left = red.transform.position.x;
		Play.Do("wait 1");
		// Blue has to gain more than 0.1 on red in that frame, beyond what its faster speed alone
		// explains.
		Assert.True(pulled - blue.transform.position.x > left - red.transform.position.x + 0.1f);
	}

	[Fact]
	public void RedScoresUnderTheShieldAndTheBombCountsWhatItTouches () {
		Play.Game("fullgame", "true");
		Play.Do("key T", "key Alpha1");
		Place(Game.Red, "Red", 0);
		Play.Do("wait 1");
		Assert.True(Play.Shows("+8"));
		Play.Do("wait 60", "key T", "key Alpha2");
		Place(Game.Red, "Red", 4);
		Play.Do("wait 10");
		// The bomb at distance 4 is expected to clear the red atom before it reaches the ship, so
		// the game goes on and two red hits are counted.
		Assert.Equal(state.Game, Ship.currentState);
		Assert.Equal(2, UnityPlayer.soundsStarted.Count(s => s == "Hit_Red"));
	}

	[Fact]
	public void TheTrialStopsAtLevelThree () {
		Play.Game();
		// Nine R presses would pass level 3, but the trial is expected to stop there.
		for (int i = 0; i < 9; i++) Play.Do("key R");
		Assert.Equal(3, Game.level);
		Assert.True(Play.Shows("Buy the full game to go past level 3"));
		Play.Do("button Y");
		Assert.Equal("purchase", Application.loadedLevelName);
	}

	[Fact]
	public void TheFullGameGoesOnToLevelSeven () {
		Play.Game("fullgame", "true");
		Assert.False(Play.Shows("Buy") || GameObject.Find("Button_Y/Y").renderer.enabled);
		// Nine presses reach level 4, where only layer4 plays; 30 more would pass 7 and are
		// expected to stop at it.
		for (int i = 0; i < 9; i++) Play.Do("key R");
		Assert.Equal(new[] { Sound.layer4 }, Layers.Where(l => l.isPlaying));
		for (int i = 0; i < 30; i++) Play.Do("key R");
		Assert.Equal(7, Game.level);
		Play.Do("button Y");
		Assert.Equal("game", Application.loadedLevelName);
		Place(Game.Red, "Red", 0);
		Play.Do("wait 2");
		// Without the shield a red hit ends the game, which stops every music layer.
		Assert.DoesNotContain(Layers, l => l.isPlaying);
	}

	static AudioSource[] Layers {
		get { return new[] { Sound.layer1, Sound.layer2, Sound.layer3, Sound.layer4, Sound.layer5, Sound.layer6, Sound.layer7 }; }
	}

	[Fact]
	public void AnyTipCanShow () {
		Play.Open("game");
		// Select is lazy; the 30 restarts, each with its own seed, happen when Distinct().Count()
		// enumerates it.
		var tips = Enumerable.Range(0, 30).Select(i => {
			Random.seed = i;
			UnityPlayer.Start("game");
			return GameObject.FindGameObjectsWithTag("Tip").Single(t => t.renderer.enabled).name;
		});
		Assert.Equal(3, tips.Distinct().Count());
	}

	[Fact]
	public void TheSystemButtonPausesAndBResumes () {
		Play.Game();
		Play.Do("wait 60", "button System");
		Atom moving = Atoms.First(a => a.isActive);
		float x = moving.transform.position.x;
		Play.Do("wait 30");
		Assert.Equal(state.Paused, Ship.currentState);
		// While paused the atom must not move at all, so its x is compared exactly.
		Assert.Equal(x, moving.transform.position.x);
		Play.Do("axis B 1", "wait 1");
		Assert.Equal(state.Game, Ship.currentState);
		Assert.True(moving.transform.position.x < x);
	}

	[Fact]
	public void ARedHitEndsTheGame () {
		Play.Game();
		Play.Do("key R", "wait 60", "key T");
		Place(Game.Red, "Red", 0);
		Play.Do("wait 2");
		Assert.Equal(state.GameOver, Ship.currentState);
		Assert.Contains("Death", UnityPlayer.soundsStarted);
		Assert.False(Sound.layer1.isPlaying);
		Assert.False(GameObject.Find("Player/Inner Shell").renderer.enabled);
		Assert.True(GameObject.Find("Death Effects/Explosion"));
		// Every electron is expected to be moved to x -100 when the ship dies.
		Assert.All(Ship.electrons, e => Assert.Equal(-100, e.transform.position.x));
		Assert.DoesNotContain(Atoms, a => a.isActive);
		Play.Do("wait 130");
		Assert.Equal("highscores", Application.loadedLevelName);
		// After the game-over delay the highscores scene loads and the score is expected to be
		// saved as 2.
		Assert.Equal(2, PlayerPrefs.GetInt("score"));
	}

	[Fact]
	public void TouchesStartPlaySteerAndFirePowers () {
		// The touch flag is passed to Scenes.Register, and the touch buttons are expected in place
		// of the controller ones.
		Play.Open("init", true, "showSplash", "false");
		Play.Do("wait 2");
		Assert.True(GameObject.Find("Touch Buttons"));
		Assert.False(GameObject.Find("Controller Buttons"));
		Play.Do("touch 600 300", "wait 45");
		Assert.Equal(state.Game, Ship.currentState);
		Play.Do("touch 100 600 30");
		Assert.True(Ship.transform.position.y > 1);
		Play.Do("key T", "touch 1000 100");
		Assert.Equal(0.33f, Time.timeScale);
		Play.Do("touch 1000 450");
		Assert.Equal(0, Ship.GetElectronAmount("Red"));
		// With touch input the magnet count is expected on the touch stack, while the controller
		// stack stays empty.
		Assert.Equal(new[] { 1, 0 }, new[] { Stack("Magnet Touch"), Stack("Magnet") });
		// The bomb band fires nothing in the trial, and the bomb in the full game.
		Play.Do("touch 1000 270");
		Assert.Equal(1, Ship.GetElectronAmount("Yellow"));
		Play.Open("init", true, "showSplash", "false", "fullgame", "true");
		Play.Do("wait 2", "touch 600 300", "wait 45", "key T", "touch 1000 270");
		Assert.Equal(0, Ship.GetElectronAmount("Yellow"));
	}

	[Fact]
	public void PlayKeysGiveElectronsToggleTheInterfaceAndScore () {
		Play.Game();
		Play.Do("key T");
		Assert.Equal(new[] { "Blue", "Green", "Yellow", "Red" }, Ship.electrons.Select(e => e.type));
		Play.Do("key I");
		Assert.True(Game.gameinterface);
		Play.Do("key I", "key R");
		Assert.False(Game.gameinterface);
		Assert.Equal(2, Game.phase);
		Play.Do("key F");
		Assert.Equal(1, Game.phase);
	}
}
