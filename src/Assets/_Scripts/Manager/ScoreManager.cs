/*
 * Counts kills and finishes. Kills in the current game live in memory and are cleared when Title
 * starts. Total kills, best order, first places and rank are saved in PlayerPrefs and read as 0
 * when unsaved. Awake hooks Title and Success, so the manager must exist before those states
 * start.
 */
using System;
using System.Reactive.Subjects;
using HyperCasual;
using UnityEngine;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
	public int playerOrder;

	public Subject<int> OnUpdateTopCount { get; } = new();

	public Subject<int> OnUpdateKillPerOneGame { get; } = new();

	public Subject<int> OnUpdateRank { get; } = new();

	public int KillPerOneGame { get; private set; }

	public int BestOrder { get => PlayerPrefs.GetInt("BestOrder"); private set => PlayerPrefs.SetInt("BestOrder", value); }

	public int TopCount { get => PlayerPrefs.GetInt("TopCount"); private set => PlayerPrefs.SetInt("TopCount", value); }

	public int TotalKillCount { get => PlayerPrefs.GetInt("TotalKillCount"); private set => PlayerPrefs.SetInt("TotalKillCount", value); }

	public int Rank { get => PlayerPrefs.GetInt("Rank"); private set => PlayerPrefs.SetInt("Rank", value); }

	private void Awake()
	{
		StateManager.Title.OnStart.Subscribe(_ => KillPerOneGame = 0);
		StateManager.Success.OnStart.Subscribe(_ => OnSuccess());
	}

	public void AddKill()
	{
		KillPerOneGame++;
		TotalKillCount++;
		OnUpdateKillPerOneGame.OnNext(KillPerOneGame);
	}

	private void OnSuccess()
	{
		// 0 means no order is saved yet. For example, with 3 saved, a finish of 2 replaces it and
		// a finish of 4 does not.
		if (BestOrder == 0 || playerOrder < BestOrder)
		{
			BestOrder = playerOrder;
		}
		// Only first place raises TopCount and Rank, by one each per Success.
		if (playerOrder != 1)
		{
			return;
		}
		TopCount++;
		OnUpdateTopCount.OnNext(TopCount);
		Rank++;
		OnUpdateRank.OnNext(Rank);
	}
}
