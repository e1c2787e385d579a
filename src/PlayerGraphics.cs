/*
 * Tints the player's orb to a numbered colour or to the colour of the first active power-up, and
 * can hide the orb meshes. Start must run first, since it finds by path the five child objects
 * that every other method writes to. Each colour puts one tint on both shells and the core and on
 * the halo, and a paler version of it on the player light.
 */
using UnityEngine;

[System.Serializable]
public class PlayerGraphics : MonoBehaviour {
	private GameObject innerShell,outerShell,small,halo,playerLight;

	// Use this for initialization
	virtual public void Start () {
		innerShell = GameObject.Find("Player/Inner Shell");
		outerShell = GameObject.Find("Player/Outer Shell");
		halo = GameObject.Find("Player/Halo");
		playerLight = GameObject.Find("Player/Player Light");
		small = GameObject.Find("Player/Core");
	}

	/// <summary>
	/// Values other than 1 to 4 match no branch and leave every colour unchanged.
	/// </summary>
	virtual public void ChangeOrbColour(int orbColourInt) {
		if(orbColourInt == 1) //blue
		{
			innerShell.renderer.material.color = new Color(0,134/255f,255/255f,1);
			outerShell.renderer.material.color = new Color(0,134/255f,255/255f,1);
			small.renderer.material.color = new Color(0,134/255f,255/255f,1);
			
			halo.light.color = new Color(0,134/255f,255/255f,1);
			playerLight.light.color = new Color(154/255f,208/255f,255/255f,1);
		}
		else if(orbColourInt == 2) //green
		{
			innerShell.renderer.material.color = new Color(35/255f,212/255f,41/255f,1);
			outerShell.renderer.material.color = new Color(35/255f,212/255f,41/255f,1);
			small.renderer.material.color = new Color(35/255f,212/255f,41/255f,1);
			
			halo.light.color = new Color(35/255f,212/255f,41/255f,1);
			playerLight.light.color = new Color(154/255f,1,158/255f,1);
		}
		else if(orbColourInt == 3) //yellow
		{
			innerShell.renderer.material.color = new Color(245/255f,237/255f,7/255f,1);
			outerShell.renderer.material.color = new Color(245/255f,237/255f,7/255f,1);
			small.renderer.material.color = new Color(245/255f,237/255f,7/255f,1);
			
			halo.light.color = new Color(245/255f,237/255f,7/255f,1);
			playerLight.light.color = new Color(250/255f,1,88/255f,1);
		}
		else if(orbColourInt == 4) //red
		{
			innerShell.renderer.material.color = new Color(255/255f,0,0,1);
			outerShell.renderer.material.color = new Color(255/255f,0,0,1);
			small.renderer.material.color = new Color(255/255f,0,0,1);
			
			halo.light.color = new Color(255/255f,0,0,1);
			playerLight.light.color = new Color(255/255f,120/255f,120/255f,1);
		}
	}

	virtual public void ChangeOrbColour(bool[] powerups) {
		foreach(bool a in powerups)
		{
			if(a == true)
			{
				// IndexOf finds the first true element, which is the one being visited because the
				// loop returns on it, so slot 0 maps to colour 1; e.g. {false,true,false,false}
				// gives 2, green.
				ChangeOrbColour((System.Array.IndexOf(powerups, a)+1));
				return;
			}
		}
		
		// With no true entry, or an empty array, the orb falls back to white.
		innerShell.renderer.material.color = Color.white;
		outerShell.renderer.material.color = Color.white;
		small.renderer.material.color = Color.white;
		
		halo.light.color = Color.white;
		playerLight.light.color = Color.white;
	}

	/// <summary>
	/// Only the three meshes are turned off; the halo and the player light stay lit.
	/// </summary>
	virtual public void Hide() {
	innerShell.renderer.enabled = false;
	outerShell.renderer.enabled = false;
	small.renderer.enabled = false;
	}
}
