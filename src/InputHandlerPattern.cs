using UnityEngine;

// Reads the OUYA controller through Unity's Input each frame. The pressed_ flags are true on the
// frame a button goes down; the stick's y is negative upward, as the raw stick reports it.
public class InputHandlerPattern : MonoBehaviour {
	public bool pressed_O;
	public bool pressed_A;
	public bool pressed_Y;
	public bool down_System;
	public Vector2 leftStickInput;
	public Vector2 dPadInput;
	public float leftTrigger;
	public float rightTrigger;
	public float axis_RightTrigger;

	public virtual void Update () {
		pressed_O = Input.GetButtonDown("O");
		pressed_A = Input.GetButtonDown("A");
		pressed_Y = Input.GetButtonDown("Y");
		down_System = Input.GetButton("System");
		leftStickInput = new Vector2(Input.GetAxis("LeftX"), Input.GetAxis("LeftY"));
		dPadInput = new Vector2(Input.GetAxis("DPadX"), Input.GetAxis("DPadY"));
		leftTrigger = Input.GetAxis("LT");
		rightTrigger = Input.GetAxis("RT");
		// The shared trigger axis gives the right trigger below zero.
		axis_RightTrigger = Mathf.Max(0, -Input.GetAxis("Trigger"));
	}
}
