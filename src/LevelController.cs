using UnityEngine;

// The level's backdrop: its texture and its particles follow the game's speed.
public class LevelController : MonoBehaviour {

	public virtual void SetUV (float f) {
		renderer.material.SetTextureOffset("_MainTex", new Vector2(f, 0));
	}

	public virtual void SetParticleSpeed (float s) {
		foreach (Transform child in transform) {
			ParticleSystem particles = child.GetComponent("ParticleSystem") as ParticleSystem;
			if (particles != null)
				particles.playbackSpeed = s;
		}
	}
}
