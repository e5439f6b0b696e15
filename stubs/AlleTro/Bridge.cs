// Stand-in for the phone's native bridge and yes/no dialog: it keeps what it is told and prints
// each call as one line; the host raises what the phone would through the public delegates.
using System;
using System.Collections.Generic;

namespace AlleTro
{
	public static class Bridge
	{
		public static Action OnPlayerDisconnected;
		public static Action<bool> OnGameCenterAuth;
		public static Action<bool, int> OnScoreLoaded;
		public static Action<string, string> InterstitialAdDisplayListenerDelegate, IncentivizedAdDisplayListenerDelegate;
		public static bool IsPlayerConnected;
		public static readonly List<string> calls = new List<string>();
		public static readonly List<string> reminders = new List<string>();
		public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
		private static readonly List<string> events = new List<string>();

		public static void Reset()
		{
			OnPlayerDisconnected = null;
			OnGameCenterAuth = null;
			OnScoreLoaded = null;
			InterstitialAdDisplayListenerDelegate = IncentivizedAdDisplayListenerDelegate = null;
			IsPlayerConnected = false;
			calls.Clear();
			reminders.Clear();
			scores.Clear();
			events.Clear();
			Dialog.Shown = null;
		}

		public static void addEventListener(string name)
		{
			Call("addEventListener", name);
			events.Add(name);
		}

		public static void initGameCenterManager()
		{
			Call("initGameCenterManager");
			IsPlayerConnected = true;
			if (events.Contains("GAME_CENTER_PLAYER_AUTHENTICATED"))
			{
				OnGameCenterAuth?.Invoke(true);
			}
		}

		public static void reportScore(int score, string leaderboardId)
		{
			Call("reportScore", score, leaderboardId);
			scores[leaderboardId] = score;
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			Call("loadCurrentPlayerScore", leaderboardId);
			if (events.Contains("GAME_CENTER_LEADERBOARD_SCORE_LOADED"))
			{
				OnScoreLoaded?.Invoke(true, scores.GetValueOrDefault(leaderboardId));
			}
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badge)
		{
			Call("ScheduleNotification", seconds, text, sound, badge);
			reminders.Add(text);
		}

		public static void CancelAllLocalNotifications()
		{
			Call("CancelAllLocalNotifications");
			reminders.Clear();
		}

		// The ad is on screen at once.
		public static void showHZInterstitialAd(string tag)
		{
			Call("showHZInterstitialAd", tag);
			InterstitialAdDisplayListenerDelegate?.Invoke("show", tag);
		}

		public static void showLeaderboard(string leaderboardId) { Call("showLeaderboard", leaderboardId); }
		public static void UnlockAchievement(string achievementId) { Call("UnlockAchievement", achievementId); }
		public static void ApplicationIconBadgeNumber(int number) { Call("ApplicationIconBadgeNumber", number); }
		public static void startHeyzapAds(string publisherId, string options) { Call("startHeyzapAds", publisherId, options); }
		public static void setDisplayListenerHeyzapAds(string listener) { Call("setDisplayListenerHeyzapAds", listener); }
		public static void RequestNotificationPermissions() { Call("RequestNotificationPermissions"); }
		public static void EnableImmersiveMode() { Call("EnableImmersiveMode"); }

		private static void Call(string method, params object[] args)
		{
			string line = method + "(" + string.Join(", ", args) + ")";
			calls.Add(line);
			Console.WriteLine("Bridge." + line);
		}
	}

	public class Dialog
	{
		public static Dialog Shown;
		public Action<bool> OnComplete;

		public static Dialog Create(string title, string message, string yes, string no)
		{
			Console.WriteLine("Dialog: " + title + ": " + message + " [" + yes + "/" + no + "]");
			Shown = new Dialog();
			return Shown;
		}

		public void Answer(bool result)
		{
			Shown = null;
			OnComplete?.Invoke(result);
		}
	}
}
