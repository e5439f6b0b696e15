/*
 * Builds the Game scene's building and prop pools under GameLogic before each test and drives them
 * with Engine.Run. It checks prop placement, the building loop, the title's oscillation and
 * device-based visibility. Unplaced props are direct children of GameLogic, while a placed prop
 * hangs from a building; that is how PlacedProps tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

public class GameTests
{
	private readonly GameObject logic;
	private readonly BuildingPool buildings;

	public GameTests()
	{
		Engine.Reset();
		logic = new GameObject("GameLogic");
		buildings = logic.AddComponent<BuildingPool>();
		buildings.BuildingPrefabs = new[] { new GameObject("Building") };
		buildings.PoolSize = 5;
		AtrezzoPool props = logic.AddComponent<AtrezzoPool>();
		props.AtrezzoPrefabs = new[] { new GameObject("Tree"), new GameObject("Antenna") };
		props.PositionForAtrezzo = new[] { -6, 0, 6 }.Select(x => new GameObject("Spawn") { transform = { position = new Vector3(x, 10, 95) } }.transform).ToArray();
		props.PoolSize = 6;
		props.Buildings = buildings;
	}

	private Transform[] PlacedProps()
	{
		return logic.GetComponentsInChildren<Transform>().Where(t => t.parent != null && t.parent != logic.transform).ToArray();
	}

	private static void Post(NotificationType type)
	{
		NotificationCenter.defaultCenter.postNotification(new Notification(type));
	}

	[Fact]
	public void PropsArePlacedOnTheBuildingInFrontAndMoveWithIt()
	{
		Engine.Run(1);
		// Children come in creation order: five buildings from Start, then six props alternating
		// the two prefabs.
		Assert.Equal(new[] { "Tree(Clone)", "Antenna(Clone)", "Tree(Clone)", "Antenna(Clone)", "Tree(Clone)", "Antenna(Clone)" }, logic.transform.children.Skip(5).Select(t => t.gameObject.name));
		while (PlacedProps().Length == 0)
		{
			Engine.Run(Engine.FrameTime);
		}
		Assert.InRange(Time.time, 2, 3);
		Transform prop = PlacedProps()[0];
		Assert.Same(buildings.GetLastBuilding().transform, prop.parent);
		// The prop is placed at the spawn z of 95 on the front building; one second at 20 per
		// second brings it to 75.
		Assert.Equal(95, prop.position.z);
		Assert.InRange(prop.localScale.x, 0.4f, 0.7f);
		Engine.Run(1);
		Assert.Equal(75, prop.position.z);
		// At y -51 the prop is expected to be put away within one frame.
		prop.position = new Vector3(0, -51, 50);
		Engine.Run(Engine.FrameTime);
		Assert.False(prop.gameObject.activeSelf);
	}

	[Fact]
	public void EveryPropAndSpawnPointCanBePickedAndPlayAgainRunsOneChain()
	{
		Engine.Run(1);
		bool lastPickedFirst = false;
		HashSet<float> spawnPoints = new HashSet<float>();
		for (int round = 0; round < 10; round++)
		{
			Post(NotificationType.OnPressedPlayAgain);
			Transform lastProp = logic.transform.children.Last();
			Engine.Run(3);
			Assert.InRange(PlacedProps().Length, 1, 2);
			// Over ten restarts, the newest pool prop must come first at least once and all three
			// spawn x values must appear.
			lastPickedFirst |= PlacedProps().OrderBy(t => t.position.z).First() == lastProp;
			spawnPoints.UnionWith(PlacedProps().Select(t => t.position.x));
		}
		Assert.True(lastPickedFirst);
		Assert.Equal(3, spawnPoints.Count);
	}

	[Fact]
	public void PlacingStopsOnceThePlayerIsDestroyedStartsAgainOnPlayAgainAndSkipsAFullPool()
	{
		Engine.Run(10);
		Post(NotificationType.OnPlayerDestroyed);
		// With the player destroyed, 14 s lets every placed prop leave; play again adds no
		// objects, so there are still five plus six.
		Engine.Run(14);
		Assert.Empty(PlacedProps());
		Post(NotificationType.OnPressedPlayAgain);
		Assert.Equal(5 + 6, logic.transform.children.Count);
		Engine.Run(3);
		Assert.NotEmpty(PlacedProps());
		// With every prop active the pool is full, and four more seconds must pass without an
		// error.
		logic.transform.children.ForEach(t => t.gameObject.SetActive(true));
		Engine.Run(4);
	}

	[Fact]
	public void BuildingsComeRoundAgainInFront()
	{
		Engine.Run(2);
		// Each building moves 40 in 2 s. The one at 0 passes -30, jumps 150 to 110 and becomes the
		// last; those at 30 to 120 reach -10 to 80.
		Assert.Equal(new float[] { 110, -10, 20, 50, 80 }, logic.transform.children.Take(5).Select(t => t.position.z));
		Assert.Same(logic.transform.children[0], buildings.GetLastBuilding().transform);
	}

	[Fact]
	public void OscillationFollowsAmplitudeAndFrequencySinceStart()
	{
		Engine.Run(1);
		OscillateInPosition title = new GameObject("Title") { transform = { position = new Vector3(1, 5, 2) } }.AddComponent<OscillateInPosition>();
		title.Amplitude = 2;
		title.Frequency = 3;
		Engine.Run(0.5f);
		Vector3 position = title.transform.position;
		// Start runs in the first frame at time 1, and Time.time advances after each Update, so
		// the 32nd Update sees 0.5 minus one frame.
		Assert.Equal(5 + 2 * Math.Sin(3 * (0.5 - Engine.FrameTime)), position.y, 4);
		Assert.Equal((1, 2), (position.x, position.z));
	}

	[Fact]
	public void DeviceFlagsDecideOnIOSAndAndroidActivationElsewhere()
	{
		Device.generation = DeviceGeneration.iPhone6;
		// On iOS the current device's flag decides, another device's flag does not, and an unknown
		// generation stays shown; elsewhere only androidActivation counts.
		Assert.False(ShownOn(RuntimePlatform.IPhonePlayer, banner => banner.iPhone6 = false));
		Assert.True(ShownOn(RuntimePlatform.IPhonePlayer, banner => banner.iPad2Gen = false));
		Device.generation = DeviceGeneration.Unknown;
		Assert.True(ShownOn(RuntimePlatform.IPhonePlayer, banner => { }));
		Assert.False(ShownOn(RuntimePlatform.Android, banner => banner.iPhone6 = true));
		Assert.True(ShownOn(RuntimePlatform.Android, banner => banner.androidActivation = true));
	}

	private static bool ShownOn(RuntimePlatform platform, Action<ObjectActivationByDevice> set)
	{
		Application.platform = platform;
		ObjectActivationByDevice banner = new GameObject("Banner").AddComponent<ObjectActivationByDevice>();
		set(banner);
		// One frame lets the banner act before its state is read.
		Engine.Run(Engine.FrameTime);
		return banner.gameObject.activeSelf;
	}
}
