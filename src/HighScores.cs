/*
 * Runs the name-entry and high-score table screen. Start reads the last score and the saved
 * "|"-separated score and name lists from PlayerPrefs, then uses isHighscore to choose between two
 * modes. In entry mode, Update drives TextInput and TextBlinking until a confirm press makes
 * AddScore insert and save the entry, and PrintHighscores then draws the table. In the normal mode
 * it only shows the table and cycles the touch-button textures. In both modes it ends in the
 * isdone state, where button presses reload the "game" level.
 */
using UnityEngine;

[System.Serializable]
public class HighScores : MonoBehaviour
{
    Audio aud;
	/// <summary>
	/// Scores kept highest first; hsnames holds the name for the same index, so both lists must
	/// always be inserted into and saved together.
	/// </summary>
	public System.Collections.Generic.List<int> hs = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<string> hsnames = new System.Collections.Generic.List<string>();
	bool isNewHighscore;
	int score;
	bool hadscore;
	/// <summary>
	/// Lowercase alphabet; index points into it, and TextInput wraps it between 0 and 25.
	/// </summary>
	string[] letter = new string[] {"a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};
	public int index;	
	/// <summary>
	/// Five name slots. "_" marks an unset slot and "-" is the blink placeholder written by
	/// TextBlinking, and AddScore replaces both before saving.
	/// </summary>
	public string[] currentname = new string[] {"_","_","_","_","_"};
	string username;
	bool canpressquick = true;
	int nameindex;
	float blinktimer;
	bool blinkdirection;
	float hortimer = 0.5f;
	float vertimer = 0.5f;
	public string currentletter;
	private string displaystring;	
	private TextMesh tm;
	bool isdone;
	bool isnormal;
	float noisetimer;
	float wait;
	private InputHandlerPattern input;
	GameObject indicator;
	GameObject hsgraphic;
	/// <summary>
	/// Reused for two things: the rank slot found by isHighscore, which picks the atlas cell in
	/// Start, and the animation frame counter in Update's normal mode.
	/// </summary>
	int hsindex;
	Feedback fb;
	bool isfirst;
	GameObject restart;
	GameObject confirm;
		
	// Use this for initialization
	public virtual void Start (){		

		// Timers in Update add Time.deltaTime, which stays zero if the previous scene left time
		// paused.
		Time.timeScale = 1;
		fb = GetComponent("Feedback") as Feedback;
		aud = GetComponent("Audio") as Audio;
		
		indicator = GameObject.Find("indicator");
		hsgraphic = GameObject.Find("New Highscore Container");
		restart = GameObject.Find("Restart");
		confirm = GameObject.Find("Confirm");
				
		input = GetComponent("InputHandlerPattern") as InputHandlerPattern;			
		tm = GameObject.Find("ScoreMesh").GetComponent("TextMesh") as TextMesh;
		username = PlayerPrefs.GetString("username");
		
		// "_____" is what AddScore stores when every slot was left unset, so it counts as having
		// no name, and the quick-fill with Y is disabled.
		if (username == string.Empty || username == "_____"){
			SetInterface("nousername");
			canpressquick = false;			
		}
				
		currentletter = currentname[0];
		score = PlayerPrefs.GetInt("score");
		if (score > 0)
			hadscore = true;				
		
		ReadScores();	

		if (hs.Count == 0)
			isfirst = true;				

		if (isHighscore(score))
		{				
			indicator.renderer.enabled = true;
			hsgraphic.SetActiveRecursively(true);
			
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("TouchButtons")){	
				// Picks one cell of a 4x4 texture atlas from the rank; for example hsindex 5 gives
				// column 1 and row 1, so the offset is (0.25, 0.5) with a quarter-size scale.
				g.renderer.material.SetTextureOffset ("_MainTex", new Vector2((hsindex % 4) * 0.25F, 0.75F - ((hsindex / 4) * 0.25F)));
    			g.renderer.material.SetTextureScale ("_MainTex", new Vector2(0.25F, 0.25F));
			}			
						
			DisplayName();
			isNewHighscore = true;								
		}
		else
		{
			if (hs.Count == 0)
				print ("no highscores recorded yet");
			else
				print ("normal visit");
				
		
			SetInterface("normal");			
			hsgraphic.SetActiveRecursively(false);
			tm.gameObject.renderer.enabled = false;			
			PrintHighscores();
			isdone = true;
			isnormal = true;
		}
		
		// Clears the restart flag so that only the O press in the isdone state sets it for the
		// next load of the game level.
		PlayerPrefs.SetString("showSplash","false");
		PlayerPrefs.SetString("restart", string.Empty);
	}
	
