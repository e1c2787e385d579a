/*
 * Shows a frame rate on the attached GUIText, averaging over each updateInterval window and then
 * resetting; without a GUIText the component disables itself.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
    public float updateInterval = 0.5f;
    private float accum;
    private int frames;
    private float timeleft;

    public virtual void Start() {
        if (!guiText) {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    public virtual void Update() {
        timeleft -= Time.deltaTime;
        // Each frame adds timeScale/deltaTime, e.g. 1/0.02 = 50, so the shown mean is scaled by
        // timeScale.
        accum += Time.timeScale / Time.deltaTime;
        frames++;
        if (!(timeleft > 0)) {
            guiText.text = (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
