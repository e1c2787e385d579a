/*
 * Keeps this object on the player each frame and pulls any Blue-tagged collider lingering in its
 * trigger toward the player, at the game manager's speed.
 */
using UnityEngine;

[System.Serializable]
public class Blue : MonoBehaviour {
	GameObject player;
	GameManager game;
	// Use this for initialization
	virtual public void Start () {
		player = GameObject.Find("Player");
		game = GameObject.Find("Main Camera").GetComponent("GameManager") as GameManager;
	}
	
	// Update is called once per frame
	virtual public void Update () {
		transform.position = player.transform.position;
	}
	
	virtual public void OnTriggerStay (Collider c) {
		if(c.gameObject.tag=="Blue")
		{
			// Only colliders ahead of the player on x are pulled; those already behind are left
			// where they are.
			if(c.transform.position.x > player.transform.position.x)
			{
				c.transform.position = Vector3.MoveTowards(c.transform.position, player.transform.position, Time.deltaTime*(game.speed));
			}
		}
	}
}
