using UnityEngine;

[System.Serializable]
public class Yellow : MonoBehaviour {
	public GameManager g;
	// Use this for initialization
	virtual public void Start () {
		renderer.material.color = Color.yellow;
	}
}
