// Stand-ins for the outside services that the game calls: the ad network (AdManagerScript), the
// app store's billing (IAP_Script) and the store's review prompt (RateReviewScript). None of them
// is rebuilt; they let the game's code run.
using com.ootii.Messages;
using UnityEngine;

/// <summary>
/// Ad network stand-in: every ad counts as watched to the end.
/// </summary>
public class AdManagerScript : MonoBehaviour
{
	public void OnWatchAd(string placement)
	{
		Debug.Log("Ad watched: " + placement);
		if (placement == "BoostExploration")
		{
			MessageDispatcher.SendMessage(this, "OnDoneWatchingBoost", 0, 0);
		}
	}
}

/// <summary>
/// App store billing stand-in: there is no store, so the price labels stay empty until someone
/// fills them, and every purchase is answered unpaid and grants nothing.
/// </summary>
public class IAP_Script : MonoBehaviour
{
	public string[] StringtempCurrency = new string[0];
	public bool LoadMoneyCurrency;

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnBuyChips", OnBuyChips, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnBuyChips", OnBuyChips, true);
	}

	void OnBuyChips(IMessage rMessage)
	{
		Debug.Log("Purchase " + rMessage.Data + " did not complete: no store here, nothing granted.");
	}
}

/// <summary>
/// Store review prompt stand-in.
/// </summary>
public class RateReviewScript : MonoBehaviour
{
	public void OnCheckIfHasRateReview()
	{
		Debug.Log("The store's review prompt would be asked here.");
	}
}
