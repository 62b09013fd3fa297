// The engine's part, played in code: builds the map and menu scenes as the editor holds them, leaves
// the settings as the settings menu and Globals as the main menu would, runs frames, hands over
// collisions, and makes the spawner's call. The tests reuse it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Holds one map scene's objects: the local player, the rival on this side, the two copies on the
/// rival's side, three tagged pads and the chat panel.
/// </summary>
public class MapScene {
	/// <summary>
	/// The length of each host frame. Engine.Frame runs FixedUpdate once per 0.02 s of scaled time,
	/// so at time scale 1, five of every six frames carry one fixed step.
	/// </summary>
	public const float Step = 1.0f / 60.0f;

	public BHopController player;
	// The second player's copy on this side, standing just in front of the player.
	public BHopController other;
	// Copies on the second player's side: its own, and the player's there.
	public BHopController otherOwn;
	public BHopController playerThere;
	public Collider teleport;
	public Collider finish;
	public Collider deadly;
	public Transform destination;
	public GameObject chatPanel;

	public static MapScene Build(string scene, bool speedrun) {
		// Loading first destroys the last scene's objects, then DeleteAll wipes every pref, BP and
		// rank among them, so each build starts from the same settings.
		SceneManager.LoadScene(scene);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetFloat("sensitivity", 3.0f);
		PlayerPrefs.SetFloat("fieldofview", 60.0f);
		PlayerPrefs.SetFloat("cameratilt", 30.0f);
		PlayerPrefs.SetInt("showHands", 1);
		PlayerPrefs.SetInt("curr_invID", 5);
		PlayerPrefs.SetInt("curr_invIDGloves", 3);
		foreach (string key in new[] { "enableSound", "enableSpeed", "useButtons", "enableChat" }) {
			PlayerPrefs.SetInt(key, 1);
		}
		// Globals are static and outlive a scene load, so the run-wide values set here are set
		// back on each build.
		Globals.isSpeedrun = speedrun;
		Globals.haveInternet = true;
		Globals.noAds = false;
		Globals.isMP_SpectatorHost = false;
		Globals.adCount = 0;
		Globals.Time = 0.0f;
		// Input is static too: no touch, no click, a level gyro and a centred joystick axis.
		Input.touches = new Touch[0];
		Input.leftButtonDown = false;
		Input.gyro.attitude = Quaternion.identity;
		Application.platform = RuntimePlatform.Android;
		CrossPlatformInputManager.SetAxis("Horizontal", 0.0f);
		Social.scores.Clear();

		MapScene s = new MapScene();
		// These two text objects are made only by name; the scene keeps no reference to them.
		new GameObject("SecondsText").AddComponent<Text>();
		new GameObject("SpeedText").AddComponent<Text>();
		Child(new GameObject("gameCanvas"), "hitSplash", true);
		ChatNewGui chat = new GameObject("CanvasChat").AddComponent<ChatNewGui>();
		// The chat panel starts hidden, and the scene and the chat hold the same object.
		s.chatPanel = chat.chat_panel = Child(chat.gameObject, "chat_panel", false);
		s.destination = new GameObject("tp_destination").transform;
		// The destination sits at (20, 0, 40), turned 90 degrees about y, so its forward is +x.
		s.destination.SetPositionAndRotation(new Vector3(20.0f, 0.0f, 40.0f), Quaternion.Euler(0.0f, 90.0f, 0.0f));
		// The pads lie at x = 10, 20 and 30 on z = -10, behind the start and off any ray cast
		// ahead from it. Hit hands them over without regard to where they are.
		s.teleport = Pad("teleport", "Teleport", 10.0f);
		s.teleport.gameObject.AddComponent<tpHandler>().dest_point = s.destination;
		s.finish = Pad("finish", "Finish", 20.0f);
		s.deadly = Pad("lava", "Deadly", 30.0f);

		// Two network identities. Each player has a copy on both sides with its own viewID: 1 for
		// you and 2 for the rival.
		PhotonPlayer you = new PhotonPlayer { NickName = "you" };
		PhotonPlayer rival = new PhotonPlayer { NickName = "rival" };
		s.player = Player(1, you, true, Vector3.zero);
		// The rival's copy here is not owned, with mine false, and stands 1.5 ahead on z.
		s.other = Player(2, rival, false, new Vector3(0.0f, 0.0f, 1.5f));
		// The second player's side lies far off, out of reach of this side's rays. Its copies are not
		// run here: their behaviours are off, so they only answer RPCs.
		s.otherOwn = Player(2, rival, true, new Vector3(1000.0f, 0.0f, 1.5f));
		// It starts hidden, so Program's later read shows whether something switched it on.
		s.otherOwn.hit_splash = Child(s.otherOwn.gameObject, "hitSplash", false);
		s.playerThere = Player(1, you, false, new Vector3(1000.0f, 0.0f, 0.0f));
		// The shared viewIDs pair the copies: an RPC to Others from viewID 1 here reaches
		// playerThere, and one from the rival's copy here reaches otherOwn.
		s.otherOwn.enabled = false;
		s.playerThere.enabled = false;
		return s;
	}