	/// <summary>
	/// Uppercases n and copies one character per slot, so n may have at most five characters; then
	/// it re-syncs the letter index for the selected slot and restarts the blink cycle.
	/// </summary>
	public virtual void SetCurrentname (string n){
		string na = n.ToUpper();		
		
		for(int i=0; i<na.Length; i++)
			currentname[i] = na[i].ToString();
		
		currentletter = currentname[nameindex];
		FindCurrentIndex();
		blinktimer = 0;
	}
	
	// Update is called once per frame
	public virtual void Update () {			
		if (isnormal){
			float x = 0.25F;
			
			noisetimer += Time.deltaTime;
			
			// Every 0.25 seconds it steps hsindex through 0, 1, 2 and shifts all touch buttons to
			// atlas column x of 0.25, 0.5 or 0.75 on the bottom row.
			if (noisetimer >= 0.25F){
				hsindex++;
				
				if (hsindex >= 3)
					hsindex = 0;
				switch(hsindex){
					case 0:
						x = 0.25F;
						break;
					case 1:
						x = 0.5F;
						break;
					case 2:
						x = 0.75F;
						break;
				}
				
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("TouchButtons")){				
					g.renderer.material.SetTextureOffset ("_MainTex", new Vector2(x, 0F));
	    			g.renderer.material.SetTextureScale ("_MainTex", new Vector2(0.25F, 0.25F));		    		
				}
				noisetimer = 0;		
			}		    					
		}
		
		if (isNewHighscore)
		{		
			blinktimer += Time.deltaTime;
			vertimer += Time.deltaTime;
			hortimer += Time.deltaTime;
			
			if (!isdone){
				if (Input.GetAxis("A") != 0 || input.pressed_O)				
				{				
					// blinktimer is set past the 0.75 threshold and blinkdirection to false, which
					// makes the next TextBlinking call write the real letter back into the slot.
					blinktimer = 2.0F;
					blinkdirection = false;				
					isNewHighscore = false;
					// isNewHighscore is cleared first, so inside AddScore the flag only becomes
					// true again if the score was inserted ahead of an existing entry.
					AddScore(score);
					PrintHighscores();
					tm.gameObject.renderer.enabled = false;
					indicator.renderer.enabled = false;
					hsgraphic.SetActiveRecursively(false);
					isdone = true;		
					wait = 0;
					restart.renderer.enabled = true;
					confirm.renderer.enabled = false;		
				
					if (isfirst) 
						SetInterface("first");
					else
						SetInterface("replay");
	
				}
				
				// The controller Y axis always fills in the saved name; the touch Y press does
				// this only when a saved name exists (canpressquick).
				if (Input.GetAxis("Y") != 0 || (input.pressed_Y && canpressquick))
					SetCurrentname (username);
								
			}			
			
			TextInput();
			TextBlinking();
		}

