// Stand-in for UnityEngine's components. Nothing is drawn or heard: a renderer, material, light,
// particle system, audio source, text, camera or animation only keeps its state.
using System.Collections.Generic;

namespace UnityEngine {
	// A blank placeholder for missing art.
	public class Material : Object {
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Color color = Color.white;

		public Material (string name) { this.name = name; }

		public Material (Material source) : this(source.name) {
			color = source.color;
			foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
			foreach (var pair in source.scales) scales[pair.Key] = pair.Value;
		}

		public void SetTextureOffset (string property, Vector2 offset) { offsets[property] = offset; }
		public void SetTextureScale (string property, Vector2 scale) { scales[property] = scale; }

		public Vector2 GetTextureOffset (string property) {
			Vector2 offset;
			return offsets.TryGetValue(property, out offset) ? offset : new Vector2(0, 0);
		}
	}

	// A blank placeholder for a missing sound.
	public class AudioClip : Object {
		public AudioClip (string name) { this.name = name; }
	}

	public class Renderer : Component {
		Material current;
		bool own;

		public bool enabled = true;

		// Reading the material gives this renderer its own copy first, as in Unity.
		public Material material {
			get {
				if (!own) {
					current = current == null ? new Material(name) : new Material(current);
					own = true;
				}
				return current;
			}
			set { current = value; own = false; }
		}
	}

	public class MeshRenderer : Renderer {}

	public class TrailRenderer : Renderer {}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float playbackSpeed = 1;
		public bool isPlaying;
		public int particleCount;

		public void Play () { isPlaying = true; }
		public void Emit (int count) { particleCount += count; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			UnityPlayer.soundsStarted.Add(clip ? clip.name : name);
		}

		public void Stop () { isPlaying = false; }
		public void Pause () { isPlaying = false; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component {
		public string text = "";
		public TextAnchor anchor;
	}

	public class GUIText : Behaviour {
		public string text = "";
	}

	public class Animation : Behaviour {
		public bool isPlaying;

		public void Play () { isPlaying = true; }
	}

	// An orthographic camera on a screen of Screen.width x Screen.height pixels.
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = (Camera)go.GetComponent(typeof(Camera));
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 d = p - transform.position;
			float pixels = Screen.height / (2 * orthographicSize);
			return new Vector3(Screen.width / 2f + d.x * pixels, Screen.height / 2f + d.y * pixels, d.z);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	// Its world radius is radius times the largest axis of the object's world scale.
	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	public static class Physics {
		public static void IgnoreCollision (Collider a, Collider b) {
			UnityPlayer.ignoredPairs.Add(new KeyValuePair<Collider, Collider>(a, b));
			UnityPlayer.ignoredPairs.Add(new KeyValuePair<Collider, Collider>(b, a));
		}
	}
}
