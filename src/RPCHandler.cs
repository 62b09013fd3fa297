using UnityEngine;

/// <summary>
/// Sends the local player's run to the other copies of this player. Each receiving copy keeps
/// what a spectator is shown: the run's time, whether it runs, the speed, and that the player is
/// watching an ad.
/// </summary>
public class RPCHandler : Photon.MonoBehaviour {
	public float spectator_time = 0.0f;
	public bool isRunning = false;
	public float spectator_speed = 0.0f;
	public bool isWatchingAd = false;

	public void TimeStart(float time) {
		photonView.RPC("RPC_TimeStart", PhotonTargets.Others, time);
	}

	public void TimeStop(float time) {
		photonView.RPC("RPC_TimeStop", PhotonTargets.Others, time);
	}

	public void SyncSpeed(float speed) {
		photonView.RPC("RPC_SyncSpeed", PhotonTargets.Others, speed);
	}

	public void WantForShow() {
		photonView.RPC("RPC_WantForShow", PhotonTargets.Others);
	}

	[PunRPC]
	private void RPC_TimeStart(float time) {
		spectator_time = time;
		isRunning = true;
	}

	[PunRPC]
	private void RPC_TimeStop(float time) {
		spectator_time = time;
		isRunning = false;
	}

	[PunRPC]
	private void RPC_SyncSpeed(float speed) {
		spectator_speed = speed;
	}

	[PunRPC]
	private void RPC_WantForShow() {
		isWatchingAd = true;
	}
}
