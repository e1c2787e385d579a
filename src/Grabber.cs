/*
 * Keeps a trigger volume centred on the player and scaled in fixed proportion to it, and moves the
 * electrons of any entering object named Atom over to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grabber : MonoBehaviour {
    private GameObject player;
    private Player pScript;
    private float ratio;

    public virtual void Start() {
        player = GameObject.Find("Player");
        pScript = player.GetComponent("Player") as Player;
        // Ratio fixed at Start: scale 3 over player 1.45 gives about 2.07, so a player at 5 makes
        // it about 10.3.
        ratio = this.transform.localScale.x / player.transform.localScale.x;
    }

    public virtual void OnTriggerEnter(Collider c) {
        if (c.gameObject.name == "Atom") {
            Atom atomScript = c.gameObject.GetComponent("Atom") as Atom;
            if (atomScript.electrons.Count > 0) {
                for (int j = 0; j < atomScript.electrons.Count; j++) atomScript.electrons[j].SetParent(player, pScript);
                atomScript.electrons = new List<Electron>();
            }
        }
    }

    public virtual void Update() {
        this.transform.position = player.transform.position;
        float scaleFactor = ratio * player.transform.localScale.x;
        this.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }
}
