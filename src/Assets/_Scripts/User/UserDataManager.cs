/*
 * Keeps login-day counts in PlayerPrefs, and Awake logs in for today. A second login on the same
 * day changes nothing.
 */
using System;
using UnityEngine;

namespace HyperCasual.User
{
	public class UserDataManager : SingletonMonoBehaviour<UserDataManager>
	{
		private void Awake() => Login(DateTime.Today);

		public void Login(DateTime day)
		{
			int today = DateOnly.FromDateTime(day).DayNumber;
			int last = PlayerPrefs.GetInt("LastLoginDay");
			if (today == last)
			{
				return;
			}
			// Example: if the last login was day 10, day 11 lengthens the streak by one and day 13
			// restarts it at 1; each new day also adds one to the total.
			PlayerPrefs.SetInt("ContinuousLoginDays", today == last + 1 ? GetContinuousLoginDays() + 1 : 1);
			PlayerPrefs.SetInt("TotalLoginDays", GetTotalLoginDays() + 1);
			PlayerPrefs.SetInt("LastLoginDay", today);
		}

		public int GetTotalLoginDays() => PlayerPrefs.GetInt("TotalLoginDays");

		public int GetContinuousLoginDays() => PlayerPrefs.GetInt("ContinuousLoginDays");
	}
}
