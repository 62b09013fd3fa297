// Stand-in for the leaderboard service's client: it keeps and prints the leaderboard it is asked to show.
using System;

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public string shownBoard;

		public void ShowLeaderboardUI(string leaderboardId) {
			shownBoard = leaderboardId;
			Console.WriteLine("leaderboard shown: " + leaderboardId);
		}
	}
}
