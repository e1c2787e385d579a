/*
 * Shows floating score popups and adds them to an on-screen total. ShowPoints spawns a Points
 * popup from the ScoreMesh prefab, and Update steps every popup until one reaches state 3. That
 * popup's amount is then added to the total, which is enlarged and flashed red for a loss, and the
 * popup is destroyed. Start must run before ShowPoints, since it loads the prefab and the target
 * position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Score : MonoBehaviour {

	public List<Points> scorelist = new List<Points>();
	GameObject scoreMesh;
	Vector3 target;
	public TextMesh totalScore;
	float defaultScale = 0.227f;


	// Use this for initialization
	virtual public void Start () {
		scoreMesh = Resources.Load("Prefabs/ScoreMesh") as GameObject;
		totalScore = GameObject.Find("TotalScore").GetComponent("TextMesh") as TextMesh;
		target = totalScore.gameObject.transform.position;
	}
	
	private bool isred = false;
	private float redtimer = 0;
	// Update is called once per frame
	virtual public void Update () {
		if(isred)
		{
			totalScore.renderer.material.color = Color.Lerp(Color.red, Color.white, redtimer);
			// The red fades to white over about one second, as redtimer rises by deltaTime.
			if(redtimer < 1)
			{
				redtimer += Time.deltaTime / 1f;
			}
			else
			{
				totalScore.renderer.material.color = Color.white;
				isred = false;
				redtimer = 0;
			}
		}

		for(int i = 0; i < scorelist.Count; i++)
		{
			if(scorelist[i].Animate() == 3)
			{
				if(scorelist[i].amount < 0)
				{
					isred = true;
					totalScore.renderer.material.color = Color.red;
				}
				// The displayed text is itself the running sum, so it must always parse as an
				// integer.
				totalScore.text = ((int.Parse(totalScore.text) + scorelist[i].amount).ToString());
				totalScore.gameObject.transform.localScale = new Vector3(0.35f,0.35f,0.35f);
				scorelist[i].SelfDestruct();
				// Stepping i back after removal stops the popup that shifted into slot i from
				// being skipped.
				scorelist.RemoveAt(i--);
			}
		}
		
		// Only x and y shrink, at one unit per second, until x is no longer above 0.227; from 0.35
		// that takes about 0.12 s.
		if(totalScore.gameObject.transform.localScale.x > defaultScale)
			totalScore.gameObject.transform.localScale = new Vector3(totalScore.gameObject.transform.localScale.x - Time.deltaTime, totalScore.gameObject.transform.localScale.y - Time.deltaTime, totalScore.gameObject.transform.localScale.z);
	}
	
	virtual public void ShowPoints(Vector3 pos, int amount)
	{
		scorelist.Add(new Points(scoreMesh, pos, amount, target));
	}
	
	virtual public void ShowScore () {
		totalScore.gameObject.renderer.enabled = true;
	}
}
[System.Serializable]
public class Points {
	public int amount;
	public int animationstate;
	public Vector3 startingpoint;
	public Vector3 direction;
	public TextMesh tm;
	public Vector3 target;
	
	public Points(GameObject obj, Vector3 start, int a, Vector3 tar)
	{
		animationstate = 1;
		startingpoint = start;
		amount = a;
		target = tar;
		GameObject mesh = UnityEngine.Object.Instantiate(obj, new Vector3(start.x, start.y+1, start.z), Quaternion.identity) as GameObject;
		tm = mesh.GetComponent("TextMesh") as TextMesh;
		// Negative amounts already carry a minus sign and zero prints as 0, so only positive
		// amounts get a plus.
		tm.text = (amount <= 0 ? "" : "+")+amount.ToString();
		if(amount < 0)
			tm.renderer.material.color = Color.red;
	}
	
	virtual public int Animate()
	{
		if(animationstate == 1)
		{
			// State 1 eases toward a point up and left of the start, re-rolled every frame, until
			// the popup is 2.5 above its start; state 2 then moves it toward the target along a
			// fixed line until y reaches 7.5.
			tm.gameObject.transform.position = Vector3.Lerp(tm.gameObject.transform.position,new Vector3(startingpoint.x -UnityEngine.Random.Range(2,20),startingpoint.y +UnityEngine.Random.Range(4,7), startingpoint.z), Time.deltaTime);
			if(tm.gameObject.transform.position.y >= startingpoint.y+2.5f)
			{
				direction = tm.gameObject.transform.position-target;
				animationstate = 2;
			}
		}else if(animationstate == 2)
		{
			tm.gameObject.transform.position = tm.gameObject.transform.position - direction * Time.deltaTime * 5;
			if(tm.gameObject.transform.position.y >= 7.5f)
				animationstate = 3;
		}
		
		return animationstate;
	}
	
	virtual public void SelfDestruct()
	{
		UnityEngine.Object.Destroy(tm.gameObject);
	}
}
