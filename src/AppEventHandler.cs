/*
 * Acts as a persistent app-wide handler. On Awake it unlocks players, wires native-bridge events
 * and starts the leaderboard login; on Start it sets up notifications and ads, applies the sound
 * setting and loads the main menu. Saved state lives in SingletonPlayerPref, which the handlers
 * read and update. Changes other objects care about (badge count, loaded score, video result) are
 * posted through NotificationCenter. Pausing or quitting schedules a fixed set of reminder
 * notifications, and resuming cancels them, while ad callbacks freeze time and audio while an ad
 * is on screen.
 */
using UnityEngine;
using System;
using AlleTro;

public class AppEventHandler : MonoBehaviour
{
    public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
	public const int FreePlayers = 2;
    public const string UnlockAllProductId = "com.br.RC.Flying.Planes.unlockall";
    public const string NoAdsProductId = "com.br.RC.Flying.Planes.noads";
    public static readonly String[] PlayersProductId = { "primer_player", "segundo_player", "com.br.RC.Flying.Planes.vigilant", "com.br.RC.Flying.Planes.skytrooper" };
	public static readonly String[] Achievements = { "achievement_slow", "achievement_regular", "achievement_fast", "achievement_faster", "achievement_the_fastest" };
	/// <summary>
	/// Thresholds paired by index with Achievements; both arrays must keep the same length, because
	/// OnGameCenterAuth loops over this array and indexes Achievements with the same counter.
	/// </summary>
	public static readonly int[] AchievementPoints = { 600, 1000, 1500, 2000, 2500 };
    
    public static string bundleVersion = "1.0.0";
    public static string bundleId = "com.br.RC.Flying.Planes";
	public static string gameName = "RC Flying Planes Simulator";
    
	private const string PlayhavenAppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
	private const string PlayhavenAppSecret = "YOUR_PLAYHAVEN_APP_SECRET";	
    
    public static Account account = Account.Wellanor;
    public bool FirstAppLaunch { get { return firstAppLauch; } set { firstAppLauch = value; } }
    
    private bool firstAppLauch;
	private bool isiOSorAndroid;
    private Notification message;
	private Notification badgeMessage;
	private Notification scoreMessage;
	private BoolNotification videoMessage;
    /// <summary>
    /// Delays paired by index with NotificationsText; the scheduling loops run over
    /// NotificationsTime.Length, so NotificationsText needs at least as many entries.
    /// </summary>
    private readonly int[] NotificationsTime = new int[]{ 172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000 };
    private readonly string[] NotificationsText = new string[]{ "This is crazy! What is going on?",
                                                                "What?! Someone just beat your high score!",
                                                                "WOOOW! There is some heavy competition, Can you handle it?!",
                                                                "OMG! How did you do that?! Show me your skills!",
                                                                "How is this possible?! Check out!",
                                                                "Hey! Its time to play!",
                                                                "OMG?! Someone just beat your high score!" };
	/// <summary>
	/// Cap on login attempts for a player who has never connected, compared in InitAndroid with the
	/// saved attempt count.
	/// </summary>
	private int maxConnectionAttemps = 1;

    public enum Account
    {
        AlleTro,
        Wellanor,
        Dradarel,
        JalviTra
    };
    
    #region init
	void Awake ()
	{
		FirstAppLaunch = true;
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
		
		Application.targetFrameRate = 60;
		    
        InitIOS();
        InitAndroid();

		// InitIOS and InitAndroid run before this check, so they run on every platform; the flag
		// only gates Start's notification and ad setup, ShowPromotion and the scheduling in
		// OnQuitDialogComplete.
		isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	
		// The first FreePlayers indices are always unlocked; with FreePlayers = 2 that is players
		// 0 and 1.
		for (int i = 0; i < FreePlayers; i++)
		{
			SingletonPlayerPref.Instance.UnlockPlayer(i);
		}

		// Desbloqueo automático todos los player
		for (int i = FreePlayers; i < PlayersProductId.Length; i++)
		{
			SingletonPlayerPref.Instance.UnlockPlayer(i);
		}

		// Marks unlock-all as purchased on every launch, alongside the loop above.
		SingletonPlayerPref.Instance.UnlockAllPurchased = 1;

		// Keeps this object across scene loads, so the subscriptions made here, the Invoke calls
		// from Start and OnLevelWasLoaded outlive the switch to MainMenu.
		DontDestroyOnLoad (gameObject);
	}
	
    private void InitIOS()
	{
		
	}

