// The start: one session of the game on an Android phone. It does the host's part only: the
// scenes' objects, the frames, the user's keys and answers, and what the phone would raise.
using System;
using System.Linq;
using AlleTro;
using UnityEngine;

// Set first, so the Android banner built with MainMenu keeps itself shown.
Application.platform = RuntimePlatform.Android;
// The builder is only stored here; it runs whenever Application.LoadLevel loads that name.
Engine.AddScene("MainMenu", () =>
{
	new GameObject("Title").AddComponent<OscillateInPosition>();
	new GameObject("AndroidBanner").AddComponent<ObjectActivationByDevice>().androidActivation = true;
});
Engine.AddScene("PickPlayer", () =>
{
	new GameObject("Restore");
	new GameObject("NoAds");
	new GameObject("UnlockAll");
});
Engine.AddScene("Game", () =>
{
	GameObject logic = new GameObject("GameLogic");
	BuildingPool buildings = logic.AddComponent<BuildingPool>();
	// There is one prefab, so all five pooled clones are named Building(Clone), which is the name
	// Play filters on.
	buildings.BuildingPrefabs = new[] { new GameObject("Building") };
	buildings.PoolSize = 5;
	AtrezzoPool props = logic.AddComponent<AtrezzoPool>();
	props.AtrezzoPrefabs = new[] { new GameObject("Tree"), new GameObject("Antenna") };
	props.PositionForAtrezzo = new[] { -6, 0, 6 }.Select(x => new GameObject("Spawn") { transform = { position = new Vector3(x, 10, 95) } }.transform).ToArray();
	props.PoolSize = 8;
	props.Buildings = buildings;
});

Say("Launch");
// Made outside any scene; the tests expect it to outlive LoadLevel and to load MainMenu within the
// first second.
new GameObject("AppEventHandler").AddComponent<AppEventHandler>();
Say("Signed in: " + AppEventHandler.IsPlayerGameCenterAuthenticated());
// The stub bridge raises "show" as soon as the promotion is asked for, so the game is already
// frozen when the next report prints.
Engine.Run(3);
Say("Promotion ad on screen after 3 s: time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
Bridge.InterstitialAdDisplayListenerDelegate("hide", "main-menu");
Say("Ad closed: time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
Say("MainMenu: title at " + GameObject.Find("Title").transform.position + ", Android banner shown: " + (GameObject.Find("AndroidBanner") != null));

Application.LoadLevel("PickPlayer");
Say("PickPlayer: any of Restore, NoAds and UnlockAll shown: " + ((GameObject.Find("Restore") ?? GameObject.Find("NoAds") ?? GameObject.Find("UnlockAll")) != null));

Application.LoadLevel("Game");
Play(20);
// Destroying the player stops props being placed, and play again starts placing them anew.
foreach (NotificationType note in new[] { NotificationType.OnPlayerDestroyed, NotificationType.OnPressedPlayAgain })
{
	Say(note.ToString());
	NotificationCenter.defaultCenter.postNotification(new Notification(note));
	Play(8);
}

Say("The app goes to the background");
Engine.Pause(true);
Say("The app comes back");
Engine.Pause(false);
Say("Back key");
// A released key lasts one frame, so one frame lets the handler open the quit dialog; answering
// yes quits, which stops any further Engine.Run.
Engine.ReleaseKey(KeyCode.Escape);
Engine.Run(Engine.FrameTime);
Dialog.Shown.Answer(true);
Say("Quit");

static void Play(int seconds)
{
	// Runs in whole two-second steps: 20 gives ten reports, and 7 would still run four steps,
	// eight seconds.
	for (int second = 0; second < seconds; second += 2)
	{
		Engine.Run(2);
		Say("Game at " + Time.time.ToString("F0") + " s");
		// Keeps only props placed on a building; the buildings and the props still waiting
		// directly under GameLogic are skipped.
		foreach (Transform prop in GameObject.Find("GameLogic").GetComponentsInChildren<Transform>().Where(t => t.parent != null && t.parent.gameObject.name == "Building(Clone)"))
		{
			Console.WriteLine("   " + prop.gameObject.name + " at " + prop.position + " on the building at z " + prop.parent.position.z.ToString("F1"));
		}
	}
}

static void Say(string line)
{
	Console.WriteLine("== " + line);
}
