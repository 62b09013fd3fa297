// Starts the game's scripts as the engine would: dotnet run --project example [scene] [speedrun]
// Builds a map scene, spawns the player, plays a run through it, then opens the multiplayer menu,
// printing after each step what the player would see.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main(string[] args) {
		bool speedrun = args.Contains("speedrun");
		// The first argument other than "speedrun" names the scene, so "speedrun bhop_india" loads
		// bhop_india in speedrun mode, and no arguments load bhop_cave.
		MapScene s = MapScene.Build(args.FirstOrDefault(a => a != "speedrun") ?? "bhop_cave", speedrun);
		BHopController p = s.player;

		s.Spawn();
		Say("spawn", "start text " + Shown(p.startText) + ", time scale " + Time.timeScale + ", board " + p.mapIdentificator + ", base time " + p.baseTime + " s, coefficient " + p.mapCoef);

		// One finger touching down at 80% of the screen width, x = 1024 of 1280, at y = 200; the
		// frame after it is where the behaviours can read it.
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width * 0.8f, 200.0f) } };
		Engine.Frame(MapScene.Step);
		Say("first touch", "start text " + Shown(p.startText) + ", time scale " + Time.timeScale);

		p.AddTouch();
		p.rightStrafeOn();
		// Steps 1/60 s frames while the running sum stays under 3, which is about 180 frames.
		s.Run(3.0f);
		p.rightStrafeOff();
		p.DropTouch();
		// Clears the finger so later frames see no touch.
		Input.touches = new Touch[0];
		Say("3 s with the right strafe button", p.secondsText.text + ", " + p.speedText.text + ", at " + p.transform.position + ", facing " + p.transform.forward);

		s.Hit(s.teleport);
		Engine.Frame(MapScene.Step);
		Say("teleport pad", "at " + p.transform.position + ", facing " + p.transform.forward);

		s.Hit(s.finish);
		Say("finish", "finish screen " + Shown(p.finishScreen) + ", your time " + p.yourtimeUI.text + ", best " + p.besttimeUI.text + ", " + p.rewardUI.text + ", BP " + PlayerPrefs.GetInt("BP") + ", rank " + PlayerPrefs.GetInt("rank"));

		// Nine rounds of restart followed by the deadly pad; each line reports the interstitial
		// count that the ad manager keeps.
		for (int death = 1; death <= 9; death++) {
			p.SStart();
			s.Hit(s.deadly);
			Say("death " + death, "death screen " + Shown(p.deadScreen) + ", chat " + Shown(s.chatPanel) + ", black screen " + Shown(p.blackScreen) + ", ads shown " + p.admob_manager.interstitials);
		}
		// Coroutines move on only inside Engine.Frame, so any timed change after the last death
		// plays out only in these frames.
		s.Run(3.0f);
		Say("3 s later", "black screen " + Shown(p.blackScreen) + ", death screen " + Shown(p.deadScreen));

		p.openRecords();

		// Puts the rival's copy here 1.5 units along the player's facing, where a ray cast ahead
		// can reach it, since a hit needs a centre within 0.5 of the ray.
		s.other.transform.position = p.transform.position + p.transform.forward * 1.5f;
		p.Slash();
		Say("slash", "the rival's own copy is knocked up to " + s.otherOwn.transform.position.y + ", its hit splash " + Shown(s.otherOwn.hit_splash));

		// Loading the menu destroys every map object, the players included.
		MenuScene m = MenuScene.Build();
		Engine.Frame(MapScene.Step);
		// Build signs the user out, so this sign-in must come after it.
		Social.localUser.authenticated = true;
		m.manager.multiplayerEnter();
		Say("enter", "connected " + PhotonNetwork.connected + ", loading panel " + Shown(m.manager.loading_panel));
		// Index i of online_mp and online_mpsp belongs to maps[i].
		for (int i = 0; i < MenuScene.maps.Length; i++) {
			Say(MenuScene.maps[i], "normal '" + m.menu.online_mp[i].text + "', speed '" + m.menu.online_mpsp[i].text + "'");
		}
		m.manager.multiplayerRefresh();
		foreach (GameObject slot in m.manager.mp_slots) {
			Say("room slot", slot.transform.Find("room_name").GetComponent<Text>().text + ", players " + slot.transform.Find("room_play").GetComponent<Text>().text + ", picture " + slot.transform.Find("Image").GetComponent<Image>().sprite.name);
		}
		m.manager.multiplayerExit();
		Say("exit", "connected " + PhotonNetwork.connected + ", loading panel " + Shown(m.manager.loading_panel));
	}

	static void Say(string step, string seen) {
		Console.WriteLine("[" + step + "] " + seen);
	}

	static string Shown(GameObject go) {
		// Reads only the object's own flag, so a child set shown under a hidden parent still reads
		// "shown".
		return go.activeSelf ? "shown" : "hidden";
	}
}
