/*
 * Tilts this object about its own right axis by 0.25 times the vertical axis each frame, and loads
 * the "game" scene on the B axis.
 */
using UnityEngine;

public class BasicMovementRing : MonoBehaviour {

	public float temp = 3 * 9;
	public Quaternion rotation = Quaternion.identity;

	public virtual void Start () {
		PlayerPrefs.SetString("showSplash", "false");
	}
	
	public virtual void Update () {

		transform.RotateAround (transform.position, transform.right, Input.GetAxis("Vertical") * 0.25f);


		if(Input.GetAxis("B") != 0) Application.LoadLevel("game");

	}
}
