/*
 * Checks the multiplayer menu on a freshly built menu scene. Sign-in, platform and server
 * reachability are set through static fields before manager.multiplayerEnter runs. The tests then
 * read back the connection state, the per-map room counts, the room slots and the loading panel.
 * Connected is the shared setup for tests that need a joined lobby, and the refresh and exit tests
 * call their manager method after it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests {
	/// <summary>
	/// Signs in before entering, because the entering theory shows that an unsigned Android user is
	/// sent back to the menu instead of connecting.
	/// </summary>
	static MenuScene Connected() {
		MenuScene s = MenuScene.Build();
		Social.localUser.authenticated = true;
		s.manager.multiplayerEnter();
		return s;
	}

	/// <summary>
	/// Reads the Text of a slot child looked up by name; Transform.Find returns null for a missing
	/// child, so a wrong name fails with a null reference rather than an assertion.
	/// </summary>
	static string Text(Transform slot, string child) {
		return slot.Find(child).GetComponent<Text>().text;
	}

	[Fact]
	public void Entering_fills_the_per_map_counts_of_normal_and_speed_rooms() {
		MenuScene s = Connected();
		// Index i holds map i's count, and maps without rooms show an empty string; normal and
		// speed rooms of the same map are counted in separate arrays.
		Assert.Equal(new[] { "Players: 3", "", "Players: 5", "" }, Array.ConvertAll(s.menu.online_mp, t => t.text));
		Assert.Equal(new[] { "Players: 2", "", "", "" }, Array.ConvertAll(s.menu.online_mpsp, t => t.text));
	}

	[Fact]
	public void Start_clears_the_spectator_room_and_entering_signed_in_connects_to_the_lobby() {
		MenuScene s = MenuScene.Build();
		Globals.MP_SpectatorViewRoom = "bhop_cave";
		Globals.MP_SpectatorViewMap = "bhop_cave";
		// One frame lets the scene's Start run, which is where the spectator room and map are
		// expected to be cleared.
		Engine.Frame(MapScene.Step);
		Assert.Equal("", Globals.MP_SpectatorViewRoom);
		Assert.Equal("", Globals.MP_SpectatorViewMap);

		Social.localUser.authenticated = true;
		s.manager.multiplayerEnter();
		Assert.True(PhotonNetwork.connected);
		Assert.False(s.manager.loading_panel.activeSelf);
	}

	/// <summary>
	/// Rows: an unsigned Android user never connects; the editor connects without sign-in when the
	/// server answers; being signed in is not enough when the server does not answer.
	/// </summary>
	[Theory]
	[InlineData(false, RuntimePlatform.Android, true, false)]
	[InlineData(false, RuntimePlatform.WindowsEditor, true, true)]
	[InlineData(true, RuntimePlatform.Android, false, false)]
	public void Entering_goes_back_to_the_menu_unless_signed_in_or_in_the_editor_and_the_server_answers(bool signedIn, RuntimePlatform platform, bool reachable, bool connects) {
		MenuScene s = MenuScene.Build();
		Social.localUser.authenticated = signedIn;
		Application.platform = platform;
		PhotonServer.reachable = reachable;
		s.manager.multiplayerEnter();
		Assert.Equal(connects, PhotonNetwork.connected);
		// Going back to "menu" loads the scene anew, which destroys this one's objects.
		Assert.Equal(connects, (bool)s.manager);
	}

	[Fact]
	public void Refresh_makes_one_slot_per_room_in_place_of_the_old_ones() {
		MenuScene s = Connected();
		s.manager.multiplayerRefresh();
		// The first refresh's slots are kept so that the second refresh can be shown to destroy
		// them.
		GameObject[] old = s.manager.mp_slots;
		// Removing the first room leaves two, so the second refresh must produce exactly two
		// slots.
		PhotonServer.rooms.RemoveAt(0);
		s.manager.multiplayerRefresh();

		GameObject[] slots = s.manager.mp_slots;
		// Unity's bool conversion gives false for a destroyed object, which is how destruction is
		// checked.
		Assert.All(old, o => Assert.False((bool)o));
		// The same array, not a copy, is handed to the map search, so both see the new slots.
		Assert.Same(slots, s.manager.mapsearch_h.maps_panel);
		Assert.Equal(new[] { "bhop_cave_speed", "bhop_india" }, Array.ConvertAll(slots, o => o.name));
		Transform slot = slots[0].transform;
		Assert.Same(s.manager.content_slot, slot.parent);
		Assert.Equal("bhop_cave_speed", Text(slot, "room_name"));
		Assert.Equal("2/10", Text(slot, "room_play"));
		// The map text object is renamed to the map key.
		Assert.Equal("bhop_cave", Text(slot, "bhop_cave"));
		Assert.Same(s.manager.MPMap_sprites[3], slot.Find("Image").GetComponent<Image>().sprite);
		Assert.False(s.manager.loading_panel.activeSelf);
	}

	[Fact]
	public void Exit_disconnects_and_hides_the_loading_panel() {
		MenuScene s = Connected();
		// The panel is shown first so that the later assertion proves Exit hides it.
		s.manager.loading_panel.SetActive(true);
		s.manager.multiplayerExit();
		Assert.False(PhotonNetwork.connected);
		Assert.False(s.manager.loading_panel.activeSelf);
	}
}
