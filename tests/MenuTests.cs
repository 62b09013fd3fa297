using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests {
	[Fact]
	public void Entering_fills_the_per_map_counts_of_normal_and_speed_rooms() {
		MenuScene s = MenuScene.Build();
		Social.localUser.authenticated = true;
		s.manager.multiplayerEnter();

		Assert.Equal(new[] { "Players: 3", "", "Players: 5", "" }, System.Array.ConvertAll(s.menu.online_mp, t => t.text));
		Assert.Equal(new[] { "Players: 2", "", "", "" }, System.Array.ConvertAll(s.menu.online_mpsp, t => t.text));
	}
}
