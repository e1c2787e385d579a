/*
 * Makes one electron. Awake finds the halo and four trail renderers and picks a starting colour.
 * UpdateMe then eases pos toward desiredpos, which the owning atom writes every frame. The colour
 * type is chosen at random by level or set by name. Only the matching trail is switched on, and
 * the tag and type mirror that colour. SelfDestruct detaches the electron and moves it out to x =
 * -100; it does not destroy it.
 */
using UnityEngine;

[System.Serializable]
public class Electron : MonoBehaviour {
	//current position
	public Vector3 		pos = Vector3.zero;
	public Vector3      desiredpos = Vector3.zero;
	
	public float 		angle;
	/// <summary>
	/// A blend weight from 0 to 1. At 1, UpdateMe puts pos exactly on desiredpos.
	/// </summary>
	public float 		stickyness;

	public string 		type;
	
	Light halo;
	
	TrailRenderer Red;
	public TrailRenderer Blue;
	TrailRenderer Green;
	TrailRenderer Yellow;

	TrailRenderer current;

	public virtual void Awake () {
		halo = transform.Find("Halo").GetComponent("Light") as Light;
		
		Red = transform.Find("Trail Red").GetComponent("TrailRenderer") as TrailRenderer;
		Blue = transform.Find("Trail Blue").GetComponent("TrailRenderer") as TrailRenderer;
		Yellow = transform.Find("Trail Yellow").GetComponent("TrailRenderer") as TrailRenderer;
		Green = transform.Find("Trail Green").GetComponent("TrailRenderer") as TrailRenderer;
		
		SetRandomType(1);

		pos = Vector3.zero;
		stickyness = 1;
		desiredpos = Vector3.zero;
	}
	

	public virtual void UpdateMe (float dt) {
		//updating old position
		Vector3 deltapos = desiredpos - pos;
		
		//Lerping? lol
		pos = (pos + deltapos*dt*10)*(1-stickyness) + desiredpos*stickyness;
		
		transform.position = pos;
		stickyness += dt;
		
		stickyness = Mathf.Min(1, stickyness);
	}


	/// <summary>
	/// Moves the electron under p and registers it with the player's list.
	/// </summary>
	public virtual void SetParent (GameObject p, Player s) {
		transform.parent = p.transform;
		s.AddElectron(this);
	}
	
	public virtual void SelfDestruct () {
		// Switching off the current trail before the jump keeps a streak from being drawn to x =
		// -100.
		current.enabled = false;
		transform.parent = null;
		transform.position = new Vector3(-100,transform.position.y,transform.position.z);
	}

	public virtual void SetRandomType (int level) {
		//0 blue green red yellow
		int num = 4;
		// Random.Range excludes its upper bound. Level 1 picks only blue or green, level 2 adds
		// red, and any other level adds yellow as well.
		if(level == 1) num = 2;
		else if(level == 2) num = 3;
		// Switching off the old trail first leaves exactly one trail showing.
		if(current != null) current.enabled = false;
		int r = Random.Range(0,num);
		switch(r){
			case 0:
				renderer.material.color = Color.blue;
				tag = "Blue";
				current = Blue;
				break;
			
			case 1:
				renderer.material.color = Color.green;
				tag = "Green";
				current = Green;
				break;

			case 2:
				renderer.material.color = Color.red;
				tag = "Red";
				current = Red;
				break;
			
			case 3:
				renderer.material.color = Color.yellow;
				tag = "Yellow";
				current = Yellow;
				break;
		}
		current.enabled = true;
		type = tag;
		SetHalo(type);
	}
	
	public virtual void SetType (string t) {
		if(current != null) current.enabled = false;
		// An unrecognised name keeps the old colour and tag, and re-enables the old trail.
		switch(t){
			case "Blue":
				renderer.material.color = Color.blue;
				tag = "Blue";
				current = Blue;
				break;

			case "Green":
				renderer.material.color = Color.green;
				tag = "Green";
				current = Green;
				break;
			
			case "Red":
				renderer.material.color = Color.red;
				tag = "Red";
				current = Red;
				break;

			case "Yellow":
				renderer.material.color = Color.yellow;
				tag = "Yellow";
				current = Yellow;
				break;
		}
		current.enabled = true;
		type = tag;
		SetHalo(t);
	}
	
	/// <summary>
	/// Any other string leaves the halo colour unchanged.
	/// </summary>
	public virtual void SetHalo (string c) {
		switch(c){
			case "Blue":
				halo.color = Color.blue;
				break;
				
			case "Yellow":
				halo.color = Color.yellow;
				break;
				
			case "Red":
				halo.color = Color.red;
				break;
				
			case "Green":
				halo.color = Color.green;
				break;
		}
	}
}