    private void InitAndroid()
	{		
		Bridge.EnableImmersiveMode();
		
        Bridge.addEventListener("PLAYER_DISCONNECTED");
		Bridge.OnPlayerDisconnected += OnPlayerDisconnected;
		
		Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
		Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
		Bridge.OnGameCenterAuth += OnGameCenterAuth;
		Bridge.OnScoreLoaded += OnScoreLoaded;
        
        // If the bridge already reports a connected player, the authenticated path runs at once
        // instead of waiting for the event.
        if(Bridge.IsPlayerConnected)
        {
            OnGameCenterAuth(true);
        }
		
		// Login starts if the player connected before, or while attempts stay below the cap. With
		// a cap of 1, a never-connected player gets one try (count 0 becomes 1) and later launches
		// skip it. The count is saved before the call.
		int att = SingletonPlayerPref.Instance.PlayerConnectionAttemps;
        if(SingletonPlayerPref.Instance.PlayerConnected == 1 || att < maxConnectionAttemps)
		{
			att = att + 1;
			SingletonPlayerPref.Instance.PlayerConnectionAttemps = att;
			Bridge.initGameCenterManager();
		}
	}
    #endregion
	
	private void Start() 
    {   
		if(isiOSorAndroid)
		{
			Bridge.RequestNotificationPermissions();
			Bridge.CancelAllLocalNotifications();
			Bridge.ApplicationIconBadgeNumber(0);
			Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_NO_OPTIONS");
			Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
			Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
			Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
		}
		
		SetAudioConfig();

        // Both are called by name through Invoke, 3 and 4 seconds after Start, and still fire
        // after the scene load below because this object persists.
        Invoke("ShowPromotion", 3);
        Invoke("InitGameCenter", 4);

		Application.LoadLevel("MainMenu");
	}
	
    private void InitGameCenter()
    {
    }
    
	void OnApplicationPause(bool paused)
	{
	    // On pause, prefs are saved and each reminder is scheduled; on resume, pending reminders
	    // and the icon badge are cleared, so reminders only stay pending while the app is in the
	    // background.
	    if(paused)
		{
			SingletonPlayerPref.Instance.Save();
			for(int i = 0; i < NotificationsTime.Length; ++i)
	        {
				Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
	        }
		}
		else
		{
			Bridge.CancelAllLocalNotifications();
            Bridge.ApplicationIconBadgeNumber(0);
		}
	}
	
    private void OnApplicationQuit()
	{
		SingletonPlayerPref.Instance.Save();
	}
    
    private void OnLevelWasLoaded(int level)
    {
		if(Application.loadedLevelName == "MainMenu")
		{				
		}
		else if(Application.loadedLevelName == "PickPlayer")
		{
			// GameObject.Find only returns active objects, so each of these must exist and be
			// active in PickPlayer, or SetActive is called on null and throws.
			GameObject.Find("Restore").SetActive (false);
			GameObject.Find("NoAds").SetActive (false);
			GameObject.Find("UnlockAll").SetActive (false);
		}
    }
    
    private void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Each Escape release creates a new dialog with its own subscription; only a Yes
			// result quits.
			Dialog d = Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
			