	/// <summary>
	/// One copy of the player prefab, with every inspector field that the controller's jobs read.
	/// </summary>
	public static BHopController Player(int viewID, PhotonPlayer owner, bool mine, Vector3 position) {
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.transform.position = position;
		PhotonView view = go.AddComponent<PhotonView>();
		view.viewID = viewID;
		view.owner = owner;
		view.isMine = mine;
		CharacterController controller = go.AddComponent<CharacterController>();
		// AddComponent calls Awake at once, before the fields below are set, so Awake sees them
		// null.
		BHopController p = go.AddComponent<BHopController>();
		p.player = controller;
		p.RPC_Handler = go.AddComponent<RPCHandler>();
		p.admob_manager = go.AddComponent<AdMobManager>();
		p.audio_source = go.AddComponent<AudioSource>();
		p.footsteps_def = new AudioClip { name = "footsteps" };
		p.main_cam = Child(go, "Camera", true).AddComponent<Camera>();
		p.txt_nickname = Child(go, "nickname", true).AddComponent<TextMesh>();
		p._rankUI = Child(go, "rank", true).AddComponent<SpriteRenderer>();
		// This gives 24 rank sprites, rank_1 to rank_24, then 30 knife and 30 glove materials.
		p.ranks_img = Assets<Sprite>("rank", 24);
		p.knife_invset = Assets<Material>("knife", 30);
		p.gloves_invset = Assets<Material>("gloves", 30);

		GameObject hud = Child(go, "hud", true);
		// Every HUD panel starts hidden.
		p.startText = Child(hud, "startText", false);
		p.blackScreen = Child(hud, "blackScreen", false);
		p.deadScreen = Child(hud, "deadScreen", false);
		p.finishScreen = Child(hud, "finishScreen", false);
		// The three texts are active themselves but show only once finishScreen is active, through
		// activeInHierarchy.
		p.yourtimeUI = Child(p.finishScreen, "yourtime", true).AddComponent<Text>();
		p.besttimeUI = Child(p.finishScreen, "besttime", true).AddComponent<Text>();
		p.rewardUI = Child(p.finishScreen, "reward", true).AddComponent<Text>();
		p.countFPS = Child(hud, "countFPS", false);
		p.useButtons_panel = Child(hud, "buttons", false);
		p.useJoystick_panel = Child(hud, "joystick", false);

		// The hands and each weapon model start hidden. Each model gets one or two meshes with two
		// default materials apiece.
		p.hands = Child(go, "hands", false);
		p.handsKnife = Child(p.hands, "knife", false);
		p.knife_vis = Mesh(p.handsKnife);
		p.handsBayonet = Child(p.hands, "bayonet", false);
		p.bayonet1_vis = Mesh(p.handsBayonet);
		p.bayonet2_vis = Mesh(p.handsBayonet);
		p.handsButterfly = Child(p.hands, "butterfly", false);
		p.butterfly_vis = Mesh(p.handsButterfly);
		p.handsKarambit = Child(p.hands, "karambit", false);
		p.karambit_vis = Mesh(p.handsKarambit);
		p.handsGlock18 = Child(p.hands, "glock18", false);
		p.glock18_vis1 = Mesh(p.handsGlock18);
		p.glock18_vis2 = Mesh(p.handsGlock18);
		p.handsUSP = Child(p.hands, "usp", false);
		p.usp_vis1 = Mesh(p.handsUSP);
		p.usp_vis2 = Mesh(p.handsUSP);
		p.handsAK47 = Child(p.hands, "ak47", false);
		p.ak47_vis1 = Mesh(p.handsAK47);
		p.ak47_vis2 = Mesh(p.handsAK47);
		p.handsM4A1 = Child(p.hands, "m4a1", false);
		p.m4a1_vis1 = Mesh(p.handsM4A1);
		p.m4a1_vis2 = Mesh(p.handsM4A1);
		p.handsAWP = Child(p.hands, "awp", false);
		p.awp_vis1 = Mesh(p.handsAWP);
		p.awp_vis2 = Mesh(p.handsAWP);
		return p;
	}

