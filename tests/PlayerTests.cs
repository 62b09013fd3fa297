/*
 * Drives the player controller on a freshly built bhop_cave map scene. PlayerPrefs keys choose the
 * controls and skin before Spawn, and touches, clicks, joystick axes and gyro attitude set on
 * static input fields are consumed by Engine.Frame or MapScene.Run. Started is the common path and
 * ends with one Began touch that unfreezes time. The order is build, settings, Spawn, touch,
 * because Spawn reads the settings and time stays frozen until the touch.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class PlayerTests {
	/// <summary>
	/// Touches sit at a fixed height of 300, so only x picks the screen region: the tests use 100
	/// for the side and 640 for the middle strip, and the deltas carry the drag.
	/// </summary>
	static Touch Finger(TouchPhase phase, float x, float dx = 0.0f, float dy = 0.0f) {
		return new Touch { phase = phase, position = new Vector2(x, 300.0f), deltaPosition = new Vector2(dx, dy) };
	}

	// Builds the map scene, turns the given settings on, spawns, and starts the run with a touch.
	static MapScene Started(bool speedrun, params string[] settingsOn) {
		MapScene s = MapScene.Build("bhop_cave", speedrun);
		foreach (string key in settingsOn) {
			PlayerPrefs.SetInt(key, 1);
		}
		s.Spawn();
		Input.touches = new[] { Finger(TouchPhase.Began, 100.0f) };
		Engine.Frame(MapScene.Step);
		// Clearing the touches keeps the Began touch from being seen again in later frames.
		Input.touches = new Touch[0];
		return s;
	}

	static void AssertTilt(float degrees, Camera cam) {
		Quaternion expected = Quaternion.Euler(degrees, 0.0f, 0.0f);
		Quaternion actual = cam.transform.localRotation;
		// A rotation about X alone has zero y and z components, so comparing x and w to three
		// decimals pins the angle.
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.w, actual.w, 3);
	}

	[Fact]
	public void Spawn_applies_the_settings_and_the_map_and_freezes_time_until_the_first_touch() {
		MapScene s = MapScene.Build("bhop_cave", false);
		PlayerPrefs.SetInt("showFPS", 1);
		s.Spawn();
		BHopController p = s.player;

		Assert.True(p.handsKnife.activeSelf);
		Assert.Equal(new[] { p.knife_invset[4], p.gloves_invset[2] }, p.knife_vis.materials);
		Assert.True(p.countFPS.activeSelf);
		Assert.True(p.speedText.gameObject.activeSelf);
		Assert.True(p.useButtons_panel.activeSelf);
		Assert.False(p.useJoystick_panel.activeSelf);
		Assert.Equal("LEADERBOARD_ID_BHOP_CAVE", p.mapIdentificator);
		// baseTime 46 and mapCoef 25 are the bhop_cave values that the reward tests below build
		// on.
		Assert.Equal(46, p.baseTime);
		Assert.Equal(25.0f, p.mapCoef);
		Assert.True(p.startText.activeSelf);
		// Time counts as frozen here while timeScale is below 0.001.
		Assert.True(Time.timeScale < 0.001f);
	}

	[Fact]
	public void Spawn_in_speedrun_with_both_controls_and_a_two_mesh_skin() {
		MapScene s = MapScene.Build("bhop_cave", true);
		PlayerPrefs.SetInt("useJoystick", 1);
		PlayerPrefs.SetInt("curr_invID", 22);
		s.Spawn();
		BHopController p = s.player;

		Assert.True(p.useJoystick_panel.activeSelf);
		Assert.False(p.useButtons_panel.activeSelf);
		// In speedrun the map coefficient is divided by three, so 25 becomes 8.333.
		Assert.Equal(25.0 / 3, p.mapCoef, 3);
		Assert.True(p.handsGlock18.activeSelf);
		// Skin 22 uses two meshes: knife_invset[21], one below the ID, goes on the first and the
		// gloves material on the second.
		Assert.Same(p.knife_invset[21], p.glock18_vis1.materials[0]);
		Assert.Same(p.gloves_invset[2], p.glock18_vis2.materials[0]);
	}

	[Fact]
	public void The_first_touch_starts_the_run_and_a_spectator_host_reports_it() {
		MapScene s = MapScene.Build("bhop_cave", false);
		// Buttons are turned off here, and the touch still starts the run.
		PlayerPrefs.SetInt("useButtons", 0);
		Globals.isMP_SpectatorHost = true;
		s.Spawn();
		// Half a second without touches leaves the start text up and the host not running, so
		// passing time alone starts nothing.
		s.Run(0.5f);
		Assert.True(s.player.startText.activeSelf);
		Assert.False(s.playerThere.RPC_Handler.isRunning);

		Input.touches = new[] { Finger(TouchPhase.Began, 100.0f) };
		Engine.Frame(MapScene.Step);
		Assert.False(s.player.startText.activeSelf);
		Assert.Equal(1.0f, Time.timeScale);
		// Once running, the host's last reported status becomes 1.
		Assert.Equal(1, Globals.status_last);
		Assert.True(s.playerThere.RPC_Handler.isRunning);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, false)]
	[InlineData(RuntimePlatform.WindowsEditor, true)]
	public void A_left_click_starts_the_run_only_in_the_windows_editor(RuntimePlatform platform, bool starts) {
		MapScene s = MapScene.Build("bhop_cave", false);
		s.Spawn();
		Application.platform = platform;
		// Only the click is given, with no touch, so the outcome depends on the platform alone.
		Input.leftButtonDown = true;
		Engine.Frame(MapScene.Step);
		Assert.Equal(starts, !s.player.startText.activeSelf);
	}

	[Fact]
	public void Buttons_turn_and_gain_speed_in_the_air_and_a_landing_jumps_with_a_footstep() {
		MapScene s = Started(false);
		BHopController p = s.player;
		// The held touch with rightStrafeOn jumps and turns right; forward.x above 0.7 means a
		// turn of more than about 44 degrees.
		p.AddTouch();
		p.rightStrafeOn();
		s.Run(0.3f);
		Assert.True(p.transform.forward.x > 0.7f);
		Assert.True(p.speed > 5.5f);
		// No footstep plays while the player is airborne.
		Assert.Null(p.audio_source.lastPlayed);

		// With two touches the last one picks the turn, whatever the buttons say.
		p.AddTouch();
		p.lastTouch(1);
		s.Run(0.3f);
		// Turning back makes forward.x fall below 0.2 within 0.3 s.
		Assert.True(p.transform.forward.x < 0.2f);

		// The landing, about 0.7 s after the jump, resets the speed and jumps again.
		s.Run(0.2f);
		Assert.True(p.speed < 5.0f);
		Assert.True(p.transform.position.y > 0.3f);
		Assert.Same(p.footsteps_def, p.audio_source.lastPlayed);
	}

	[Fact]
	public void In_speedrun_a_landing_keeps_the_speed() {
		MapScene s = Started(true);
		s.player.AddTouch();
		// 0.95 s covers the landing near 0.7 s and the jump that follows it.
		s.Run(0.95f);
		Assert.True(s.player.transform.position.y > 0.0f);
		Assert.True(s.player.speed > 4.9f);
	}

	[Fact]
	public void The_joystick_turns_and_gains_speed_and_its_button_jumps() {
		MapScene s = Started(false, "useJoystick");
		BHopController p = s.player;
		CrossPlatformInputManager.SetAxis("Horizontal", -1.0f);
		s.Run(0.3f);
		// The axis turns the player without jumping, so the player stays on the ground.
		Assert.Equal(0.0f, p.transform.position.y);
		Assert.True(p.transform.forward.x < -0.7f);

		p.joystickJump();
		s.Run(0.3f);
		Assert.True(p.transform.position.y > 0.5f);
		// Speed passes 5.5 only after the jump, as in the button test where speed grows in the
		// air.
		Assert.True(p.speed > 5.5f);
	}

	[Fact]
	public void A_vertical_drag_in_the_middle_strip_tilts_the_camera_up_to_90_degrees() {
		MapScene s = Started(false, "useSwipe");
		// An upward drag of 30 in one 0.02 s frame is expected to give a 28 degree tilt.
		Input.touches = new[] { Finger(TouchPhase.Moved, 640.0f, 0.0f, 30.0f) };
		Engine.Frame(0.02f);
		AssertTilt(28.0f, s.player.main_cam);

		// A drag of -3000 stops at the 90 degree limit instead of going past it.
		Input.touches = new[] { Finger(TouchPhase.Moved, 640.0f, 0.0f, -3000.0f) };
		Engine.Frame(0.02f);
		AssertTilt(90.0f, s.player.main_cam);
	}

	[Fact]
	public void In_speedrun_an_outward_side_drag_raises_the_turn_rate_until_the_touch_ends() {
		MapScene s = Started(true, "useSwipe");
		// A dx of -100 at x 100 moves toward the near edge, which raises rotQ from 1.0 to 1.2.
		Input.touches = new[] { Finger(TouchPhase.Moved, 100.0f, -100.0f) };
		Engine.Frame(0.02f);
		Assert.Equal(1.2f, s.player.rotQ, 3);

		Input.touches = new[] { Finger(TouchPhase.Ended, 100.0f) };
		Engine.Frame(0.02f);
		Assert.Equal(1.0f, s.player.rotQ);
	}

	[Fact]
	public void The_gyro_tilts_the_camera_when_swipe_is_off() {
		MapScene s = Started(false, "useGyro");
		// An attitude of 10 degrees about X yields a 20 degree camera tilt.
		Input.gyro.attitude = Quaternion.Euler(10.0f, 0.0f, 0.0f);
		Engine.Frame(MapScene.Step);
		AssertTilt(20.0f, s.player.main_cam);
	}

	[Fact]
	public void The_hud_shows_the_time_and_speed_and_the_speed_goes_to_the_other_copies() {
		MapScene s = Started(false);
		s.Run(1.0f);
		BHopController p = s.player;
		Assert.True(Globals.Time > 0.9f);
		// secondsText has the form "<seconds> s", and the 0.05 tolerance allows for rounding in
		// the text.
		Assert.True(Math.Abs(Globals.Time - float.Parse(p.secondsText.text.Replace(" s", ""))) < 0.05f);
		Assert.Equal("Speed: " + p.speed.ToString("F"), p.speedText.text);
		// The spectator copy receives exactly the same speed value.
		Assert.Equal(p.speed, s.playerThere.RPC_Handler.spectator_speed);
	}

	[Fact]
	public void Death_shows_the_death_screen_and_the_chat_and_freezes_time() {
		MapScene s = Started(false);
		s.Hit(s.deadly);
		Assert.True(Globals.Dead);
		Assert.True(s.player.deadScreen.activeSelf);
		Assert.True(s.chatPanel.activeSelf);
		Assert.True(Time.timeScale < 0.001f);
		// Each death adds one to adCount.
		Assert.Equal(1, Globals.adCount);
	}

	[Fact]
	public void The_ninth_death_shows_the_interstitial_behind_the_black_screen_and_resets_the_count() {
		MapScene s = Started(false);
		BHopController p = s.player;
		// Starting at 8, this death would bring the count to 9, which shows the ad and resets the
		// count to 0.
		Globals.adCount = 8;
		s.Hit(s.deadly);
		Assert.Equal(1, p.admob_manager.interstitials);
		Assert.Equal(0, Globals.adCount);
		Assert.True(s.playerThere.RPC_Handler.isWatchingAd);
		Assert.True(p.blackScreen.activeSelf);
		Assert.False(p.deadScreen.activeSelf);

		// Within 3 s the black screen gives way to the death screen and the chat.
		s.Run(3.0f);
		Assert.False(p.blackScreen.activeSelf);
		Assert.True(p.deadScreen.activeSelf);
		Assert.True(s.chatPanel.activeSelf);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void No_interstitial_with_no_ads_or_without_internet(bool noAds, bool internet) {
		MapScene s = Started(false);
		Globals.adCount = 8;
		Globals.noAds = noAds;
		Globals.haveInternet = internet;
		s.Hit(s.deadly);
		Assert.Equal(0, s.player.admob_manager.interstitials);
		Assert.Equal(9, Globals.adCount);
		Assert.True(s.player.deadScreen.activeSelf);
	}

	[Fact]
	public void Finish_keeps_the_best_time_ranks_up_pays_the_reward_and_reports_the_score() {
		MapScene s = Started(false);
		BHopController p = s.player;
		// 40.123 s is stored as a best of 40.12 and reported as 40123 ms.
		Globals.Time = 40.123f;
		s.Hit(s.finish);
		Assert.True(p.finishScreen.activeSelf);
		Assert.Equal(40.12f, PlayerPrefs.GetFloat("bhop_cave"));
		Assert.Equal("40.12 s", p.besttimeUI.text);
		Assert.Equal(1, PlayerPrefs.GetInt("rank"));
		// Under the base time of 46 s: 25 * 1.25 + 46 / 100 * 10.
		Assert.Equal("You earned: 35 BP", p.rewardUI.text);
		// The formula gives 35.85 and 35 is paid, so the fraction is dropped.
		Assert.Equal(35, PlayerPrefs.GetInt("BP"));
		Assert.Equal(40123L, Social.scores["LEADERBOARD_ID_BHOP_CAVE"]);
	}

	[Theory]
	[InlineData(false, "bhop_cave", "bhop_cave_sp", "LEADERBOARD_ID_BHOP_CAVE")]
	[InlineData(true, "bhop_cave_sp", "bhop_cave", "LEADERBOARD_ID_SPEED_BHOP_CAVE")]
	public void The_best_time_is_kept_per_mode_and_replaced_only_when_beaten(bool speedrun, string best, string otherBest, string board) {
		MapScene s = Started(speedrun);
		float[] bests = new float[3];
		float[] times = { 50.0f, 60.0f, 45.0f };
		// Each pass restarts with SStart and finishes at a set time; 60 does not beat 50, but 45
		// does.
		for (int i = 0; i < 3; i++) {
			s.player.SStart();
			Globals.Time = times[i];
			s.Hit(s.finish);
			bests[i] = PlayerPrefs.GetFloat(best);
		}
		Assert.Equal(new[] { 50.0f, 50.0f, 45.0f }, bests);
		// Normal and speedrun bests live under separate keys, bhop_cave and bhop_cave_sp.
		Assert.Equal(0.0f, PlayerPrefs.GetFloat(otherBest));
		// rank counts every finish, beaten or not, which makes three here.
		Assert.Equal(3, PlayerPrefs.GetInt("rank"));
		Assert.Equal(45000L, Social.scores[board]);
		// Only one board is posted to, and the last score on it is 45000.
		Assert.Single(Social.scores);
	}

	/// <summary>
	/// The tier limit is a fifth over 46 s, which is 55.2 s: 50 falls under it and pays 23, while
	/// 60 is beyond it and pays 17.
	/// </summary>
	[Theory]
	[InlineData(50.0f, 23)]
	[InlineData(60.0f, 17)]
	public void The_reward_pays_the_middle_tier_under_a_fifth_over_the_base_time_and_the_slowest_beyond(float time, int reward) {
		MapScene s = Started(false);
		Globals.Time = time;
		s.Hit(s.finish);
		Assert.Equal(reward, PlayerPrefs.GetInt("BP"));
	}

	[Fact]
	public void A_teleport_pad_moves_the_player_to_its_destination_before_the_next_move() {
		MapScene s = MapScene.Build("bhop_cave", false);
		s.Spawn();
		// The hit alone does not move the player; the move happens in the following frame.
		s.Hit(s.teleport);
		Assert.Equal(0.0f, s.player.transform.position.x);

		Engine.Frame(MapScene.Step);
		Assert.Equal(20.0f, s.player.transform.position.x, 3);
		Assert.Equal(40.0f, s.player.transform.position.z, 3);
		// At the destination the player also faces along +x.
		Assert.Equal(1.0f, s.player.transform.forward.x, 3);
	}

	[Fact]
	public void A_slash_knocks_up_the_player_in_front_and_shows_its_hit_splash_for_a_second() {
		MapScene s = Started(false);
		s.player.Slash();
		// The target in front is raised to y 1 and its splash is shown.
		Assert.Equal(1.0f, s.otherOwn.transform.position.y);
		Assert.True(s.otherOwn.hit_splash.activeSelf);

		// The splash lasts about one second: still on at 0.9 s and off at 1.1 s.
		s.Run(0.9f);
		Assert.True(s.otherOwn.hit_splash.activeSelf);
		s.Run(0.2f);
		Assert.False(s.otherOwn.hit_splash.activeSelf);
	}

	[Fact]
	public void A_slash_with_nobody_within_two_units_sends_nothing() {
		MapScene s = Started(false);
		// At 2.5 units ahead the other player is beyond the two-unit reach.
		s.other.transform.position = new Vector3(0.0f, 0.0f, 2.5f);
		s.player.Slash();
		Assert.Equal(0.0f, s.otherOwn.transform.position.y);
		Assert.False(s.otherOwn.hit_splash.activeSelf);
	}

	[Theory]
	[InlineData(false, "LEADERBOARD_ID_BHOP_CAVE")]
	[InlineData(true, "LEADERBOARD_ID_SPEED_BHOP_CAVE")]
	public void Records_show_the_maps_board_or_the_speed_board(bool speedrun, string board) {
		MapScene s = Started(speedrun);
		s.player.openRecords();
		// openRecords picks the board from the mode, either the map's board or its speed board.
		Assert.Equal(board, PlayGamesPlatform.Instance.shownBoard);
	}

	[Fact]
	public void A_player_joining_the_spectator_hosts_room_gets_its_skin_and_rank() {
		MapScene s = MapScene.Build("bhop_cave", false);
		Globals.isMP_SpectatorHost = true;
		// A rank of 300 is expected to show as badge 9 on the joining copy.
		PlayerPrefs.SetInt("rank", 300);
		s.Spawn();
		// Joining the host's room copies the host's skin and rank badge onto playerThere.
		PhotonServer.Join(new RoomInfo { Name = "bhop_cave" }, new PhotonPlayer { NickName = "spectator" });
		BHopController there = s.playerThere;
		Assert.True(there.handsKnife.activeSelf);
		Assert.Equal(new[] { there.knife_invset[4], there.gloves_invset[2] }, there.knife_vis.materials);
		Assert.Same(there.ranks_img[9], there._rankUI.sprite);
	}

	[Theory]
	[InlineData(10, 0)]
	[InlineData(11, 1)]
	[InlineData(2025, 22)]
	[InlineData(2026, 23)]
	public void Rank_badges_follow_the_finished_run_thresholds(int rank, int badge) {
		MapScene s = MapScene.Build("bhop_cave", false);
		Assert.Same(s.player.ranks_img[badge], s.player.rank_img(rank));
	}
}
