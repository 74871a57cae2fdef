/*
 * Keeps the skin groups and links a skin to an achievement, so the achievement's first success
 * saves that skin as unlocked.
 */
using System.Collections.Generic;
using HyperCasual.User.AchievementSystem;
using UnityEngine;

namespace HyperCasual
{
	public class SkinManager : SingletonMonoBehaviour<SkinManager>
	{
		[SerializeField] private List<SkinGroup> skinGroups = new()
		{
			new SkinGroup("Character", "Default", "loginTommorow", "loginContinue7", "champion", "champTotal50", "x2Snowball", "x4Snowball", "Kill4In1Game",
				"Kill6In1Game", "KillTotal100", "Rank1Silver", "Rank2Gold", "Rank3Diamond", "Rank4Expert", "Rank5Master", "Rank6Legend"),
		};

		/// <summary>
		/// Returns the first group with that name, or null when none matches.
		/// </summary>
		public SkinGroup GetSkinGroup(string name) => skinGroups.Find(group => group.Name == name);

		public void TryConnectAchievementAndSkin(Skin skin, Achievement achievement)
		{
			// A null skin is skipped, so that achievement then unlocks nothing.
			if (skin != null)
			{
				achievement.AddListenerOnAchieved(_ => skin.IsUnlocked = true);
			}
		}
	}
}
