/*
 * Moves four scene objects, looked up by name in Start (which must run before either handler),
 * between two fixed local z values to show directional input. A positive dir sets the first object
 * of a pair to the lower z and the second to the higher, a negative dir does the reverse, and zero
 * puts both at the higher. Each pair has its own cooldown timer, counted down every frame in
 * Update.
 */
using System;
using UnityEngine;

[Serializable]
public class Feedback : MonoBehaviour
{
	/// <summary>
	/// Cooldown in seconds, set to 0.15 in the constructor and started after each nonzero input.
	/// </summary>
	private float delay;
	private float uptimer;
	private float sidetimer;
	private GameObject up;
	private GameObject down;
	private GameObject left;
	private GameObject right;

	public Feedback()
	{
		delay = 0.15f;
	}

	public void Start()
	{
		up = GameObject.Find("Up_Pressed");
		down = GameObject.Find("Down_Pressed");
		left = GameObject.Find("Left_Pressed");
		right = GameObject.Find("Right_Pressed");
	}

	public void Update()
	{
		uptimer -= Time.deltaTime;
		sidetimer -= Time.deltaTime;
	}

	public void HandleUpDownButtons(float dir)
	{
		// Input is acted on only once the timer is at or below zero; a zero dir resets both
		// objects without restarting the timer.
		if (!(uptimer > 0))
		{
			Vector3 upPosition = up.transform.localPosition;
			Vector3 downPosition = down.transform.localPosition;
			if (dir > 0)
			{
				upPosition.z = -0.4892973f;
				up.transform.localPosition = upPosition;
				downPosition.z = 0.3905084f;
				down.transform.localPosition = downPosition;
				uptimer = delay;
			}
			else if (dir < 0)
			{
				upPosition.z = 0.3905084f;
				up.transform.localPosition = upPosition;
				downPosition.z = -0.4892973f;
				down.transform.localPosition = downPosition;
				uptimer = delay;
			}
			else
			{
				upPosition.z = 0.3905084f;
				up.transform.localPosition = upPosition;
				downPosition.z = 0.3905084f;
				down.transform.localPosition = downPosition;
			}
		}
	}

	public void HandleLeftRightButtons(float dir)
	{
		// Same steps as the vertical pair, with a separate timer so the two pairs never block each
		// other.
		if (!(sidetimer > 0))
		{
			Vector3 leftPosition = left.transform.localPosition;
			Vector3 rightPosition = right.transform.localPosition;
			if (dir > 0)
			{
				leftPosition.z = -0.4892973f;
				left.transform.localPosition = leftPosition;
				rightPosition.z = 0.3905084f;
				right.transform.localPosition = rightPosition;
				sidetimer = delay;
			}
			else if (dir < 0)
			{
				leftPosition.z = 0.3905084f;
				left.transform.localPosition = leftPosition;
				rightPosition.z = -0.4892973f;
				right.transform.localPosition = rightPosition;
				sidetimer = delay;
			}
			else
			{
				leftPosition.z = 0.3905084f;
				left.transform.localPosition = leftPosition;
				rightPosition.z = 0.3905084f;
				right.transform.localPosition = rightPosition;
			}
		}
	}
}
