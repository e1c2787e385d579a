/*
 * Credits screen: it stores "false" for showSplash and returns to the "game" scene on the B axis
 * or the handler's A press.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	private InputHandlerPattern input;

	public virtual void Start () {
		input = GetComponent("InputHandlerPattern") as InputHandlerPattern;
		PlayerPrefs.SetString("showSplash", "false");
	}

	public virtual void Update () {
		if(Input.GetAxis("B") != 0 || input.pressed_A) Application.LoadLevel("game");
	}
}
