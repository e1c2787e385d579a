/*
 * Destroys its own GameObject once it has moved left of x = -40.
 */
using UnityEngine;

[System.Serializable]
public class DestroySection : MonoBehaviour {

	public DestroySection() {}

	public virtual void Update () {
		if(transform.position.x < -40) Destroy(gameObject);
	}
}
