/*
 * Spins the object every frame about its up, right and forward axes, each speed given in degrees
 * per second and scaled by frame time.
 */
using UnityEngine;

[System.Serializable]
public class RandomRotate : MonoBehaviour
{
	public float upRotateSpeed;
	public float rightRotateSpeed;
	public float forwardRotateSpeed;
	
	public float randomness;
	public float randomMultiplier;
	public Vector3 randomRange;

	// Update is called once per frame
	virtual public void Update() {
		transform.Rotate(Vector3.up * upRotateSpeed * Time.deltaTime);
		transform.Rotate(Vector3.right * rightRotateSpeed * Time.deltaTime);
		transform.Rotate(Vector3.forward * forwardRotateSpeed * Time.deltaTime);
	}
}
