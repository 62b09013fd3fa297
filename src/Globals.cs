using UnityEngine;

/// <summary>
/// Game-wide state kept between scenes: the mode, the run's flags and time, ads, and the
/// multiplayer spectator settings.
/// </summary>
public static class Globals {
	public static bool isSpeedrun = false;
	public static bool Dead = false;
	public static bool Finish = false;
	public static float Time = 0.0f;
	public static string LastLevel = string.Empty;

	public static int adCount = 0;
	public static bool noAds = false;
	public static bool haveInternet = false;

	public static bool isMP_SpectatorHost = false;
	public static int status_last = 0;
	public static string MP_SpectatorViewRoom = string.Empty;
	public static string MP_SpectatorViewMap = string.Empty;

	/// <summary>
	/// Adds a reward to the player's BP balance kept in PlayerPrefs.
	/// </summary>
	public static void receivePoints(int points) {
		PlayerPrefs.SetInt("BP", PlayerPrefs.GetInt("BP") + points);
		PlayerPrefs.Save();
	}
}