		if (isdone)		{		
			wait += Time.deltaTime;
			if (Input.GetAxis("B") != 0 || input.pressed_A)									
				Application.LoadLevel("game");						
							
			// wait restarts at 0 on confirm, so the O press that confirmed the name cannot also
			// trigger a restart in the same moment; hadscore requires that a nonzero score was
			// loaded in Start.
			if (wait >= 0.35F && input.pressed_O && hadscore){
				PlayerPrefs.SetString("restart", "true");
				Application.LoadLevel("game");	
			}								
		}		
	}

	public virtual void TextInput(){
		float yDir = 0;
		float xDir = 0;
				
		// get vertical input.
		if (Input.GetKeyDown(KeyCode.W) || input.leftStickInput.y < 0 || Input.GetAxis("Vertical") > 0 || input.dPadInput.y > 0)
			yDir = 1;
		else if (Input.GetKeyDown(KeyCode.S) || input.leftStickInput.y > 0 || Input.GetAxis("Vertical") < 0 || input.dPadInput.y < 0)
			yDir = -1;
			
		// vertimer gives a 0.35 second repeat delay while a stick or axis is held; from an unset
		// "_" slot, up starts at A and down starts at Z.
		if (yDir != 0){
			if (vertimer >= 0.35F){		
				if (yDir > 0){ // letter up.			
					 
					if (currentletter == "_")
						index = 0;
					else
						index++;		
					
					if (index > 25)
						index = 0;
				}
				else{ // letter down.
					
					if (currentletter == "_") 
						index = 25;
					else
						index--;		
					
					if (index < 0) 
						index = 25;
				}
				// The letter is written to both currentletter and the slot so that TextBlinking
				// and AddScore see the same value.
				currentletter = letter[index].ToUpper();				
				currentname[nameindex] = letter[index].ToUpper();
				vertimer = 0;
					
				blinktimer = 0;	
				DisplayName();				
			} 
		}		
		fb.HandleUpDownButtons(yDir);

		// get horizontal input.
		if(Input.GetKeyDown(KeyCode.A) || input.leftStickInput.x < 0 || Input.GetAxis("Horizontal") < 0 || input.dPadInput.x < 0)			
			xDir = -1;			
		else if (Input.GetKeyDown(KeyCode.D) || input.leftStickInput.x > 0 || Input.GetAxis("Horizontal") > 0 || input.dPadInput.x > 0)
			xDir = 1;												
			
		if (xDir != 0){
			if (hortimer >= 0.35F){
				// Puts the real letter back before moving, so a blink "-" is never left behind in
				// the slot being left.
				currentname[nameindex] =  currentletter;				
				if (xDir > 0){ // letter up.
					nameindex++;				
					if (nameindex > 4)
						nameindex = 0;
				}
				else{ // letter down.
					nameindex--;
					if (nameindex < 0)
						nameindex = 4;
				}
				// Slots wrap between 0 and 4. FindCurrentIndex re-syncs index, so up/down continue
				// from the letter already in the new slot.
				currentletter = currentname[nameindex];
				FindCurrentIndex();				
				hortimer = 0;
				vertimer = 0;
				DisplayName();
			}		
		}
		fb.HandleLeftRightButtons(-1 * xDir);			

		// change indicator position based on currentname index
		indicator.transform.position = new Vector3((-1.161871F + (nameindex * 0.5722455F)), indicator.transform.position.y, indicator.transform.position.z);		
	}
	
	public virtual void TextBlinking(){	
		// Every 0.75 seconds the active slot alternates between "-" and the current letter;
		// writing blinktimer = 0 elsewhere restarts this cycle.
		if (blinktimer >= 0.75F){
			if (blinkdirection) {
					currentname[nameindex] = "-";
			} else {
				currentname[nameindex] = currentletter;
			}
			
			DisplayName();
			blinkdirection = !blinkdirection;
			blinktimer = 0;
		}
	}
	
	public virtual void FindCurrentIndex(){	
		// Compares in lowercase against the alphabet; for "_" or "-" there is no match, and index
		// keeps its previous value.
		for (int i = 0; i < letter.Length; i++)
			if (letter[i] == currentletter.ToLower()){
				index = i;
				break;
			}			
	}
	
	public virtual void DisplayName(){			
		// Starts from null; string concatenation treats null as empty, so the result is just the
		// five slots joined.
		string dp = null;
		
		foreach(string n in currentname)
			dp += n;	
			
		displaystring = dp;		
		tm.text = displaystring;
	}
	
	/// <summary>
	/// A score of 0 is never a high score. Otherwise the score qualifies if it beats any stored
	/// entry or if fewer than ten entries exist. hsindex becomes the first beaten position, or the
	/// end of the list.
	/// </summary>
	public virtual bool isHighscore(int newscore){
		if (newscore == 0)
			return false;
		
		bool found = false;
		
		if (hs.Count == 0)
			return true;		
		else{
			int smallest = 0;
			
			for(int i=0; i<hs.Count; i++){
				if (newscore > hs[i]) {
					found = true;
					hsindex = i;
					break;
				}
				
				smallest++;
			}
			
			// smallest ends as the count of entries not beaten before the first beaten one, so for
			// a full list of ten it only reaches 10 when nothing was beaten.
			if (smallest < 10){
				hsindex = smallest;
				return true;
			}
			else{
				return found;
			}			
		}		
	}
	
	public virtual void ReadScores(){
		int session = 0;		
		string data = PlayerPrefs.GetString("hs");
		hs = new System.Collections.Generic.List<int>();
				
		if (data.Length > 0){		
			// The saved string ends with "|", so the final empty piece is skipped; at most ten
			// pieces are read from each list.
			string[] split = data.Split("|"[0]);
			
			foreach (string l in split){	
				session++;
				if(l.Length > 0){
					hsindex = session+1;
					hs.Add(int.Parse(l));		
				}
				
				if (session == 10)
					break;				
			}				
		}
		
		session = 0;
		string data2 = PlayerPrefs.GetString("hsnames");
		
		hsnames = new System.Collections.Generic.List<string>();
				
		if (data2.Length > 0){		
			string[] split = data2.Split("|"[0]);
			
			foreach (string l in split){	
				session++;
				if(l.Length > 0)
					hsnames.Add(l);
				
				if (session == 10)
					return;								
			}				
		}			
	}
	
	public virtual void AddScore(int newscore){ 
		string scorestring = null;
					
		foreach(string l in currentname){
			
			string tmp = l;
			// A slot caught mid-blink saves the current letter, and an unset slot saves a space.
			if (tmp == "-")
				tmp = currentletter;			
			else if (tmp == "_")
				tmp = " ";
				
			scorestring += tmp;	
		}
		
		if (scorestring == "HODOR")
			aud.hodor.Play();

		if (hs.Count == 0){
			hs.Add(newscore);
			hsnames.Add(scorestring);
			isNewHighscore = true;
		}
		else{
			
			// The score goes before the first lower score; ties and scores below all entries fall
			// through and are appended by the block that follows.
			for (int i=0; i<hs.Count; i++)
				if (newscore > hs[i]){
					hs.Insert(i, newscore);
					hsnames.Insert(i, scorestring);
					isNewHighscore = true;
					break;
				}
		}
		
		if (!isNewHighscore){
			hs.Add(newscore);
			hsnames.Add(scorestring);
		}
			
		// Both lists are rewritten in full each time, and the overload with an int argument
		// serialises the names.
		PlayerPrefs.SetString ("hs", ListToString());	
		PlayerPrefs.SetString ("hsnames", ListToString(1));	
		
		// The score is zeroed so that returning to this screen does not offer the same score
		// again. The saved username keeps "_" for unset slots, which Start and SetCurrentname read
		// back.
		PlayerPrefs.SetInt ("score", 0);
		scorestring = string.Empty;		
		for (int i=0; i<currentname.Length; i++){
			
			if (currentname[i] == "-")
				currentname[i] = currentletter;
				
			scorestring += currentname[i];
		}
							
		PlayerPrefs.SetString("username", scorestring);		
	}
		
	public virtual string ListToString()	{
		string list = null;
		foreach (int i in hs)		
			list += i + "|";									

		return list;
	}
	
	/// <summary>
	/// The int argument is not used; it only selects this overload, which joins hsnames instead of
	/// hs.
	/// </summary>
	public virtual string ListToString(int integer){
		string list = null;
		foreach (string s in hsnames)		
			list += s + "|";						

		return list;
	}
	
	public virtual void PrintHighscores(){
		GameObject scorelist = GameObject.Find("Score List");
		GameObject fab = Resources.Load("Prefabs/HighScoreText") as GameObject;
		
		if (hs.Count > 0){
			// Each row gets three text objects for rank, name and score, placed 1.25 units apart;
			// row index 2 sits at y = 5.532005 - 2.5 = 3.032005. A name is needed at each score
			// index, and drawing stops after the tenth row.
			for (int i=0; i<hs.Count; i++){
				GameObject g = Instantiate(fab, Vector3.zero, Quaternion.identity) as GameObject;
				g.transform.parent = scorelist.transform;
				g.transform.localPosition = new Vector3(-7.053926F, 5.532005F - (i * 1.25F), 0);
				TextMesh tm = g.GetComponent("TextMesh") as TextMesh;
				tm.text = (i+1) + ".";
				tm.anchor = TextAnchor.MiddleRight;
				
				GameObject g1 = Instantiate(fab, Vector3.zero, Quaternion.identity) as GameObject;
				g1.transform.parent = scorelist.transform;
				g1.transform.localPosition = new Vector3(-2.956284F, 5.532005F - (i * 1.25F), 0);
				tm = g1.GetComponent("TextMesh") as TextMesh;
				tm.text = hsnames[i];
				
				GameObject g2 = Instantiate(fab, Vector3.zero, Quaternion.identity) as GameObject;
				g2.transform.parent = scorelist.transform;
				g2.transform.localPosition = new Vector3(3.609243F, 5.532005F - (i * 1.25F), 0);
				tm = g2.GetComponent("TextMesh") as TextMesh;
				tm.text = hs[i] + "";
				
				if (i == 9)
					return;
			}						
		}	
	}
	
	// Converts from RGB values (based on 255 range) to a 0-1 supported float value.
	public virtual Color RGB(int r, int g, int b){
		// For example RGB(255, 128, 0) gives (1, about 0.502, 0).
		return new Color((float)r/255, (float)g/255, (float)b/255);
	}
	
	/// <summary>
	/// Without a saved name, Red-tagged objects shift 5.8 right, Yellow-tagged objects shift 5.8
	/// left, and Blue is hidden. "normal" hides all three colours, while "replay" and "first" both
	/// hide Red and Blue and leave Yellow visible.
	/// </summary>
	public virtual void SetInterface(string mode){
		
		// only check for each color -> red needs replacement, yellow needs replacement and blue needs to look different to normal.
		if (mode == "nousername"){
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Red"))){
				g.transform.localPosition =  new Vector3(g.transform.localPosition.x + 5.8F, g.transform.localPosition.y, g.transform.localPosition.z);
				
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Yellow"))){
				g.transform.localPosition =  new Vector3(g.transform.localPosition.x - 5.8F, g.transform.localPosition.y, g.transform.localPosition.z);
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Blue"))){
				g.renderer.enabled = false;
			}
			
		}else if (mode == "normal"){			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Red"))){				
				g.renderer.enabled = false;				
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Yellow"))){
				g.renderer.enabled = false;
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Blue"))){				
				g.renderer.enabled = false;				
			}			
			
		}else if (mode == "replay"){
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Red"))){				
				g.renderer.enabled = false;				
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Blue"))){				
				g.renderer.enabled = false;				
			}			
				
			
		}else if (mode == "first"){
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Red"))){				
				g.renderer.enabled = false;				
			}
			
			foreach (GameObject g in (GameObject.FindGameObjectsWithTag("Blue"))){				
				g.renderer.enabled = false;				
			}

		}
	}	
}
