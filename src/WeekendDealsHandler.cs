using System;
using UnityEngine;

/// <summary>
/// Shows the weekend deal buttons on Saturday and Sunday and hides them on other days.
/// </summary>
public class WeekendDealsHandler : MonoBehaviour
{
	public GameObject[] dealBtns;

	public void OnStartWeekendDeal()
	{
		DayOfWeek day = DateTime.Now.DayOfWeek;
		bool isWeekend = day == DayOfWeek.Saturday || day == DayOfWeek.Sunday;
		for (int i = 0; i < dealBtns.Length; i++)
		{
			dealBtns[i].SetActive(isWeekend);
		}
	}
}
