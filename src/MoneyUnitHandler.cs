using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Writes amounts of money for the screen: below one million with group separators, from one
/// million up in short-scale units, e.g. "1,234.50" and "1.235 Million".
/// </summary>
public class MoneyUnitHandler : MonoBehaviour
{
	static readonly string[] units = {
		"Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion",
		"Octillion", "Nonillion", "Decillion", "Undecillion", "Duodecillion", "Tredecillion",
		"Quattuordecillion", "Quindecillion", "Sexdecillion", "Septendecillion", "Octodecillion",
		"Novemdecillion", "Vigintillion"
	};

	public string GetStringForValue(double value)
	{
		return GetStringForValue(value, "N2");
	}

	/// <summary>
	/// smallFormat writes amounts below one million; larger ones always show three decimals.
	/// </summary>
	protected string GetStringForValue(double value, string smallFormat)
	{
		if (Math.Abs(value) < 1000000d)
		{
			return value.ToString(smallFormat, CultureInfo.InvariantCulture);
		}
		int unit = Math.Min((int)Math.Floor(Math.Log10(Math.Abs(value)) / 3) - 2, units.Length - 1);
		double scaled = value / Math.Pow(10, 3 * (unit + 2));
		// An amount that rounds up to a thousand of its unit is written in the next unit.
		if (Math.Abs(scaled) >= 999.9995 && unit < units.Length - 1)
		{
			unit++;
			scaled /= 1000;
		}
		return scaled.ToString("N3", CultureInfo.InvariantCulture) + " " + units[unit];
	}
}
