/*
 * Records an achievement at most once per id. TryAchieving stops if PlayerPrefs already holds 1
 * under the id or if the condition fails; otherwise it saves 1 and calls every listener. Ratio and
 * RatioText call functions registered later, so reading either before registration throws.
 */
using System;
using UnityEngine;

namespace HyperCasual.User.AchievementSystem
{
	public class Achievement
	{
		private readonly string id;

		private readonly Func<bool> condition;

		private Func<float> ratioFunc;

		private Func<string> ratioTextFunc;

		private Action<Achievement> onAchieved;

		public string Title { get; }

		public float Ratio => ratioFunc();

		public string RatioText => ratioTextFunc();

		public Achievement(string id, string title, Func<bool> condition)
		{
			this.id = id;
			Title = title;
			this.condition = condition;
		}

		public void TryAchieving()
		{
			if (PlayerPrefs.GetInt(id) == 1 || !condition())
			{
				return;
			}
			PlayerPrefs.SetInt(id, 1);
			onAchieved?.Invoke(this);
		}

		public void RegisterRatioFunc(Func<float> func) => ratioFunc = func;

		public void RegisterRatioTextFunc(Func<string> func) => ratioTextFunc = func;

		public void AddListenerOnAchieved(Action<Achievement> listener) => onAchieved += listener;
	}
}
