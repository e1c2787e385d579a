/*
 * Gives an atom its electron ring and its colour. Init finds the shell children, the halo light
 * and the trail particle system, and loads four particle materials. AddElectron takes electrons
 * from the GameManager's fixed pool in turn and adds them to this atom's list. UpdateElectrons
 * spins the list in an evenly spaced ring around the atom each frame. Init must run before
 * SetColor, because it fills the fields SetColor uses. SetColorSpecial calls Init itself, so it
 * works on an atom that was just instantiated.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Atom : MonoBehaviour {
	
	GameManager game;
	
	//initializations
	public int electronchance = 10;
	
	//storing electrons in a list
	public List<Electron> electrons = new List<Electron>();
	
	/// <summary>
	/// Shared ring rotation in radians. Every electron in the list is offset by this same value.
	/// </summary>
	public float electronAngle;
	
	public bool isActive = false;
	
	GameObject inner;
	GameObject outer;
	Light halo;
	
	public Material matPSblue;
	public Material matPSgreen;
	public Material matPSyellow;
	public Material matPSred;
	
	ParticleSystem trail;
	
	public virtual void Start () {
		Init();
	
	}
	
	
	public virtual void Init () {
		// AddElectron depends on this GameManager, which is taken from the object named "Main
		// Camera".
		game = GameObject.Find("Main Camera").GetComponent("GameManager") as GameManager;
		name = "Atom";
		// Shells are matched by child name. If a name is missing, that field stays null for
		// SetColor.
		foreach(Transform child in transform){
			if(child.gameObject.name == "Outer Shell") outer = child.gameObject;
			else if(child.gameObject.name == "Inner Shell") inner = child.gameObject;
		}
		
		halo = transform.Find("Halo Light").GetComponent("Light") as Light;
		// Loading from Resources here replaces any materials assigned in the inspector.
		matPSblue = Resources.Load("Meshes/Materials/ParticleSquareBlue") as Material;
		matPSgreen = Resources.Load("Meshes/Materials/ParticleAccelerateGreen") as Material;
		matPSyellow = Resources.Load("Meshes/Materials/ParticleLineYellow") as Material;
		matPSred = Resources.Load("Meshes/Materials/ParticleCrossRed") as Material;
		trail = transform.Find("Trail").GetComponent("ParticleSystem") as ParticleSystem;
	}
	
	//adding new electrons around the current atom
	public virtual void AddElectron () {
		if(Random.Range(0,100) < electronchance){
			// game.electronamount works as a cursor into the fixed pool. The electron at the
			// cursor is moved under this atom, given a type for the current level and added to the
			// list.
			game.electronlist[game.electronamount].gameObject.transform.parent = transform;
			game.electronlist[game.electronamount].SetRandomType(game.level);
			electrons.Add(game.electronlist[game.electronamount]);
			game.electronamount = (game.electronamount + 1);
			// Wrapping to 0 after the last slot makes the pool reuse its electrons in a ring.
			if(game.electronamount == game.electronlist.Length) game.electronamount = 0;
		}
		// An independent 5-in-100 roll to recurse, so one call can add several electrons. Two
		// extra rolls in a row happen 1 time in 400.
		if(Random.Range(0,100) < 5) AddElectron();
	}
	
	
	//usually animating them to move around at a fixed distance away from an atom
	public virtual void UpdateElectrons () {
		//positioning electrons around the atom
		int currElec = electrons.Count;
		float electronOrbitalSize = 2f;
		// Advances the ring by 2.5 radians per second of scaled time. The loop below then brings
		// the angle back to 2π or less.
		electronAngle += Time.deltaTime * 2.5f;
		while(electronAngle > Mathf.PI*2.0f) electronAngle -= Mathf.PI*2.0f;
		// The guard means an empty list never reaches the division below.
		if(currElec > 0){
			// Even spacing: with 4 electrons, whichangle is π/2, so they sit 90° apart.
			float whichangle = (Mathf.PI*2.0f)/((float)currElec);
			for(int i = 0; i < currElec; i++){
				//ring
				electrons[i].desiredpos = this.transform.position + new Vector3(Mathf.Cos( ((float)i)*whichangle + electronAngle), Mathf.Sin( ((float)i)*whichangle + electronAngle), 0);
				electrons[i].UpdateMe(Time.deltaTime);
			}
		}
	}
	
	//for releasing the electrons around the current atom
	public virtual void RemoveElectrons () {
		//destroy electrons on destruction
		foreach(Transform child in transform){
			Object.Destroy(child);
		}
		electrons = new List<Electron>();
		
	}
	
	/// <summary>
	/// Puts one material on both shells and sets the GameObject tag to col. Only the four colour
	/// names change the trail; any other string leaves the trail colour as it was.
	/// </summary>
	public virtual void SetColor (Material m, string col) {
		inner.renderer.material = m;
		outer.renderer.material = m;
		tag = col;
		switch(col){
			case "Red":
				trail.startColor = Color.red;
				break;
				
			case "Blue":
				trail.startColor = Color.blue;
				break;
				
			case "Green":
				trail.startColor = Color.green;
				break;
				
			case "Yellow":
				trail.startColor = Color.yellow;
				break;
		
		}
	}
	
	public virtual void SetColorSpecial (Material m, string col) {
		// Init runs first so that inner, outer and trail are already found when this is called
		// straight after Instantiate, before Start.
		Init();
		inner.renderer.material = m;
		outer.renderer.material = m;
		tag = col;
		switch(col){
			case "Red":
				trail.startColor = Color.red;
				break;
				
			case "Blue":
				trail.startColor = Color.blue;
				break;
				
			case "Green":
				trail.startColor = Color.green;
				break;
				
			case "Yellow":
				trail.startColor = Color.yellow;
				break;
		
		}
	}
	
	
}
