/*
 * Runs the level loop of a side-scrolling game. Awake creates pools of atoms and electrons once
 * and parks them at y = 100. Update moves active atoms left and spawns rows from a pattern on a
 * timer. HandlePoints reacts to a collected atom's colour by scoring and moving phase and level up
 * or down. Scroll speed, spawn interval and player movement speed all come from the level and
 * phase pair through get_speed, get_spawntime and get_PlayerMov. SpecAtomCount tracks non-Blue
 * atoms on screen; newAtom raises it, while collection, despawn and ClearAtoms lower it, and Awake
 * must run before Update or HandlePoints use the pools and found objects.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
    public Score scoreScript;
    public system currentSystem;
    private GameObject atom;
    /// <summary>
    /// Pool of atom components; newAtom reuses slots in turn instead of instantiating.
    /// </summary>
    private Atom[] atomlist;
    private int amountofatoms;
    /// <summary>
    /// Slot index of the most recent atom placed by newAtom; it wraps to 0 on reaching 40.
    /// </summary>
    private int atomamount;
    public Electron[] electronlist;
    private int amountofelectrons;
    public int electronamount;
    public GameObject player;
    public Player playerScript;
    private Audio aud;
    private LevelController levelManager;
    public Material Red;
    public Material Green;
    public Material Blue;
    public Material Yellow;
    public Material White;
    /// <summary>
    /// Running score, starting at 8; newAtom spawns only Green specials while it is 10 or less, and
    /// Yellow penalties scale with it.
    /// </summary>
    public int pointsgathered;
    /// <summary>
    /// SpecAtomLimit caps how many non-Blue atoms may be active at once; SpecAtomCount is the
    /// current count.
    /// </summary>
    private int SpecAtomLimit;
    private int SpecAtomCount;
    private int specialSpawnChance;
    private int specialSpawnLimit;
    private float lastSpecialY;
    /// <summary>
    /// Counts down after a Green spawn; Update sets allowgreen again once it reaches zero, giving a
    /// 3 second gap between Greens.
    /// </summary>
    private float greentimer;
    private float defaultgreenspawn;
    private bool allowgreen;
    /// <summary>
    /// level runs 1..levelmax and phase 1..phasemax; a Green that pushes phase past phasemax starts
    /// the next level.
    /// </summary>
    public int level;
    public int levelmax;
    /// <summary>
    /// Grows by 1 for every 20 seconds played in a level and is reset on a level change; it drives
    /// addspeed and the player's scale.
    /// </summary>
    private float leveltimer;
    private float addspeed;
    public int phase;
    public int phasemax;
    public float spawntimer;
    public float speed;
    private int speedbase;
    /// <summary>
    /// Non-Blue atoms scroll at this fraction of speed, so they drift at 80% of Blue speed.
    /// </summary>
    private float speedspecial;
    private float targetspeed;
    private bool allowspawn;
    private float spawntimeout;
    private float timer;
    public float totalPlaytime;
    private float speedTimer;
    public float speedTime;
    public float speedIncreaseOverTime;
    private int patternCount;
    private bool newPattern;
    private int currentPattern;
    public bool gameinterface;
    public InterfaceScript inter;
    public bool isTrial;
    private GameObject tip;

    public GameManager() {
        currentSystem = system.Normal;
        amountofatoms = 50;
        amountofelectrons = 100;
        pointsgathered = 8;
        SpecAtomLimit = 2;
        defaultgreenspawn = 3f;
        allowgreen = true;
        level = 1;
        levelmax = 7;
        phase = 1;
        phasemax = 3;
        speedbase = 15;
        speedspecial = 0.8f;
        allowspawn = true;
        spawntimeout = 1f;
        speedTime = 5f;
        speedIncreaseOverTime = 1.05f;
        isTrial = true;
    }

    public virtual void greentimeout() {
        greentimer = defaultgreenspawn;
        allowgreen = false;
    }

    public virtual void Awake() {
        Screen.SetResolution(1280, 720, true, 60);
        // Without a stored fullgame value the game stays in trial mode; any stored value hides the
        // purchase button parts.
        if (PlayerPrefs.GetString("fullgame") == string.Empty) isTrial = true;
        else {
            isTrial = false;
            GameObject.Find("Button_Y/Pressed").renderer.enabled = false;
            GameObject.Find("Button_Y/ButtonToHide").renderer.enabled = false;
            GameObject.Find("Button_Y/Y").renderer.enabled = false;
            GameObject.Find("Purchase").renderer.enabled = false;
        }
        inter = GameObject.Find("Player").GetComponent("InterfaceScript") as InterfaceScript;
        scoreScript = GameObject.Find("Main Camera").GetComponent("Score") as Score;
        atomlist = new Atom[amountofatoms];
        electronlist = new Electron[amountofelectrons];
        atom = Resources.Load("Prefabs/Atom") as GameObject;
        GameObject instance;
        for (int i = 0; i < amountofatoms; i++) {
            // Pooled objects start parked at y = 100, off screen, turned to 135 degrees on z.
            instance = Instantiate(atom, new Vector3(0, 100, 0), Quaternion.identity) as GameObject;
            Vector3 angles = instance.transform.eulerAngles;
            angles.z = 135;
            instance.transform.eulerAngles = angles;
            atomlist[i] = instance.GetComponent("Atom") as Atom;
        }
        for (int i = 0; i < amountofelectrons; i++) {
            instance = Instantiate(Resources.Load("Prefabs/Electron"), new Vector3(0, 100, 0), Quaternion.identity) as GameObject;
            electronlist[i] = instance.GetComponent("Electron") as Electron;
        }
        player = GameObject.Find("Player");
        playerScript = player.GetComponent("Player") as Player;
        aud = this.GetComponent("Audio") as Audio;
        patternCount = 0;
        newPattern = true;
        currentPattern = 0;
        SpecAtomCount = 0;
        gameinterface = false;
        // Starting values for level 1, phase 1: 15 + 1/2.7 + 1/1.5 ≈ 16.04 rounds to 16, player
        // speed 16 × 0.65 = 10.4, spawn interval 0.7 s. levelManager is still null here, so
        // get_speed skips the particle update.
        speed = get_speed(level, phase);
        targetspeed = speed;
        playerScript.movementspeed = get_PlayerMov((int) speed);
        spawntimer = get_spawntime(level, phase);
        levelManager = GameObject.Find("Level Container").GetComponent("LevelController") as LevelController;
        if (currentSystem == system.Touch) inter.SetTouch();
        GameObject[] tips = GameObject.FindGameObjectsWithTag("Tip");
        // Random.Range with ints excludes the upper bound, so any tagged tip can be chosen; it
        // stays shown until TurnOffTip.
        tip = tips[Random.Range(0, tips.Length)];
        tip.renderer.enabled = true;
    }

    public virtual void Update() {
        // Gameplay advances only in the Game state; outside it timers and atoms stay frozen.
        if (playerScript.currentState == state.Game) {
            // Eases speed toward targetspeed plus addspeed instead of jumping when HandlePoints
            // changes targetspeed.
            speed = Mathf.Lerp(speed, targetspeed + addspeed, Time.deltaTime * 5);
            // Lerp clamps t, so addspeed rises from 0 to 5 over the first 20 seconds of a level
            // and then holds; the speed lerp above reads it on the next frame.
            addspeed = Mathf.Lerp(0, 5, leveltimer);
            // The player grows from 1.45 to 5 as leveltimer goes 0 to 10, i.e. over 200 seconds;
            // leveltimer stops rising at 20.
            player.transform.localScale = Vector3.Lerp(new Vector3(1.45f, 1.45f, 1.45f), new Vector3(5, 5, 5), leveltimer / 10);
            if (!(leveltimer >= 20f)) leveltimer += Time.deltaTime / 20f;
            // Maps speed into 0..1 for the level: at level 1 the range is get_speed(1,1) = 16 to
            // get_max_speed(1) + 5 = 26, so speed 21 gives 0.5. The +5 covers the full addspeed
            // ramp, and these get_speed calls also refresh the particle speed every frame.
            levelManager.SetUV((speed - get_speed(level, 1)) / (get_max_speed(level) + 5 - get_speed(level, 1)));
            totalPlaytime += Time.deltaTime;
            timer += Time.deltaTime;
            speedTimer += Time.deltaTime;
            greentimer -= Time.deltaTime;
            // The interval is recomputed at each spawn, so a phase or level change takes effect on
            // the next row.
            if (!(timer < spawntimer) && allowspawn) {
                timer = 0;
                spawntimer = get_spawntime(level, phase);
                SpawnPattern();
            }
            if (!(greentimer > 0)) allowgreen = true;
            // Clamps SpecAtomCount to 0..SpecAtomLimit each frame, since several paths lower it
            // independently.
            if (SpecAtomCount <= 0) SpecAtomCount = 0;
            else if (SpecAtomCount > SpecAtomLimit) SpecAtomCount = SpecAtomLimit;
            for (int i = 0; i < atomlist.Length; ++i) {
                if (atomlist[i].isActive) {
                    Vector3 position = atomlist[i].gameObject.transform.position;
                    // At speed 16, non-Blue atoms move 12.8 units per second and Blue ones 16.
                    if (atomlist[i].tag != "Blue") position.x -= speed * speedspecial * Time.deltaTime;
                    else position.x -= speed * Time.deltaTime;
                    atomlist[i].gameObject.transform.position = position;
                    // Atoms past x = -25 go back to the pool, and a non-Blue one frees a special
                    // slot.
                    if (!(atomlist[i].gameObject.transform.position.x > -25)) {
                        if (atomlist[i].tag != "Blue") DecrSpecAtomCount();
                        atomlist[i].isActive = false;
                        atomlist[i].gameObject.transform.position = new Vector3(0, 100, 0);
                    }
                    atomlist[i].UpdateElectrons();
                }
            }
            if (Input.GetKeyDown(KeyCode.T)) playerScript.RefillElectrons();
            if (Input.GetKeyDown(KeyCode.I)) gameinterface = !gameinterface;
            if (Input.GetKeyDown(KeyCode.R)) HandlePoints("Green", 1, false, this.transform.position);
            if (Input.GetKeyDown(KeyCode.F)) HandlePoints("Yellow", 1, false, this.transform.position);
        }
    }

    public virtual string end() {
        // int.Parse needs the displayed score text to be a plain integer; the method always
        // returns an empty string.
        PlayerPrefs.SetInt("score", int.Parse(scoreScript.totalScore.text));
        return string.Empty;
    }

    public virtual void DecrSpecAtomCount() {
        SpecAtomCount--;
    }

    public virtual int get_speed(int l, int p) {
        // Grows with the squares of level and phase: level 2, phase 3 gives 15 + 4/2.7 + 9/1.5 ≈
        // 22.48, rounded to 22.
        float speedModifier = speedbase + Mathf.Pow(l, 2) / 2.7f + Mathf.Pow(p, 2) / 1.5f;
        // This also sets the particle speed from the current phase, and it only takes effect once
        // levelManager has been found.
        if (levelManager != null) levelManager.SetParticleSpeed(phase / 3f);
        return Mathf.RoundToInt(speedModifier);
    }

    public virtual int get_max_speed(int l) {
        // Same level term as get_speed with the phase term fixed at 6, which equals the phase-3
        // term 9/1.5; level 7 gives 15 + 49/2.7 + 6 ≈ 39.15, rounded to 39.
        return Mathf.RoundToInt(speedbase + Mathf.Pow(l, 2) / 2.7f + 6);
    }

    public virtual float get_PlayerMov(int s) {
        // Player movement is 65% of the scroll speed, e.g. 22 becomes 14.3.
        return s * 0.65f;
    }

    public virtual float get_spawntime(int l, int p) {
        // Seconds between rows shrink with level and phase: level 1, phase 1 gives 0.25 + 0.5 -
        // 0.05 = 0.7; level 7, phase 3 gives 0.25 + 0.071 - 0.15 ≈ 0.17.
        return 0.25f + 0.5f / l - p * 0.05f;
    }

    public virtual void HandlePoints(string colour, int multiplier, bool invincible, Vector3 pos) {
        int toAdd = 0;
        if (colour == "Green") {
            toAdd = 2 * level * multiplier;
            phase += 1;
            SpecAtomCount -= 1;
            if (phase > phasemax && level != levelmax) {
                // A trial game at level 3 shows the purchase prompts instead of advancing, and the
                // clamp below returns phase to phasemax.
                if (isTrial && level == 3) {
                    foreach (GameObject buyPrompt in GameObject.FindGameObjectsWithTag("Plxbuy")) buyPrompt.renderer.enabled = true;
                } else {
                    // On a level up, spawning pauses, the speed ramp restarts, the shake and the
                    // new level's music play, and every active atom is cleared.
                    phase = 1;
                    level += 1;
                    allowspawn = false;
                    addspeed = 0;
                    leveltimer = 0;
                    ShakeLevel();
                    level = Mathf.Clamp(level, 1, levelmax);
                    aud.StartMusic(level);
                    ClearAtoms();
                }
            }
            phase = Mathf.Clamp(phase, 1, phasemax);
        } else if (colour == "Yellow") {
            // Yellow costs 2% of the running score, rounded: 250 points lose 5, while 20 points
            // lose nothing.
            toAdd = -Mathf.RoundToInt(pointsgathered * 0.02f);
            // Invincibility blocks the phase loss but not the score penalty.
            if (!invincible) phase -= 1;
            SpecAtomCount -= 1;
            // Falling below phase 1 drops one level at its top phase, without clearing atoms; at
            // level 1 the phase stays 1.
            if (phase == 0) {
                if (level > 1) {
                    level -= 1;
                    allowspawn = false;
                    phase = phasemax;
                    addspeed = 0;
                    leveltimer = 0;
                } else phase = 1;
                aud.StartMusic(level);
            }
        } else if (colour == "Blue") {
            toAdd = 2 * level * multiplier;
        } else if (colour == "Red") {
            // Red only scores when the player is invincible.
            if (invincible) {
                toAdd = 8 * level * multiplier;
                SpecAtomCount -= 1;
            }
        }
        // For any colour not matched above, or a non-invincible Red, toAdd stays 0 and a zero is
        // still shown.
        scoreScript.ShowPoints(player.transform.position, toAdd);
        pointsgathered += toAdd;
        // targetspeed follows the new level and phase, but movementspeed is taken from the current
        // eased speed, so it lags until the next call.
        targetspeed = get_speed(level, phase);
        playerScript.movementspeed = get_PlayerMov((int) speed);
        spawntimer = get_spawntime(level, phase);
        // After a level change the next row waits an extra spawntimeout: level 2, phase 1 becomes
        // 0.45 + 1 = 1.45 s.
        if (!allowspawn) {
            spawntimer += spawntimeout;
            allowspawn = true;
        }
    }

    /// <summary>
    /// Does the same pool return as an atom leaving the screen in Update, for every active atom at
    /// once.
    /// </summary>
    public virtual void ClearAtoms() {
        for (int i = 0; i < atomlist.Length; ++i) {
            if (atomlist[i].isActive) {
                if (atomlist[i].tag != "Blue") DecrSpecAtomCount();
                atomlist[i].isActive = false;
                atomlist[i].gameObject.transform.position = new Vector3(0, 100, 0);
            }
        }
    }

    public virtual void newAtom(float y) {
        // Slots cycle 1, 2, ..., 39, 0, so a slot is reused every 40 spawns.
        atomamount += 1;
        if (atomamount == 40) atomamount = 0;
        string colour = "Blue";
        Material material = Blue;
        // Values 0..20 of 0..99 allow a special, 21 chances in 100, and only while fewer than
        // SpecAtomLimit specials are active.
        specialSpawnChance = Random.Range(0, 100);
        specialSpawnLimit = 20;
        if (specialSpawnChance <= specialSpawnLimit && SpecAtomCount < SpecAtomLimit) {
            // Random.Range over ints 0 to 1 gives 0 or 1, so nudge is -1 or 0 and only moves the
            // lane upward by one or leaves it.
            float nudge = Random.Range(0, 2) - 1;
            // A special that fails its colour checks, including Green while allowgreen is false,
            // stays Blue.
            if (pointsgathered <= 10 && allowgreen) {
                colour = "Green";
                material = Green;
                y += nudge;
                greentimeout();
                SpecAtomCount += 1;
            } else if (pointsgathered > 10) {
                int randChance = Random.Range(0, 100);
                // Odds by level: level 1 is 50% Green; level 2 is 40% Red then 20% Green; level 7
                // is Red below 40 + 5 × phase (45 at phase 1), Yellow for the next 12, else Green;
                // other levels are 20% Red, 12% Yellow, else Green.
                if (level == 1) {
                    if (randChance < 50 && allowgreen) {
                        colour = "Green";
                        material = Green;
                        y += nudge;
                        greentimeout();
                        SpecAtomCount += 1;
                    }
                } else if (level == 2) {
                    if (randChance < 40) {
                        colour = "Red";
                        material = Red;
                        y += nudge;
                        SpecAtomCount += 1;
                    } else if (randChance < 60 && allowgreen) {
                        colour = "Green";
                        material = Green;
                        y += nudge;
                        greentimeout();
                        SpecAtomCount += 1;
                    }
                } else if (level == 7) {
                    if (randChance < 40 + phase * 5) {
                        colour = "Red";
                        material = Red;
                        y += nudge;
                        SpecAtomCount += 1;
                    } else if (randChance < 52 + phase * 5) {
                        colour = "Yellow";
                        material = this.Yellow;
                        y += nudge;
                        SpecAtomCount += 1;
                    } else if (allowgreen) {
                        colour = "Green";
                        material = Green;
                        y += nudge;
                        greentimeout();
                        SpecAtomCount += 1;
                    }
                } else {
                    if (randChance < 20) {
                        colour = "Red";
                        material = Red;
                        y += nudge;
                        SpecAtomCount += 1;
                    } else if (randChance < 32) {
                        colour = "Yellow";
                        material = this.Yellow;
                        y += nudge;
                        SpecAtomCount += 1;
                    } else if (allowgreen) {
                        colour = "Green";
                        material = Green;
                        y += nudge;
                        greentimeout();
                        SpecAtomCount += 1;
                    }
                }
            }
        }
        // Keeps lanes 1..5, so a nudge from lane 1 to 0 returns to 1.
        y = Mathf.Clamp(y, 1, 5);
        if (colour != "Blue") {
            // A special never shares the previous special's lane: lane 3 after lane 3 moves to 1,
            // and lane 1 after lane 1 moves to 2.
            if (y == lastSpecialY) y = y == 1 ? 2 : 1;
            lastSpecialY = y;
        }
        // Lane 1 sits at y = 4.3 and lane 5 at y = -4.5, 2.2 apart, entering at x = 18.
        atomlist[atomamount].gameObject.transform.position = new Vector3(18, 6.5f - 2.2f * y, 0);
        atomlist[atomamount].SetColor(material, colour);
        atomlist[atomamount].gameObject.tag = colour;
        atomlist[atomamount].isActive = true;
        atomlist[atomamount].AddElectron();
    }

    public virtual void SpawnPattern() {
        if (newPattern) {
            // The allowed patterns form a window of up to four indices, from level-3 to level. The
            // exclusive upper bound is level+1.
            int startRange = -3 + level;
            startRange = Mathf.Clamp(startRange, 0, levelmax);
            int endRange = Mathf.Clamp(level + 1, 0, levelmax + 1);
            // Level 1 picks pattern 0 or 1, since start clamps from -2 to 0; level 7 picks 4 to 7.
            currentPattern = Random.Range(startRange, endRange);
            patternCount = 0;
            newPattern = false;
        }
        // Each call emits one row of the current pattern, chosen by patternCount; the row that
        // sets newPattern is the last, and the next call picks another pattern.
        if (currentPattern == 0) {
            if (patternCount == 0) newAtom(1);
            else if (patternCount == 1) newAtom(2);
            else if (patternCount == 2) newAtom(3);
            else if (patternCount == 3) newAtom(4);
            else if (patternCount == 4) {
                newAtom(5);
                newPattern = true;
            }
        }
        else if (currentPattern == 1) {
            if (patternCount == 0) newAtom(3);
            else if (patternCount == 1) {
                newAtom(2);
                newAtom(4);
            }
            else if (patternCount == 2) {
                newAtom(1);
                newAtom(5);
                newPattern = true;
            }
        }
        else if (currentPattern == 2) {
            if (patternCount == 0) newAtom(1);
            else if (patternCount == 1) newAtom(4);
            else if (patternCount == 2) {
                newAtom(2);
                newAtom(3);
            }
            else if (patternCount == 3) {
                newAtom(5);
                newPattern = true;
            }
        }
        else if (currentPattern == 3) {
            if (patternCount == 0) newAtom(4);
            else if (patternCount == 1) {
                newAtom(2);
                newAtom(4);
            }
            else if (patternCount == 2) {
                newAtom(1);
                newAtom(2);
            }
            else if (patternCount == 3) {
                newAtom(1);
                newAtom(5);
            }
            else if (patternCount == 4) {
                newAtom(3);
                newAtom(5);
                newPattern = true;
            }
        }
        else if (currentPattern == 4) {
            if (patternCount == 0) {
                newAtom(2);
                newAtom(3);
                newAtom(4);
            }
            else if (patternCount == 1) {
                newAtom(2);
                newAtom(3);
                newAtom(4);
            }
            else if (patternCount == 2) newAtom(1);
            else if (patternCount == 3) newAtom(2);
            else if (patternCount == 4) {
                newAtom(3);
                newPattern = true;
            }
        }
        else if (currentPattern == 5) {
            if (patternCount == 0) {
                newAtom(1);
                newAtom(5);
            }
            else if (patternCount == 1) {
                newAtom(2);
                newAtom(4);
            }
            else if (patternCount == 2) {
                newAtom(3);
                newPattern = true;
            }
        }
        else if (currentPattern == 6) {
            if (patternCount == 0) {
                newAtom(1);
                newAtom(2);
                newAtom(4);
                newAtom(5);
            }
            else if (patternCount == 1) {
                newAtom(2);
                newAtom(4);
            }
            else if (patternCount == 2) {
                newAtom(2);
                newAtom(4);
            }
            else if (patternCount == 3) newAtom(4);
            else if (patternCount == 4) newAtom(3);
            else if (patternCount == 5) {
                newAtom(2);
                newPattern = true;
            }
        }
        else if (currentPattern == 7) {
            if (patternCount == 0) newAtom(4);
            else if (patternCount == 1) newAtom(3);
            else if (patternCount == 2) newAtom(2);
            else if (patternCount == 3) newAtom(3);
            else if (patternCount == 4) newAtom(4);
            else if (patternCount == 5) {
                newAtom(5);
                newPattern = true;
            }
        }
        // Counts rows within the current pattern; choosing a new pattern resets it.
        patternCount++;
    }

    public virtual void ShakeLevel() {
        // Plays the level-change sound and this object's default animation.
        aud.levelExplosion.Play();
        this.animation.Play();
    }

    public virtual void TurnOffTip() {
        tip.renderer.enabled = false;
    }
}
