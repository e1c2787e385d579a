/*
 * Gives every sound its own AudioSource component, created in Start from a clip in
 * Resources/Audio. The menu track and seven music layers loop, and the menu track starts at once.
 * Saved volumes come from PlayerPrefs in RealTimeChange. StartMusic hands playback from layer to
 * layer by level, SetTimeScale sets the pitch of every source, and StopMusic pauses the layers.
 * The source fields are null until Start has run.
 */
using UnityEngine;

[System.Serializable]
public class Audio : MonoBehaviour 
{
	GameManager game;
	
	//sounds effects
	public AudioSource death;
	public AudioSource slomo;
	public AudioSource shield;
	public AudioSource vacuum;
	public AudioSource explosion;
	public AudioSource greenAudio;
	public AudioSource blueAudio;
	public AudioSource yellowAudio;
	public AudioSource redAudio;
	
	//music
	public AudioSource layer1;
	public AudioSource layer2;
	public AudioSource layer3;
	public AudioSource layer4;
	public AudioSource layer5;
	public AudioSource layer6;
	public AudioSource layer7;
	public AudioSource menu;
	public AudioSource menuswitch;
	public AudioSource menuselect;
	public AudioSource levelExplosion;
	public AudioSource hodor;

	/// <summary>
	/// Volume settings kept as floats, so dividing by 100 gives a fraction and not an integer.
	/// </summary>
	float music;
	float effects;

	public virtual void Start () 
	{
		menuswitch = LoadClip("Menu_Switch");
		menuselect = LoadClip("Menu_Select");
		menu = LoadClip("menulayer");
		menu.loop = true;
		menu.Play();
		death = LoadClip("Death");
		slomo = LoadClip("Slow_Time2");
		shield = LoadClip("Shield");
		vacuum = LoadClip("Magnet2");
		explosion = LoadClip("Shockwave2");
		blueAudio = LoadClip("Hit_Blue");
		greenAudio = LoadClip("Hit_Green");
		yellowAudio = LoadClip("Hit_Yellow");
		redAudio = LoadClip("Hit_Red");
		layer1 = LoadClip("layer1");
		layer1.loop = true;
		layer2 = LoadClip("layer2");
		layer2.loop = true;
		layer3 = LoadClip("layer3");
		layer3.loop = true;
		layer4 = LoadClip("layer4");
		layer4.loop = true;
		layer5 = LoadClip("layer5");
		layer5.loop = true;
		layer6 = LoadClip("layer6");
		layer6.loop = true;
		layer7 = LoadClip("layer7");
		layer7.loop = true;
		levelExplosion = LoadClip("LevelExplosion");
		hodor = LoadClip("hodor");

		RealTimeChange();
	}

	public virtual void RealTimeChange()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so stored values are volume plus one.
		music = PlayerPrefs.GetInt("music");
		effects = PlayerPrefs.GetInt("effects");

		// A stored 0 or missing key becomes 101, then 100, which is full volume 1.0. A stored 51
		// gives 0.5, and a stored 1 gives silence.
		if(music == 0) music = 101;
		if(effects == 0) effects = 101;
		
		music-=1;
		effects-=1;

		menu.volume = music / 100;

		layer1.volume = music / 100;
		layer2.volume = music / 100;
		layer3.volume = music / 100;
		layer4.volume = music / 100;
		layer5.volume = music / 100;
		layer6.volume = music / 100;
		layer7.volume = music / 100;
		
		death.volume = effects / 100;
		slomo.volume = effects / 100;
		shield.volume = effects / 100;
		vacuum.volume = effects / 100;
		explosion.volume = effects / 100;
		blueAudio.volume = effects / 100;
		greenAudio.volume = effects / 100;
		yellowAudio.volume = effects / 100;
		redAudio.volume = effects / 100;
		menuswitch.volume = effects / 100;
		menuselect.volume = effects / 100;
		levelExplosion.volume = effects / 100;
		hodor.volume = effects / 100;
	}

	/// <summary>
	/// Each level plays its own layer and stops only the layers next to it; level 1 also stops the
	/// menu track. Levels outside 1 to 7 change nothing.
	/// </summary>
	public virtual void StartMusic (int level) 
	{
		switch(level){
			case 1: 
				menu.Stop();
				layer1.Play();
				layer2.Stop();
				break;
			case 2: 
				layer1.Stop();
				layer2.Play();
				layer3.Stop();
				break;
			case 3: 
				layer2.Stop();
				layer3.Play();
				layer4.Stop();
				break;
			case 4: 
				layer3.Stop();
				layer4.Play();
				layer5.Stop();
				break;
			case 5: 
				layer4.Stop();
				layer5.Play();
				layer6.Stop();
				break;
			case 6: 
				layer5.Stop();
				layer6.Play();
				layer7.Stop();
				break;
			case 7: 
				layer6.Stop();
				layer7.Play();
				break;
		}
	}

	/// <summary>
	/// Each call adds a new AudioSource to this object. This is how SetTimeScale later finds every
	/// sound.
	/// </summary>
	public virtual AudioSource LoadClip (string s) 
	{
		AudioSource audio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		audio.clip = Resources.Load("Audio/"+s) as AudioClip;
		return audio;
	}

	public virtual void SetTimeScale (float f) 
	{
		// Pitch also changes playback speed, so passing 0.5 plays every source, effects and music
		// alike, at half speed and lower pitch.
		foreach (AudioSource source in GetComponents(typeof(AudioSource)))
			source.pitch = f;
	}

	/// <summary>
	/// Only the seven layers are paused. The menu track and the effects are left alone.
	/// </summary>
	public virtual void StopMusic () 
	{
		layer1.Pause();
		layer2.Pause();
		layer3.Pause();
		layer4.Pause();
		layer5.Pause();
		layer6.Pause();
		layer7.Pause();
	}
}
