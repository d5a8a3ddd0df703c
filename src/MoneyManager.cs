using System;
using System.Globalization;
using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The world's money, earnings and chips. Every change arrives as a message and is saved at once;
/// the keys are suffixed with the world name, except the chips, which all worlds share.
/// </summary>
public class MoneyManager : MoneyUnitHandler
{
	public string worldName;
	public double totalMoney;
	public double lifeTimeEarnings;
	public double seasonEarnings;
	public double TotalGold;

	double startMoney;

	void Awake()
	{
		// The scene's amount is what a reset goes back to.
		startMoney = totalMoney;
	}

	/// <summary>
	/// Loads what is saved; a value never saved keeps the scene's and is saved, so later loads
	/// without a check find the key.
	/// </summary>
	void OnEnable()
	{
		totalMoney = LoadOrSave("TotalMoney" + worldName, totalMoney);
		lifeTimeEarnings = LoadOrSave("TotalLifeTimeEarning" + worldName, lifeTimeEarnings);
		seasonEarnings = LoadOrSave("SeasonEarning" + worldName, seasonEarnings);
		TotalGold = LoadOrSave("TotalGold", TotalGold);

		MessageDispatcher.AddListener("OnIncrementMoney", OnIncrementMoney, true);
		MessageDispatcher.AddListener("OnDicrementMoney", OnDicrementMoney, true);
		MessageDispatcher.AddListener("OnIncrementGold", OnIncrementGold, true);
		MessageDispatcher.AddListener("OnDicrementGold", OnDicrementGold, true);
		MessageDispatcher.AddListener("OnResetTotalMoney", OnResetTotalMoney, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnIncrementMoney", OnIncrementMoney, true);
		MessageDispatcher.RemoveListener("OnDicrementMoney", OnDicrementMoney, true);
		MessageDispatcher.RemoveListener("OnIncrementGold", OnIncrementGold, true);
		MessageDispatcher.RemoveListener("OnDicrementGold", OnDicrementGold, true);
		MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetTotalMoney, true);
	}

	double LoadOrSave(string key, double value)
	{
		if (ES2.Exists(key))
		{
			return ES2.Load<double>(key);
		}
		ES2.Save(value, key);
		return value;
	}

	void SaveMoney()
	{
		ES2.Save(totalMoney, "TotalMoney" + worldName);
		ES2.Save(lifeTimeEarnings, "TotalLifeTimeEarning" + worldName);
		ES2.Save(seasonEarnings, "SeasonEarning" + worldName);
	}

	/// <summary>
	/// Earnings count toward the lifetime total, which decides the claimable programmers.
	/// </summary>
	void OnIncrementMoney(IMessage rMessage)
	{
		double data = (double)rMessage.Data;
		totalMoney += data;
		lifeTimeEarnings += data;
		seasonEarnings += data;
		SaveMoney();
		MessageDispatcher.SendMessage(this, "OnCheckInvestors", lifeTimeEarnings, 0);
	}

	void OnDicrementMoney(IMessage rMessage)
	{
		totalMoney -= (double)rMessage.Data;
		SaveMoney();
	}

	void OnIncrementGold(IMessage rMessage)
	{
		TotalGold += (double)rMessage.Data;
		ES2.Save(TotalGold, "TotalGold");
	}

	void OnDicrementGold(IMessage rMessage)
	{
		TotalGold -= (double)rMessage.Data;
		ES2.Save(TotalGold, "TotalGold");
	}

	/// <summary>
	/// A prestige reset: the money goes back to the scene's starting amount and the season starts
	/// again. The lifetime earnings stay.
	/// </summary>
	void OnResetTotalMoney(IMessage rMessage)
	{
		totalMoney = startMoney;
		seasonEarnings = 0;
		SaveMoney();
	}

	/// <summary>
	/// As GetStringForValue, with no decimals below one million.
	/// </summary>
	public string GetStringForValueTemp(double value)
	{
		return GetStringForValue(value, "N0");
	}

	public string GetNumberNoDecimal(double value)
	{
		return GetStringForValueTemp(value);
	}

	/// <summary>
	/// The whole number with group separators and no unit.
	/// </summary>
	public string GetStringForValueNumbers(double value)
	{
		return Math.Floor(value).ToString("N0", CultureInfo.InvariantCulture);
	}
}
