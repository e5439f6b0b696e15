/*
 * Reads and writes the player's saved values through PlayerPrefs on each access, so nothing is
 * cached here, and Save flushes them to disk. The two bool fields are not stored and last only for
 * the session.
 */
using UnityEngine;

/// <summary>
/// The player's saved values, each kept in PlayerPrefs under its own name, and the flags of the
/// session.
/// </summary>
public class SingletonPlayerPref
{
	public static readonly SingletonPlayerPref Instance = new SingletonPlayerPref();

	public bool ShouldShowLeaderboard;
	public bool VideoRewardShown;

	public int HighScore { get { return PlayerPrefs.GetInt("HighScore", 0); } set { PlayerPrefs.SetInt("HighScore", value); } }
	/// <summary>
	/// When unset, SoundOption reads 1 and the rest read 0, so a fresh install has sound on and
	/// nothing bought.
	/// </summary>
	public int SoundOption { get { return PlayerPrefs.GetInt("SoundOption", 1); } set { PlayerPrefs.SetInt("SoundOption", value); } }
	public int PlayerConnected { get { return PlayerPrefs.GetInt("PlayerConnected", 0); } set { PlayerPrefs.SetInt("PlayerConnected", value); } }
	public int PlayerConnectionAttemps { get { return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0); } set { PlayerPrefs.SetInt("PlayerConnectionAttemps", value); } }
	public int NoAdsPurchased { get { return PlayerPrefs.GetInt("NoAdsPurchased", 0); } set { PlayerPrefs.SetInt("NoAdsPurchased", value); } }
	public int UnlockAllPurchased { get { return PlayerPrefs.GetInt("UnlockAllPurchased", 0); } set { PlayerPrefs.SetInt("UnlockAllPurchased", value); } }
	public int Badge { get { return PlayerPrefs.GetInt("Badge", 0); } set { PlayerPrefs.SetInt("Badge", value); } }

	public void UnlockPlayer(int index)
	{
		// Stored as Player plus the index, so 3 gives Player3, set to 1.
		PlayerPrefs.SetInt("Player" + index, 1);
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}
}
