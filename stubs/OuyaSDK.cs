// Stand-in for the OUYA SDK as the scripts call it: the store's listeners, receipts and purchases.
// It is a billing stand-in and answers unpaid: the store holds no receipts and refuses every
// purchase. Answers reach the listeners a frame later, through an OuyaAnswers in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK {
	public interface IMenuButtonUpListener { void OuyaMenuButtonUp (); }
	public interface IMenuAppearingListener { void OuyaMenuAppearing (); }
	public interface IPauseListener { void OuyaOnPause (); }
	public interface IResumeListener { void OuyaOnResume (); }

	public interface IPurchaseListener {
		void OuyaPurchaseOnSuccess (Product product);
		void OuyaPurchaseOnFailure (int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel ();
	}

	public interface IGetReceiptsListener {
		void OuyaGetReceiptsOnSuccess (List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure (int errorCode, string errorMessage);
		void OuyaGetReceiptsOnCancel ();
	}

	public class Receipt {
		readonly string identifier;

		public Receipt (string identifier) { this.identifier = identifier; }

		public string getIdentifier () { return identifier; }
	}

	public class Product {}

	static readonly List<IMenuButtonUpListener> menuButtonUpListeners = new List<IMenuButtonUpListener>();
	static readonly List<IMenuAppearingListener> menuAppearingListeners = new List<IMenuAppearingListener>();
	static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
	static readonly List<IPauseListener> pauseListeners = new List<IPauseListener>();
	static readonly List<IResumeListener> resumeListeners = new List<IResumeListener>();
	static readonly List<IGetReceiptsListener> receiptsListeners = new List<IGetReceiptsListener>();
	internal static readonly List<Action> answers = new List<Action>();

	public static void registerMenuButtonUpListener (IMenuButtonUpListener l) { menuButtonUpListeners.Add(l); }
	public static void unregisterMenuButtonUpListener (IMenuButtonUpListener l) { menuButtonUpListeners.Remove(l); }
	public static void registerMenuAppearingListener (IMenuAppearingListener l) { menuAppearingListeners.Add(l); }
	public static void unregisterMenuAppearingListener (IMenuAppearingListener l) { menuAppearingListeners.Remove(l); }
	public static void registerPurchaseListener (IPurchaseListener l) { purchaseListeners.Add(l); }
	public static void unregisterPurchaseListener (IPurchaseListener l) { purchaseListeners.Remove(l); }
	public static void registerPauseListener (IPauseListener l) { pauseListeners.Add(l); }
	public static void unregisterPauseListener (IPauseListener l) { pauseListeners.Remove(l); }
	public static void registerResumeListener (IResumeListener l) { resumeListeners.Add(l); }
	public static void unregisterResumeListener (IResumeListener l) { resumeListeners.Remove(l); }
	public static void registerGetReceiptsListener (IGetReceiptsListener l) { receiptsListeners.Add(l); }
	public static void unregisterGetReceiptsListener (IGetReceiptsListener l) { receiptsListeners.Remove(l); }

	public static bool isIAPInitComplete () { return true; }

	// The store holds no receipts.
	public static void requestReceiptList () {
		answers.Add(() => {
			foreach (IGetReceiptsListener l in receiptsListeners.ToArray()) l.OuyaGetReceiptsOnSuccess(new List<Receipt>());
		});
	}

	// Every purchase is refused.
	public static void requestPurchase (string identifier) {
		answers.Add(() => {
			foreach (IPurchaseListener l in purchaseListeners.ToArray()) l.OuyaPurchaseOnFailure(-1, "Purchase of " + identifier + " refused: no store on this device");
		});
	}

	// The console's menu button, as the device reports it.
	public static void MenuButtonUp () {
		foreach (IMenuButtonUpListener l in menuButtonUpListeners.ToArray()) l.OuyaMenuButtonUp();
	}
}

// Hands the store's answers to the listeners, as the device's messages reach a scene.
public class OuyaAnswers : MonoBehaviour {
	public virtual void Update () {
		Action[] waiting = OuyaSDK.answers.ToArray();
		OuyaSDK.answers.Clear();
		foreach (Action answer in waiting) answer();
	}
}
