/*
 * Runs the app's launch handler against the stub engine and bridge. It checks what the handler
 * does at launch, on sign-in, score sync, pause, quit, scene loads and ad events, through the
 * bridge's call log, PlayerPrefs, the saved file and posted notifications. The engine, bridge and
 * preferences are static, so the constructor resets them before each test and parallel runs are
 * turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlleTro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
	private static readonly string SavedPrefs = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

	public AppTests()
	{
		Engine.Reset();
		Bridge.Reset();
		Application.platform = RuntimePlatform.Android;
		SingletonPlayerPref.Instance.VideoRewardShown = false;
		// MainMenu builds nothing; PickPlayer builds the three buttons the handler is expected to
		// hide.
		Engine.AddScene("MainMenu", () => { });
		Engine.AddScene("PickPlayer", () =>
		{
			new GameObject("Restore");
			new GameObject("NoAds");
			new GameObject("UnlockAll");
		});
	}

	private static void Launch()
	{
		new GameObject("App").AddComponent<AppEventHandler>();
	}

	[Fact]
	public void LaunchUnlocksPlayersSignsInAndSurvivesSceneLoads()
	{
		Launch();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(1, PlayerPrefs.GetInt("Player3", 0));
		Assert.Equal(1, SingletonPlayerPref.Instance.UnlockAllPurchased);
		Assert.Contains("initGameCenterManager()", Bridge.calls);
		Application.LoadLevel("PickPlayer");
		// The handler's object belongs to no scene, yet it must still be found after a load.
		Assert.NotNull(GameObject.Find("App"));
	}

	[Fact]
	public void SignInStartsByItselfOnlyOnTheFirstLaunchUnlessConnected()
	{
		// With one earlier attempt and no saved connection, no sign-in is expected; a saved
		// connection brings it back.
		SingletonPlayerPref.Instance.PlayerConnectionAttemps = 1;
		Launch();
		Assert.DoesNotContain("initGameCenterManager()", Bridge.calls);
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		Launch();
		Assert.Contains("initGameCenterManager()", Bridge.calls);
		Bridge.calls.Clear();
		// The saved flag is cleared, but Bridge.IsPlayerConnected is still true from the second
		// launch, and this launch is expected to load the score as its fifth call.
		SingletonPlayerPref.Instance.PlayerConnected = 0;
		Launch();
		Assert.Equal("loadCurrentPlayerScore(YOUR_LEADERBOARD_ID)", Bridge.calls[4]);
	}

	[Fact]
	public void StartSetsUpThePhoneAndSoundShowsThePromotionAndLoadsMainMenu()
	{
		SingletonPlayerPref.Instance.SoundOption = 0;
		Launch();
		Engine.Run(1);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Skip(6) passes the first six logged calls; the phone set-up is expected next, in this
		// order, within the first second.
		Assert.Equal(new[] { "RequestNotificationPermissions()", "CancelAllLocalNotifications()", "ApplicationIconBadgeNumber(0)" }, Bridge.calls.Skip(6).Take(3));
		Engine.Run(2);
		Assert.Equal("showHZInterstitialAd(main-menu)", Bridge.calls.Last());
	}

	[Fact]
	public void NoPromotionOnceNoAdsIsBoughtAndNoPhoneSetUpOnADesktop()
	{
		SingletonPlayerPref.Instance.NoAdsPurchased = 1;
		Launch();
		Engine.Run(4);
		Assert.DoesNotContain("showHZInterstitialAd(main-menu)", Bridge.calls);
		Bridge.calls.Clear();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Launch();
		Engine.Run(1);
		Assert.DoesNotContain("RequestNotificationPermissions()", Bridge.calls);
	}

	[Fact]
	public void SignInOpensARequestedLeaderboardOnceAndUnlocksReachedAchievements()
	{
		SingletonPlayerPref.Instance.HighScore = 1600;
		SingletonPlayerPref.Instance.ShouldShowLeaderboard = true;
		Launch();
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Assert.False(SingletonPlayerPref.Instance.ShouldShowLeaderboard);
		// Skip(5) passes the first five calls. The leaderboard then opens once and its flag is
		// cleared, and the score loads while the stub holds none. The saved 1600 is reported and
		// unlocks all three achievements.
		Assert.Equal(new[] { "showLeaderboard(YOUR_LEADERBOARD_ID)", "loadCurrentPlayerScore(YOUR_LEADERBOARD_ID)", "reportScore(1600, YOUR_LEADERBOARD_ID)",
			"UnlockAchievement(achievement_slow)", "UnlockAchievement(achievement_regular)", "UnlockAchievement(achievement_fast)" }, Bridge.calls.Skip(5));
	}

	[Fact]
	public void ScoreSyncKeepsTheHigherScoreOnBothSides()
	{
		// With 900 on the leaderboard and 1200 saved, the launch reports 1200. The board is then
		// raised to 1500 and loaded twice. The first load saves 1500 and posts once; the second
		// finds both equal, so nothing is posted or reported again.
		Bridge.scores[AppEventHandler.LeaderboardId] = 900;
		SingletonPlayerPref.Instance.HighScore = 1200;
		Launch();
		Assert.Contains("reportScore(1200, YOUR_LEADERBOARD_ID)", Bridge.calls);
		int posted = 0;
		NotificationCenter.defaultCenter.addListener(note => posted++, NotificationType.OnScoreLoaded);
		Bridge.scores[AppEventHandler.LeaderboardId] = 1500;
		Bridge.calls.Clear();
		Bridge.loadCurrentPlayerScore(AppEventHandler.LeaderboardId);
		Bridge.loadCurrentPlayerScore(AppEventHandler.LeaderboardId);
		Assert.Equal(1500, SingletonPlayerPref.Instance.HighScore);
		Assert.Equal(1, posted);
		Assert.DoesNotContain(Bridge.calls, c => c.StartsWith("reportScore"));
	}

	[Fact]
	public void SignOutAndAFailedSignInLeaveThePlayerDisconnected()
	{
		Launch();
		Bridge.OnPlayerDisconnected();
		Bridge.OnGameCenterAuth(false);
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void PauseSavesAndSchedulesRemindersResumeCancelsThemQuitSaves()
	{
		Launch();
		// Pause is expected to save and to schedule seven distinct reminders; resume cancels them
		// and clears the badge.
		Engine.Pause(true);
		Assert.True(File.Exists(SavedPrefs));
		Assert.Equal(7, Bridge.reminders.Distinct().Count());
		Engine.Pause(false);
		Assert.Empty(Bridge.reminders);
		Assert.Equal("ApplicationIconBadgeNumber(0)", Bridge.calls.Last());
		// Deleted so that a new file can only come from the quit's own save.
		File.Delete(SavedPrefs);
		Application.Quit();
		Assert.True(File.Exists(SavedPrefs));
	}

	[Fact]
	public void PickPlayerHidesThePurchaseButtons()
	{
		Launch();
		Application.LoadLevel("PickPlayer");
		Assert.Null(GameObject.Find("Restore") ?? GameObject.Find("NoAds") ?? GameObject.Find("UnlockAll"));
	}

	[Fact]
	public void EscapeAsksToQuitAndOnlyYesQuitsAfterSchedulingReminders()
	{
		Launch();
		Engine.Run(1);
		Engine.ReleaseKey(KeyCode.Escape);
		// The stub keeps a released key for one frame, so one frame is enough. Answering no
		// schedules nothing; yes schedules seven reminders and quits, after which Engine.Run
		// advances no time.
		Engine.Run(Engine.FrameTime);
		Dialog.Shown.Answer(false);
		Assert.Empty(Bridge.reminders);
		Engine.ReleaseKey(KeyCode.Escape);
		Engine.Run(Engine.FrameTime);
		Dialog.Shown.Answer(true);
		Assert.Equal(7, Bridge.reminders.Count);
		float quitAt = Time.time;
		Engine.Run(1);
		Assert.Equal(quitAt, Time.time);
	}

	[Fact]
	public void DisableAllButtonsDisablesOnlyActiveChildren()
	{
		GameObject panel = new GameObject("Panel");
		BoxCollider shown = panel.AddComponent<BoxCollider>();
		GameObject hiddenButton = new GameObject("Hidden");
		// The child is deactivated before its collider is added; only the active collider must be
		// switched off, and a null panel must not throw.
		hiddenButton.transform.parent = panel.transform;
		hiddenButton.SetActive(false);
		BoxCollider hidden = hiddenButton.AddComponent<BoxCollider>();
		AppEventHandler.DisableAllButtons(panel);
		AppEventHandler.DisableAllButtons(null);
		Assert.False(shown.enabled);
		Assert.True(hidden.enabled);
	}

	[Fact]
	public void InterstitialAdFreezesTheGameAndPausesAudioOnlyWithSoundOn()
	{
		Launch();
		Engine.Run(1);
		ShowAndHide(Bridge.InterstitialAdDisplayListenerDelegate);
		// With sound off, show must leave audio running.
		SingletonPlayerPref.Instance.SoundOption = 0;
		Bridge.InterstitialAdDisplayListenerDelegate("show", "main-menu");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void RewardedVideoPostsFalseOnFailureAndTrueOnCompletion()
	{
		Launch();
		Engine.Run(1);
		List<bool> results = new List<bool>();
		// Collects the flag of each OnVideoShown post; only the failure and the completion are
		// expected to post.
		NotificationCenter.defaultCenter.addListener(note => results.Add(((BoolNotification)note).varBool), NotificationType.OnVideoShown);
		ShowAndHide(Bridge.IncentivizedAdDisplayListenerDelegate);
		Bridge.IncentivizedAdDisplayListenerDelegate("failed", "video");
		Bridge.IncentivizedAdDisplayListenerDelegate("incentivized_result_complete", "video");
		Assert.Equal(new[] { false, true }, results);
	}

	private static void ShowAndHide(Action<string, string> listener)
	{
		listener("show", "tag");
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.True(SingletonPlayerPref.Instance.VideoRewardShown);
		listener("audio_finished", "tag");
		listener("hide", "tag");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
	}
}
