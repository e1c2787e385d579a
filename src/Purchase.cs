/*
 * Runs the purchase screen. It listens to the Ouya SDK for purchase results, starts one purchase
 * request when A or pressed_O fires, and shows the failed, canceled or thanks object that matches
 * the result. Success writes the fullgame flag to PlayerPrefs and swaps the buy prompt for the
 * play prompt. After that, keeping the button down for over 0.25 s sets a restart flag and loads
 * the game scene, while B or pressed_A always goes straight back to it.
 */
using UnityEngine;

[System.Serializable]
public class Purchase : MonoBehaviour, OuyaSDK.IMenuButtonUpListener, OuyaSDK.IMenuAppearingListener, OuyaSDK.IPurchaseListener, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener
{
	private InputHandlerPattern input;
	private GameObject failed;
	private GameObject canceled;
	private GameObject success;
	public bool bought;
	private GameObject buy;
	private GameObject play;
	
	/// <summary>
	/// Blocks repeat requests while one is pending; the failure and cancel callbacks clear it, but
	/// success leaves it set.
	/// </summary>
	private bool startbuying;
	/// <summary>
	/// Adds up only frames where the button is down after buying and is never reset, so the 0.25 s
	/// is a running total.
	/// </summary>
	private float wait;

	/// <summary>
	/// Registers here and unregisters in OnDestroy, so SDK callbacks reach this object only while
	/// it exists.
	/// </summary>
	virtual public void Awake()
	{
		//register the listeners
		OuyaSDK.registerPurchaseListener(this);
		OuyaSDK.registerMenuButtonUpListener(this);
		OuyaSDK.registerMenuAppearingListener(this);
		OuyaSDK.registerPauseListener(this);
		OuyaSDK.registerResumeListener(this);
		input = GetComponent("InputHandlerPattern") as InputHandlerPattern;
		PlayerPrefs.SetString("showSplash","false");
		failed = GameObject.Find("Transaction Failed");
		canceled = GameObject.Find("Transaction Canceled");
		success = GameObject.Find("Thanks for Purchase");
		buy = GameObject.Find("Purchase");
		play = GameObject.Find("Play Game");
	}
	
	// Update is called once per frame
	virtual public void Update()
	{
		if(Input.GetAxis("B") != 0 || input.pressed_A)
		{
			DestroyBullshit();
			Application.LoadLevel("game");
		}
		
		if(Input.GetAxis("A") != 0 || input.pressed_O)
		{
			if(!bought && !startbuying)
			{
				OuyaSDK.requestPurchase("sbt_buy");
				failed.renderer.enabled = false;
				canceled.renderer.enabled = false;
				startbuying = true;
			}
			else if(bought)
			{
				wait += Time.deltaTime;
				if(wait > 0.25f)
				{
					PlayerPrefs.SetString("restart","true");
					Application.LoadLevel("game");
				}
			}
		}
	}
	
	virtual public void OnDestroy()
	{
		//unregister the listeners
		OuyaSDK.unregisterPurchaseListener(this);
		OuyaSDK.unregisterMenuButtonUpListener(this);
		OuyaSDK.unregisterMenuAppearingListener(this);
		OuyaSDK.unregisterPauseListener(this);
		OuyaSDK.unregisterResumeListener(this);
	}
	
	virtual public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
	{
		Success();
	}
	
	virtual public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
	{
		failed.renderer.enabled = true;
		startbuying = false;
	}
	
	virtual public void OuyaPurchaseOnCancel()
	{
		canceled.renderer.enabled = true;
		startbuying = false;
	}
	
	virtual public void Success()
	{
		PlayerPrefs.SetString("fullgame","true");
		success.renderer.enabled = true;
		bought = true;
		play.renderer.enabled = true;
		buy.renderer.enabled = false;
		canceled.renderer.enabled = false;
		canceled.renderer.enabled = false;
		
		foreach(GameObject t in GameObject.FindGameObjectsWithTag("PowerUpText"))
		{
			t.renderer.enabled = false;
		}

		// Finish-tagged objects are destroyed on success and also when leaving with B.
		DestroyBullshit();
	}
	
	virtual public void OuyaMenuButtonUp()
	{
		Application.LoadLevel("game");
	}

	virtual public void DestroyBullshit()
	{
		foreach (GameObject t in GameObject.FindGameObjectsWithTag("Finish"))
		{
			Destroy(t);
		}
	}
	
	virtual public void OuyaOnPause()
	{
	}
	
	virtual public void OuyaOnResume()
	{
	}
	
	virtual public void OuyaMenuAppearing()
	{
	}
}
