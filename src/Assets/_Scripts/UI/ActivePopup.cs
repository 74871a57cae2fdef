/*
 * Logs an achieved title with its progress text and its ratio as a whole percent; a ratio of 1
 * shows as 100.
 */
using HyperCasual;
using HyperCasual.User.AchievementSystem;
using UnityEngine;

public class ActivePopup : SingletonMonoBehaviour<ActivePopup>
{
	public void OpenAchievePopup(Achievement achievement)
	{
		Debug.Log($"Achievement unlocked: {achievement.Title} {achievement.RatioText} ({achievement.Ratio:P0})");
	}
}
