/*
 * Named values for the game's screen states and its input mode.
 */
using UnityEngine;
 
[System.Serializable]
public enum state
{
	MainMenu = 0,
	Options,
	Game,
	Paused,
	Instructions,
	Highscore,
	Exit,
	Credits,
	Resume,
	GameOver,
	Starting
}

[System.Serializable]
public enum system
{
	Normal = 0,
	Touch
}
