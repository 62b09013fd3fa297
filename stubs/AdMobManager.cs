// Stand-in for the ad service's manager: GameOver shows an interstitial, here counted and printed.
// Ads stay on unless the game's own Globals.noAds is set; nothing here buys them off.
using UnityEngine;

public class AdMobManager : MonoBehaviour {
	public int interstitials = 0;

	public void GameOver() {
		interstitials++;
		print("(interstitial ad)");
	}
}
