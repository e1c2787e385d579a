/*
 * Drives the menu, high-score entry, instructions, credits, store and options scenes through the
 * Play helper, then checks scene changes, on-screen text, object state and the PlayerPrefs keys
 * each screen writes. Scores live in "hs" and names in "hsnames", both pipe-separated and in
 * matching order, so rank n in one string belongs with rank n in the other.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests {
	/// <summary>
	/// Reads the name being typed on the score-entry screen, where an underscore marks a position
	/// that has no letter.
	/// </summary>
	static string Name { get { return Play.Get<TextMesh>("ScoreMesh").text; } }
	static Audio Sound { get { return Play.Get<Audio>("Main Camera"); } }

	[Fact]
	public void AScoreThatRanksIsEnteredByNameAndSaved () {
		// The stored 5000 sits between 7463 and 4837, so it should take rank 2.
		Play.Menu("score", 5000);
		Play.Do("key S", "wait 20", "key S", "key Space", "key W");
		Assert.Equal("A____", Name);
		Play.Do("wait 21", "key D", "wait 21", "key S");
		Assert.Equal("AZ___", Name);
		Play.Do("button O");
		// Entering the score shifts 4837 and 4713 down one place in the table.
		Assert.Equal("7463|5000|4837|4713|", PlayerPrefs.GetString("hs"));
		// The table stores underscores as spaces ("AZ   "), but "username" keeps the raw "AZ___"
		// and "score" is cleared to 0.
		Assert.Equal("PRGMR|AZ   |ARTST|DSGNR|", PlayerPrefs.GetString("hsnames"));
		Assert.Equal("AZ___", PlayerPrefs.GetString("username"));
		Assert.Equal(0, PlayerPrefs.GetInt("score"));
		Assert.Contains("2.  AZ     5000", Program.Texts());
		Play.Do("wait 21", "button O");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(state.Starting, Play.Get<Player>("Player").currentState);
	}

	[Fact]
	public void ATieRanksBelowAndTheTableShowsTenRows () {
		// A score of 4837 ties the existing entry, and no letters are typed before confirming.
		Play.Open("highscores", "score", 4837, "hs", "7463|4837|4713|", "hsnames", "PRGMR|ARTST|DSGNR|");
		Play.Do("button O");
		// The tie is placed after the older 4837.
		Assert.Equal("7463|4837|4837|4713|", PlayerPrefs.GetString("hs"));
		// Its name is all spaces because no letters were entered.
		Assert.Equal("PRGMR|ARTST|     |DSGNR|", PlayerPrefs.GetString("hsnames"));
		Play.Do("axis B 1");
		Assert.Equal("game", Application.loadedLevelName);
		// Builds "99|98|…|88|": twelve scores, from 100 − 1 down to 100 − 12.
		string twelve = string.Concat(Enumerable.Range(1, 12).Select(i => (100 - i) + "|"));
		Play.Open("highscores", "hs", twelve, "hsnames", string.Concat(Enumerable.Repeat("NAME|", 12)));
		// Only the first ten of the twelve entries appear, so the last row shows the tenth score,
		// 90.
		Assert.Equal(10, Program.Texts().Count);
		Assert.Equal("10.  NAME  90", Program.Texts().Last());
	}

	[Fact]
	public void LettersAndTheCursorWrapAndTheSavedNameFillsIn () {
		Play.Open("highscores", "score", 100, "username", "HODOR");
		// S steps the first letter back from A and wraps round to Z.
		Play.Do("key S");
		Assert.Equal("Z____", Name);
		Play.Do("wait 21", "key W");
		Assert.Equal("A____", Name);
		// Moving left from the first position wraps to the fifth, and W then puts an A there.
		Play.Do("wait 21", "key A", "wait 21", "key W");
		Assert.Equal("A___A", Name);
		Play.Do("wait 21", "axis Horizontal 1");
		Assert.Equal(-1.161871f, GameObject.Find("indicator").transform.position.x, 4);
		// Y fills the entry with the stored "username", and A confirms it; with no table in prefs,
		// the saved names are just HODOR.
		Play.Do("button Y", "axis A 1");
		Assert.Equal("HODOR|", PlayerPrefs.GetString("hsnames"));
		// Confirming also starts a sound named after the entered name.
		Assert.Contains("hodor", UnityPlayer.soundsStarted);
		Play.Do("wait 21", "button A");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void TheInstructionsDemoAPowerAndReturn () {
		Play.Menu();
		Play.Do("key S", "button O", "axis Vertical 1");
		Assert.Equal("game_instructions", Application.loadedLevelName);
		Assert.Equal(0.5f, GameObject.Find("Player").transform.position.y);
		Assert.Equal(-0.01f, GameObject.Find("Up").transform.position.z);
		// Alpha1 starts the Shield demo, which replaces the "Press a button" prompt.
		Play.Do("wait 20", "key Alpha1");
		Assert.True(Play.Shows("Shield") && !Play.Shows("Press a button"));
		Assert.Equal(-0.01f, GameObject.Find("RB").transform.position.z);
		Assert.Equal("Red", GameObject.Find("Atom").tag);
		Play.Do("wait 30");
		// The demo's Atom is removed by the end of the demo.
		Assert.False(GameObject.Find("Atom"));
		Play.Do("axis B 1");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void EachPowerButtonPlaysItsDemo () {
		Play.Open("game_instructions");
		Play.Do("wait 20", "axis Trigger -1");
		Assert.True(Play.Shows("Shockwave"));
		Assert.True(GameObject.Find("PowerYellow(Clone)"));
		Play.Do("wait 30");
		Assert.False(GameObject.Find("PowerYellow(Clone)"));
		Play.Do("wait 20", "axis LB 1");
		// LB starts Slow Time, which sets timeScale to 0.3 until the effect runs out.
		Assert.Equal(0.3f, Time.timeScale);
		Assert.True(Play.Shows("Slow Time"));
		Play.Do("wait 60");
		Assert.Equal(1, Time.timeScale);
		// Starting Slow Time again and then pressing LT for Magnet must leave timeScale back at 1.
		Play.Do("wait 20", "axis LB 1", "wait 30");
		Assert.Equal(0.3f, Time.timeScale);
		Play.Do("wait 40", "axis LT 1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Shows("Magnet") && GameObject.Find("PowerBlue Instructions(Clone)"));
		Play.Do("wait 30");
		Assert.False(GameObject.Find("PowerBlue Instructions(Clone)"));
		// After the Magnet demo ends, the player's inner shell is white.
		Assert.Equal(Color.white, GameObject.Find("Player/Inner Shell").renderer.material.color);
	}

	[Fact]
	public void TheCreditsReturnWithBOrTheAButton () {
		Play.Menu();
		Play.Do("key W", "button O", "axis B 1");
		Assert.Equal("game", Application.loadedLevelName);
		Play.Do("wait 20", "key W", "button O");
		Assert.Equal("credits", Application.loadedLevelName);
		Play.Do("button A");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void TheStoreRefusesAndANewTryCanStart () {
		Play.Menu();
		Play.Do("button Y", "button O");
		Assert.Equal("purchase", Application.loadedLevelName);
		Assert.False(Play.Shows("Transaction Failed"));
		// The failure message shows only after a frame has passed, not at once.
		Play.Do("wait 1");
		Assert.True(Play.Shows("Transaction Failed"));
		// Pressing O retries, which clears the message until the store answers again.
		Play.Do("button O");
		Assert.False(Play.Shows("Transaction Failed"));
		Play.Do("wait 1");
		Assert.True(Play.Shows("Transaction Failed"));
		// A failed purchase leaves "fullgame" unset.
		Assert.Equal("", PlayerPrefs.GetString("fullgame"));
		Play.Do("button A");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void APurchaseUnlocksTheFullGameAndHoldingAPlays () {
		Play.Menu();
		Play.Do("button Y");
		// Calls the store's success callback directly, in place of a real transaction.
		Play.Get<Purchase>("Store").OuyaPurchaseOnSuccess(new OuyaSDK.Product());
		Assert.Equal("true", PlayerPrefs.GetString("fullgame"));
		Assert.True(Play.Shows("Thanks for your purchase!") && Play.Shows("Play Game"));
		Assert.False(Play.Shows("Buy the full game") || Play.Shows("levels 4 to 7"));
		// Holds A for a time, in place of a single press, to start play from the thank-you screen.
		Play.Do("axis A 1 20");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(state.Starting, Play.Get<Player>("Player").currentState);
	}

	[Fact]
	public void ACancelShowsAndTheMenuButtonReturns () {
		Play.Menu();
		Play.Do("button Y", "button O");
		Play.Get<Purchase>("Store").OuyaPurchaseOnCancel();
		Assert.True(Play.Shows("Transaction Canceled"));
		Play.Do("menu");
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void TheOptionsRingTurnsAndBReturns () {
		Play.Menu();
		Play.Do("key W", "wait 20", "key W", "key Space", "axis Vertical 1 30");
		Assert.Equal("options", Application.loadedLevelName);
		// Holding Vertical for a while turns the ring to 7.5 degrees about x.
		Assert.Equal(7.5f, GameObject.Find("Ring").transform.eulerAngles.x, 2);
		Play.Do("axis B 1");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.False(GameObject.Find("Splash"));
	}

	[Fact]
	public void VolumesComeFromThePrefsStoredPlusOne () {
		Play.Menu("music", 51, "effects", 1);
		// A stored 51 gives volume 0.5 and a stored 1 gives 0, so 1 means silence; with no stored
		// values (next case) both volumes are 1.
		Assert.Equal(new[] { 0.5f, 0 }, new[] { Sound.layer1.volume, Sound.blueAudio.volume });
		Play.Menu();
		Assert.Equal(new[] { 1f, 1 }, new[] { Sound.layer1.volume, Sound.blueAudio.volume });
	}

	[Fact]
	public void TheFpsCounterShowsTheMeanFrameRateEveryHalfSecond () {
		Play.Menu();
		GUIText fps = Play.Get<GUIText>("FPS");
		// The counter stays empty until the first sampling period is over.
		Assert.Equal("", fps.text);
		Play.Do("wait 30");
		Assert.Equal("60.00", fps.text);
		// An FPS component on an object with nothing else on it ends up disabled after one frame.
		FPS bare = new GameObject("Bare").AddComponent<FPS>();
		Play.Do("wait 1");
		Assert.False(bare.enabled);
	}

	[Fact]
	public void SceneBehavioursAnimateTurnTintAndRemove () {
		Play.Menu();
		Transform nebula = GameObject.Find("Nebula").transform;
		float turned = nebula.eulerAngles.z;
		Play.Do("wait 30");
		// The nebula turns 10 degrees over the wait.
		Assert.Equal(turned + 10, nebula.eulerAngles.z, 2);
		Vector2 offset = Play.Get<Renderer>("Level Container/Sprite").material.GetTextureOffset("_MainTex");
		// The sprite sheet has 24 frames at 10 per second, so at time 0.5 it shows frame 5 and the
		// offset is 5/24 ≈ 0.2083.
		Assert.Equal((int)(Time.time * 10) % 24 / 24f, offset.x, 4);
		// Placing a section at x = −41 gets it removed on the next frame.
		GameObject.Find("Section").transform.position = new Vector3(-41, 0, 0);
		GameObject bomb = (GameObject)Object.Instantiate(Resources.Load("Prefabs/PowerYellow"));
		Play.Do("wait 1");
		Assert.False(GameObject.Find("Section"));
		Assert.Equal(Color.yellow, bomb.renderer.material.color);
	}
}
