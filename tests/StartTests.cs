/*
 * Checks the boot scene and the high-score ranking rule. The tests cover seeding the default
 * three-entry table, unlocking the full game from a store receipt, leading from the menu to the
 * table, and judging whether a score ranks against ten stored entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void BootSeedsTheTableAsksTheStoreAndOpensTheMenu () {
		Play.Open("init");
		// After booting, the scene moves on to the game menu with the default table seeded and
		// "fullgame" still unset.
		Play.Do("wait 2");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(state.MainMenu, Play.Get<Player>("Player").currentState);
		Assert.Equal("7463|4837|4713|", PlayerPrefs.GetString("hs"));
		Assert.Equal("PRGMR|ARTST|DSGNR|", PlayerPrefs.GetString("hsnames"));
		Assert.Equal("", PlayerPrefs.GetString("fullgame"));
	}

	[Fact]
	public void AReceiptForTheFullGameUnlocksIt () {
		Play.Open("init");
		// Passes the receipts callback a receipt carrying the "sbt_buy" identifier, which should
		// unlock the full game.
		Play.Get<init>("Init").OuyaGetReceiptsOnSuccess(new List<OuyaSDK.Receipt> { new OuyaSDK.Receipt("sbt_buy") });
		Assert.Equal("true", PlayerPrefs.GetString("fullgame"));
	}

	[Fact]
	public void TheMenuLeadsToTheHighScoreTable () {
		Play.Open("init");
		Play.Do("wait 300", "key S", "wait 30", "key S", "key Space", "wait 5");
		Assert.Equal(new[] { "1.  PRGMR  7463", "2.  ARTST  4837", "3.  DSGNR  4713" }, Program.Texts());
	}

	[Fact]
	public void AScoreRanksAgainstTheTableFromThePrefs () {
		Play.Open("highscores", "hs", "100|90|80|70|60|50|40|30|20|10|", "hsnames", "A|B|C|D|E|F|G|H|I|J|");
		HighScores table = Play.Get<HighScores>("Highscores");
		// The lowest of the ten stored scores is 10, so 11 ranks, while 10 only ties it and does
		// not rank, which matches a tie being placed below the existing entry.
		Assert.True(table.isHighscore(11));
		Assert.False(table.isHighscore(10));
		Assert.False(table.isHighscore(0));
	}
}
