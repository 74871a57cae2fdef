/*
 * Keeps one manager per name, made on the first Get and kept in a static map. MakeNewAchievement
 * only builds the achievement and keeps no list of it.
 */
using System;
using System.Collections.Generic;

namespace HyperCasual.User.AchievementSystem
{
	public class AchievementManager
	{
		private static readonly Dictionary<string, AchievementManager> managers = new();

		public static AchievementManager Get(string name) => managers.TryGetValue(name, out var manager) ? manager : managers[name] = new AchievementManager();

		public Achievement MakeNewAchievement(string id, string title, Func<bool> condition) => new Achievement(id, title, condition);
	}
}
