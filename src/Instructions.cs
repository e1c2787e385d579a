using UnityEngine;

[System.Serializable]
public class Instructions : MonoBehaviour {
	
	// data	
	Player player;
	
	// Use this for initialization
	public virtual void Start () {
		player = GetComponent("Player") as Player;
	}
	
	/// <summary>
	/// Each check returns early, so only the first matching input in the order top, middle, bottom
	/// is taken in a frame.
	/// </summary>
	public virtual void UpdateLoop (){
		// PILLAR TOP
		if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetAxis("RB") != 0)		
			return;		
		
		// PILLAR MIDDLE		
		if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetAxis("Trigger") < 0)		
			return;	
		
		// PILLAR BOTTOM		
		if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetAxis("Trigger") > 0)		
			return;	
	}
	
}