            d.OnComplete += OnQuitDialogComplete;			
		}	
    }
    
    private void OnQuitDialogComplete(bool result)
	{
		if(result)
		{
			if(isiOSorAndroid)
			{
				// Schedules the same reminders as OnApplicationPause before quitting.
				for(int i = 0; i < NotificationsTime.Length; ++i)
		        {
					Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i], true, 1);
		        }
			}
			Application.Quit();
		}
	}
	
    public static bool IsPlayerGameCenterAuthenticated()
    {
        // Reads the saved flag that OnGameCenterAuth sets to 1 and OnPlayerDisconnected resets to
        // 0.
        return SingletonPlayerPref.Instance.PlayerConnected > 0;
    }
    
    /// <summary>
    /// Turns off each BoxCollider that GetComponentsInChildren finds on the panel's active objects;
    /// a null panel does nothing.
    /// </summary>
    public static void DisableAllButtons(GameObject panel)
    {
        if(panel != null)
        {
	        BoxCollider[] cols = panel.GetComponentsInChildren<BoxCollider>();

	        for(int i = 0; i < cols.Length; ++i)
	        {
	            cols[i].enabled = false;
	        }
        }
    }
	
	private void SetAudioConfig()
	{
		// Sound is all-or-nothing: any positive SoundOption gives volume 1, and zero or below
		// mutes.
		bool enable =  SingletonPlayerPref.Instance.SoundOption > 0;
		AudioListener.volume = enable ? 1 : 0;
	}
	
	private void OnApplicationDidBecomeActive()
    {
    }
	
	private void ShowPromotion()
	{
		if(isiOSorAndroid)
		{
			// The interstitial is shown only when NoAdsPurchased is exactly 0.
			if(SingletonPlayerPref.Instance.NoAdsPurchased == 0)
			{
				Bridge.showHZInterstitialAd("main-menu");
			}
		}
	}
	
	private void badgeCountRequestSucceededEvent(int badgeCount)
	{
		// One notification object is created lazily and reused for every post; the count is saved
		// before posting, so listeners read the new value.
		if(badgeMessage == null)
		{
			badgeMessage = new Notification(NotificationType.OnBadgeUpdate);
		}
		
		SingletonPlayerPref.Instance.Badge = badgeCount;
		NotificationCenter.defaultCenter.postNotification(badgeMessage);
	}
	
	private void badgeCountRequestFailedEvent(string error)
	{
	}
	
	private void OnGameCenterAuth(bool resultIsSucceeded)
	{
		if(!resultIsSucceeded)
		{
			return;
		}

		// Setting this makes InitAndroid start login on later launches whatever the attempt count.
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		
		// The request flag is cleared before showing, so the leaderboard opens once per request.
		if(SingletonPlayerPref.Instance.ShouldShowLeaderboard)
		{
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			Bridge.showLeaderboard(LeaderboardId);
		}
		
		Bridge.loadCurrentPlayerScore(LeaderboardId);
		
		// Unlocks each achievement whose threshold the high score reaches; a high score of 1500
		// unlocks the first three (600, 1000, 1500).
		for(int i = 0; i < AchievementPoints.Length; i++)
		{
			if(SingletonPlayerPref.Instance.HighScore >= AchievementPoints[i])
			{
				Bridge.UnlockAchievement(Achievements[i]);
			}
		}
	}
	
	private void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
    {
		if(resultIsSucceeded)
		{
			// Reconciles remote and local scores. Remote 1200 and local 800 set local to 1200 and
			// announce it, and the report test below then fails. Remote 800 and local 1200 skip
			// this block and report 1200.
			if(loadedScore > SingletonPlayerPref.Instance.HighScore)
			{
				SingletonPlayerPref.Instance.HighScore = loadedScore;
				if(scoreMessage == null)
				{
					scoreMessage = new Notification(NotificationType.OnScoreLoaded);
				}
				NotificationCenter.defaultCenter.postNotification(scoreMessage);
			}
			
			if(SingletonPlayerPref.Instance.HighScore > 0 && SingletonPlayerPref.Instance.HighScore > loadedScore)
			{
				Bridge.reportScore(SingletonPlayerPref.Instance.HighScore, LeaderboardId);
			}
		}
    }
	
	private void OnPlayerDisconnected()
	{
		SingletonPlayerPref.Instance.PlayerConnected = 0;
	}
	
	/// <summary>
	/// Show and hide freeze and restore Time.timeScale. Audio pause is only touched when sound is
	/// enabled, which leaves the mute applied by SetAudioConfig alone. Unknown states are ignored.
	/// </summary>
	private void InterstitialAdDisplayListener(string state, string tag)
	{
		if(state.Equals("show"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = true;
			}
			Time.timeScale = 0;
			// Set whenever an interstitial shows, as well as for incentivized ads.
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		}
		else if(state.Equals("hide"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = false;
			}
			Time.timeScale = 1;
		}
		else if(state.Equals("audio_starting"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = true;
			}
		}
		else if(state.Equals("audio_finished"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = false;
			}
		}
	}
	
	/// <summary>
	/// Handles pausing the same way as the interstitial listener, plus the reward outcome: failed
	/// posts videoMessage with false, and incentivized_result_complete posts it with true. The
	/// single BoolNotification is reused, so its value is overwritten before each post.
	/// </summary>
	private void IncentivizedAdDisplayListener(string state, string tag)
	{
		if(state.Equals("show"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = true;
			}
			Time.timeScale = 0;
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		}
		else if(state.Equals("hide"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = false;
			}
			Time.timeScale = 1;
		}
		else if(state.Equals("failed"))
		{
			videoMessage.varBool = false;
			NotificationCenter.defaultCenter.postNotification(videoMessage);
		}
		else if(state.Equals("audio_starting"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = true;
			}
		}
		else if(state.Equals("audio_finished"))
		{
			if(SingletonPlayerPref.Instance.SoundOption > 0)
			{
				AudioListener.pause = false;
			}
		}else if(state.Equals("incentivized_result_complete"))
		{
			videoMessage.varBool = true;
			NotificationCenter.defaultCenter.postNotification(videoMessage);
		}
	}
}
