/*
 * Seeds default high scores on first launch and then asks the Ouya SDK for the player's receipts.
 * Update waits for in-app purchase setup to finish and requests receipts once. After one second,
 * or on a failure callback, it resets and asks again. On success an sbt_buy receipt sets the
 * fullgame flag, and the game scene loads whether or not one was found.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class init : MonoBehaviour, OuyaSDK.IMenuButtonUpListener, OuyaSDK.IMenuAppearingListener, OuyaSDK.IPurchaseListener, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener, OuyaSDK.IGetReceiptsListener {
	private List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();
	private bool initiated = false;
	private bool requested = false;
	private float timer = 0f;

	virtual public void Awake() {
		Screen.SetResolution(1280,720,true,60);
		
		// hs and hsnames hold matching pipe-terminated lists, and the defaults are written only
		// while hs is empty.
		if(PlayerPrefs.GetString("hs") == string.Empty)
		{
			PlayerPrefs.SetString("hs","7463|4837|4713|");
			PlayerPrefs.SetString("hsnames","PRGMR|ARTST|DSGNR|");
		}
		
		OuyaSDK.registerGetReceiptsListener(this);
		OuyaSDK.registerPurchaseListener(this);
		OuyaSDK.registerMenuButtonUpListener(this);
		OuyaSDK.registerMenuAppearingListener(this);
		OuyaSDK.registerPauseListener(this);
		OuyaSDK.registerResumeListener(this);
		// This first request goes out before setup completion is checked; Update asks again once
		// it completes.
		OuyaSDK.requestReceiptList();
	}

	virtual public void Update () {
		if(!initiated)
		{
			if(OuyaSDK.isIAPInitComplete())
				initiated = true;
		}
		else
		{
			if(initiated && !requested)
			{
				OuyaSDK.requestReceiptList();
				requested = true;			
			}
		}
		
		// After a request the timer counts to one second, then clears both flags, so receipts are
		// requested again about every second until the scene changes.
		if(initiated && requested)
		{
			timer += Time.deltaTime;
			if(timer >= 1f)
			{
				requested = false;
				initiated = false;
				timer = 0;
				print (1);
			}
		}
	}

	virtual public void OnDestroy() {
		OuyaSDK.unregisterPurchaseListener(this);
		OuyaSDK.unregisterMenuButtonUpListener(this);
		OuyaSDK.unregisterMenuAppearingListener(this);
		OuyaSDK.unregisterPauseListener(this);
		OuyaSDK.unregisterResumeListener(this);
		OuyaSDK.unregisterGetReceiptsListener(this);
	}

	virtual public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts) {
		bool bought = false;
		m_receipts.Clear ();
		foreach (OuyaSDK.Receipt receipt in receipts) {
			m_receipts.Add(receipt);
			if(receipt.getIdentifier() == "sbt_buy")
			{
				PlayerPrefs.SetString("fullgame","true");
				bought = true;
			}
		}
		Application.LoadLevel("game");
	}

	virtual public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
	{
		initiated = false;
		requested = false;
		timer = 0;
	}

	virtual public void OuyaGetReceiptsOnCancel()
	{
	}

	virtual public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
	{
	}
	
	virtual public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
	{
	}
	
	virtual public void OuyaPurchaseOnCancel()
	{
	}

	virtual public void OuyaOnPause()
	{
	}

	virtual public void OuyaOnResume()
	{
	}

	virtual public void OuyaMenuButtonUp()
	{
	}

	virtual public void OuyaMenuAppearing()
	{
	}
}
