/*
 * Builds the game's fixed set of achievements once at startup and registers them with the
 * achievement manager. Each achievement gets a completion predicate, a progress ratio, a progress
 * text and a popup listener, and is linked to the character skin whose name equals the achievement
 * key. The lambdas read login, score, kill and rank values when they are evaluated rather than
 * copying them at setup. Each achievement is rechecked by calling TryAchieving from one event
 * stream: the end of the Init state, the start of the Success state, a top-count update, a
 * per-game kill update or a rank update.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using HyperCasual;
using HyperCasual.User;
using HyperCasual.User.AchievementSystem;

public class SnowballAchievement : SingletonMonoBehaviour<SnowballAchievement>
{
    /// <summary>
    /// Holds each achievement in the order SetAchievement creates it.
    /// </summary>
    private List<Achievement> achievements = new();

    private AchievementManager achievementManager;

    /// <summary>
    /// Unity calls this static method by itself, after the first scene loads by default, so the
    /// achievements are set up without any scene object calling it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        Instance.SetAchievement();
    }

    private void SetAchievement()
    {
        // Every achievement below is created through the manager fetched under this key.
        var achiManager = AchievementManager.Get("__Default");

        var score = ScoreManager.Instance;
        // Skins come from the "Character" group, and the helper below matches them by name, so
        // each achievement key also serves as a skin name.
        var skins = SkinManager.Instance.GetSkinGroup("Character");

        Action<string, Achievement> tryConnectAchievementAndSkin = (name, ac) =>
        {
			// If no skin has that name, Find yields null, and that null is what gets passed on.
			var skin = skins.Skins.Find(a => a.Name == name);
			SkinManager.Instance.TryConnectAchievementAndSkin(skin, ac);
        };

        // ログイン日数のチェック
        var userData = UserDataManager.Instance;

        // Progress subtracts one day, so the first login counts as none. With 2 total login days
        // the ratio is (2-1)/1 = 1 and the text is "1/1"; with 1 day it is 0 and "0/1".
        Achievement aLogin = achiManager.MakeNewAchievement("loginTommorow", "第二天登录", () => userData.GetTotalLoginDays() >= 2);
        achievements.Add(aLogin);
        tryConnectAchievementAndSkin("loginTommorow", aLogin);
        // The check runs when the Init state ends, so the login counts read at startup are
        // evaluated then.
        StateManager.Init.OnEnd.Subscribe(_ => aLogin.TryAchieving());
        aLogin.RegisterRatioFunc(() => (userData.GetTotalLoginDays() - 1) / 1f);
        aLogin.RegisterRatioTextFunc(() => $"{userData.GetTotalLoginDays() - 1}/1");
        aLogin.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // With 3 consecutive days the ratio is 3/7 ≈ 0.43 and the text is "3/7".
        Achievement aLoginC7 = achiManager.MakeNewAchievement("loginContinue7", "连续登录7天", () => userData.GetContinuousLoginDays() >= 7);
        achievements.Add(aLoginC7);
        tryConnectAchievementAndSkin("loginContinue7", aLoginC7);
        StateManager.Init.OnEnd.Subscribe(_ => aLoginC7.TryAchieving());
        aLoginC7.RegisterRatioFunc(() => userData.GetContinuousLoginDays() / 7f);
        aLoginC7.RegisterRatioTextFunc(() => $"{userData.GetContinuousLoginDays()}/7");
        aLoginC7.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // 1位になると解禁
        Achievement aChamp = achiManager.MakeNewAchievement("champion", "得到第一名", () => score.playerOrder == 1);
        achievements.Add(aChamp);
        tryConnectAchievementAndSkin("champion", aChamp);
        // The check waits two frames after the Success state starts, so playerOrder is read after
        // those frames rather than on the state's first notification.
        StateManager.Success.OnStart.DelayFrame(2).Subscribe(_ => aChamp.TryAchieving());
        // Dividing by 1 makes the ratio equal to the best placement number itself. A best of 3
        // gives 3 and the text "最高 3".
        aChamp.RegisterRatioFunc(() => score.BestOrder / 1f);
        aChamp.RegisterRatioTextFunc(() => $"最高 {score.BestOrder}");
        aChamp.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aChampx50 = achiManager.MakeNewAchievement("champTotal50", "得到第一名50次", () => score.TopCount >= 50);
        achievements.Add(aChampx50);
        tryConnectAchievementAndSkin("champTotal50", aChampx50);
        // TopCount is only rechecked when OnUpdateTopCount fires.
        score.OnUpdateTopCount.Subscribe(_ => aChampx50.TryAchieving());
        aChampx50.RegisterRatioFunc(() => score.TopCount / 50f);
        aChampx50.RegisterRatioTextFunc(() => $"{score.TopCount} / 50");
        aChampx50.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // The three total-kill achievements (thresholds 50, 100 and 150) read TotalKillCount but
        // are rechecked on OnUpdateKillPerOneGame. At 120 total kills the 50 and 100 ones are
        // achieved, and the 150 one shows 0.8 and "120/150".
        Achievement aSnowballx2 = achiManager.MakeNewAchievement("x2Snowball", "总共击杀100名玩家", () => score.TotalKillCount >= 100);
        achievements.Add(aSnowballx2);
        tryConnectAchievementAndSkin("x2Snowball", aSnowballx2);
        score.OnUpdateKillPerOneGame.Subscribe(count => aSnowballx2.TryAchieving());
        aSnowballx2.RegisterRatioFunc(() => score.TotalKillCount / 100f);
        aSnowballx2.RegisterRatioTextFunc(() => $"{score.TotalKillCount}/100");
        aSnowballx2.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aSnowballx4 = achiManager.MakeNewAchievement("x4Snowball", "总共击杀150名玩家", () => score.TotalKillCount >= 150);
        achievements.Add(aSnowballx4);
        tryConnectAchievementAndSkin("x4Snowball", aSnowballx4);
        score.OnUpdateKillPerOneGame.Subscribe(count => aSnowballx4.TryAchieving());
        aSnowballx4.RegisterRatioFunc(() => score.TotalKillCount / 150f);
        aSnowballx4.RegisterRatioTextFunc(() => $"{score.TotalKillCount}/150");
        aSnowballx4.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // The per-game kill count gates two achievements, at 4 and 6 kills. With 5 kills in a game
        // the 4-kill one is achieved, and the 6-kill one shows 5/6 ≈ 0.83 and "5/6".
        Achievement aKill4in1 = achiManager.MakeNewAchievement("Kill4In1Game", "在一轮比赛中击败四名以上选手", () => score.KillPerOneGame >= 4);
        achievements.Add(aKill4in1);
        tryConnectAchievementAndSkin("Kill4In1Game", aKill4in1);
        score.OnUpdateKillPerOneGame.Subscribe(count => aKill4in1.TryAchieving());
        aKill4in1.RegisterRatioFunc(() => score.KillPerOneGame / 4f);
        aKill4in1.RegisterRatioTextFunc(() => $"{score.KillPerOneGame}/4");
        aKill4in1.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aKill6in1 = achiManager.MakeNewAchievement("Kill6In1Game", "在一轮比赛中击败六名以上选手", () => score.KillPerOneGame >= 6);
        achievements.Add(aKill6in1);
        tryConnectAchievementAndSkin("Kill6In1Game", aKill6in1);
        score.OnUpdateKillPerOneGame.Subscribe(count => aKill6in1.TryAchieving());
        aKill6in1.RegisterRatioFunc(() => score.KillPerOneGame / 6f);
        aKill6in1.RegisterRatioTextFunc(() => $"{score.KillPerOneGame}/6");
        aKill6in1.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aKillTotal50 = achiManager.MakeNewAchievement("KillTotal100", "总共击杀50名玩家", () => score.TotalKillCount >= 50);
        achievements.Add(aKillTotal50);
        tryConnectAchievementAndSkin("KillTotal100", aKillTotal50);
        ScoreManager.Instance.OnUpdateKillPerOneGame.Subscribe(count => aKillTotal50.TryAchieving());
        aKillTotal50.RegisterRatioFunc(() => score.TotalKillCount / 50f);
        aKillTotal50.RegisterRatioTextFunc(() => $"{score.TotalKillCount}/50");
        aKillTotal50.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // The rank ladder uses thresholds 3, 6, 9, 12, 15 and 18, and each rank update rechecks
        // all six. At rank 7 the first two are achieved, and this ladder's next step shows 7/9 ≈
        // 0.78 and "7/9".
        Achievement aRank1 = achiManager.MakeNewAchievement("Rank1Silver", "达到白银等级", () => score.Rank >= 3);
        achievements.Add(aRank1);
        tryConnectAchievementAndSkin("Rank1Silver", aRank1);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank1.TryAchieving());
        aRank1.RegisterRatioFunc(() => score.Rank / 3f);
        aRank1.RegisterRatioTextFunc(() => $"{score.Rank}/3");
        aRank1.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aRank2 = achiManager.MakeNewAchievement("Rank2Gold", "达到黄金等级", () => score.Rank >= 6);
        achievements.Add(aRank2);
        tryConnectAchievementAndSkin("Rank2Gold", aRank2);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank2.TryAchieving());
        aRank2.RegisterRatioFunc(() => score.Rank / 6f);
        aRank2.RegisterRatioTextFunc(() => $"{score.Rank}/6");
        aRank2.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aRank3 = achiManager.MakeNewAchievement("Rank3Diamond", "达到钻石等级", () => score.Rank >= 9);
        achievements.Add(aRank3);
        tryConnectAchievementAndSkin("Rank3Diamond", aRank3);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank3.TryAchieving());
        aRank3.RegisterRatioFunc(() => score.Rank / 9f);
        aRank3.RegisterRatioTextFunc(() => $"{score.Rank}/9");
        aRank3.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aRank4 = achiManager.MakeNewAchievement("Rank4Expert", "达到专家等级", () => score.Rank >= 12);
        achievements.Add(aRank4);
        tryConnectAchievementAndSkin("Rank4Expert", aRank4);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank4.TryAchieving());
        aRank4.RegisterRatioFunc(() => score.Rank / 12f);
        aRank4.RegisterRatioTextFunc(() => $"{score.Rank}/12");
        aRank4.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        Achievement aRank5 = achiManager.MakeNewAchievement("Rank5Master", "达到大师等级", () => score.Rank >= 15);
        achievements.Add(aRank5);
        tryConnectAchievementAndSkin("Rank5Master", aRank5);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank5.TryAchieving());
        aRank5.RegisterRatioFunc(() => score.Rank / 15f);
        aRank5.RegisterRatioTextFunc(() => $"{score.Rank}/15");
        aRank5.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));

        // Highest rung of the ladder. At rank 18 every rank achievement's predicate holds.
        Achievement aRank6 = achiManager.MakeNewAchievement("Rank6Legend", "达到传奇等级", () => score.Rank >= 18);
        achievements.Add(aRank6);
        tryConnectAchievementAndSkin("Rank6Legend", aRank6);
        ScoreManager.Instance.OnUpdateRank.Subscribe(rank => aRank6.TryAchieving());
        aRank6.RegisterRatioFunc(() => score.Rank / 18f);
        aRank6.RegisterRatioTextFunc(() => $"{score.Rank}/18");
        aRank6.AddListenerOnAchieved(a => ActivePopup.Instance.OpenAchievePopup(a));
    }
}