	/// <summary>
	/// A frame for Start, then the spawner's call on each player copy on this side.
	/// </summary>
	public void Spawn() {
		// This frame gives every active, enabled behaviour its Start before SStart; the two
		// disabled far copies get none.
		Engine.Frame(Step);
		player.SStart();
		other.SStart();
	}

	public void Run(float seconds) {
		// Adds Step until it reaches seconds. Float rounding can add one frame, so 3 s gives 180
		// or 181 frames.
		for (float t = 0.0f; t < seconds; t += Step) {
			Engine.Frame(Step);
		}
	}

	/// <summary>
	/// Hands the player a collision, as the physics engine would.
	/// </summary>
	public void Hit(Collider c) {
		// SendMessage calls OnControllerColliderHit on each behaviour of the player object that
		// has it, with the pad as the hit collider and the default upward normal.
		player.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c });
	}

	/// <summary>
	/// Only the child's own flag is set; it shows only while every parent is active too.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, bool active) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	public static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new() {
		// Names count from 1, so Assets<Sprite>("rank", 3) gives rank_1, rank_2 and rank_3.
		return Enumerable.Range(1, count).Select(i => new T { name = name + "_" + i }).ToArray();
	}

	static SkinnedMeshRenderer Mesh(GameObject model) {
		SkinnedMeshRenderer r = Child(model, "mesh", true).AddComponent<SkinnedMeshRenderer>();
		r.materials = Assets<Material>("default", 2);
		return r;
	}

	/// <summary>
	/// A bare collider whose tag is all that tells the pads apart.
	/// </summary>
	static Collider Pad(string name, string tag, float x) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3(x, 0.0f, -10.0f);
		return go.AddComponent<Collider>();
	}
}

public class MenuScene {
	/// <summary>
	/// This order fixes the index used by online_mp and online_mpsp.
	/// </summary>
	public static readonly string[] maps = { "bhop_cave", "bhop_blocks", "bhop_india", "kzm_fatalisbhop" };

	public multiplayerManager manager;
	public menuManager menu;

	/// <summary>
	/// The menu scene, with the networking server holding a few open rooms, normal and "_speed".
	/// </summary>
	public static MenuScene Build() {
		SceneManager.LoadScene("menu");
		// Signs out, stays on Android and drops any connection, so the menu begins offline.
		Social.localUser.authenticated = false;
		Application.platform = RuntimePlatform.Android;
		PhotonNetwork.Disconnect();
		PhotonServer.reachable = true;
		// Three open rooms, each taking 10 players: bhop_cave with 3 players, its _speed room with
		// 2, and bhop_india with 5. The other two maps have none.
		PhotonServer.rooms = new List<RoomInfo> { Room("bhop_cave", "bhop_cave", 3), Room("bhop_cave_speed", "bhop_cave", 2), Room("bhop_india", "bhop_india", 5) };

		MenuScene s = new MenuScene();
		s.menu = new GameObject("menuManager").AddComponent<menuManager>();
		s.menu.map_names = maps;
		// Each map gets a Text child named as the map and one named with "_speed" added.
		s.menu.online_mp = maps.Select(m => MapScene.Child(s.menu.gameObject, m, true).AddComponent<Text>()).ToArray();
		s.menu.online_mpsp = maps.Select(m => MapScene.Child(s.menu.gameObject, m + "_speed", true).AddComponent<Text>()).ToArray();

		s.manager = new GameObject("multiplayerManager").AddComponent<multiplayerManager>();
		s.manager._mmanager = s.menu;
		// A root object, active from the start.
		s.manager.loading_panel = new GameObject("loading_panel");
		s.manager.content_slot = new GameObject("content").transform;
		s.manager.mapsearch_h = new GameObject("mapsearch").AddComponent<mapsearchHandler>();
		s.manager.MPMap_sprites = MapScene.Assets<Sprite>("map", 35);
		// There are no slots until a refresh fills them.
		s.manager.mp_slots = new GameObject[0];
		// A template for a room slot, with children room_name, room_play, room_map and Image, the
		// names Program looks up in each slot.
		GameObject slot = new GameObject("mp_slot");
		foreach (string text in new[] { "room_name", "room_play", "room_map" }) {
			MapScene.Child(slot, text, true).AddComponent<Text>();
		}
		MapScene.Child(slot, "Image", true).AddComponent<Image>();
		s.manager.multiplayer_slot = slot;
		return s;
	}

	static RoomInfo Room(string name, string map, int players) {
		RoomInfo room = new RoomInfo { Name = name, PlayerCount = players, MaxPlayers = 10 };
		// The map is kept in CustomProperties under "map", apart from the room's name, so the room
		// "bhop_cave_speed" still maps to bhop_cave.
		room.CustomProperties["map"] = map;
		return room;
	}
}
