/*
 * Drives a networked first-person jump-and-strafe player built on Unity and Photon. The copy owned
 * by this client reads touch, on-screen button, joystick, gyro and swipe input, turns and moves a
 * CharacterController, and advances the run clock in Globals.Time. Remote copies only play landing
 * effects and apply the skins and rank sent to them. SStart loads per-map data from the scene name
 * and the stored preferences, and play stays frozen at a near-zero Time.timeScale until the first
 * touch or click in LateUpdate sets it to 1. Collisions tagged Deadly, Finish and Teleport lead to
 * Dead, Finish or a deferred teleport. Dead and Finish freeze time again, and Finish also records
 * best times, rank, reward points and a leaderboard score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using GooglePlayGames;

public class BHopController : Photon.MonoBehaviour {
	/// <summary>
	/// defSpeed, gravity, sensitivity, bonusSpeed and rotQ are replaced in Start by the normal or
	/// speedrun preset, and sensitivity is replaced again by the stored preference, so inspector
	/// values here do not last past Start.
	/// </summary>
	public float defSpeed = 4.0f;
	public float gravity = 15.0f;
	public float sensitivity = 3.0f;
	public float bonusSpeed = 7.0f;
	/// <summary>
	/// Multiplier on the button turn rate. Speedrun swipes in FixedUpdate raise it, and a touch end
	/// or resetGyro puts it back to 1.
	/// </summary>
	public float rotQ = 1.0f;
	/// <summary>
	/// Current forward speed in units per second. It grows by bonusSpeed per second while input is
	/// held and drops back to defSpeed on ground contact: always in normal mode, and only on steep
	/// hits in speedrun.
	/// </summary>
	public float speed = 6.0f;
	/// <summary>
	/// Camera pitch in degrees. It is loaded from the cameratilt preference, moved by vertical
	/// swipes and clamped to ±90 in FixedUpdate.
	/// </summary>
	private float baseAngle = 30.0f;

	/// <summary>
	/// Enables swipe handling in FixedUpdate. While true, resetGyro leaves baseAngle and the gyro
	/// reference alone.
	/// </summary>
	private bool useSlide = true;
	/// <summary>
	/// The landing footstep plays on a grounded frame while this is false. It is set after that
	/// sound, and cleared while airborne and on every collider hit.
	/// </summary>
	private bool landedSound = true;


    public string mapIdentificator;

	public GameObject hands;

	public GameObject handsKnife;
	public GameObject handsBayonet;
	public GameObject handsButterfly;
	public GameObject handsKarambit;

	public GameObject handsGlock18;

	public GameObject handsUSP;

	public GameObject handsAK47;

	public GameObject handsM4A1;

	public GameObject handsAWP;

	public GameObject countFPS;

	public ChatNewGui chatManager;

	public Camera main_cam;
	public CharacterController player;
	public Text secondsText;
	public Text speedText;
	/// <summary>
	/// Kept between frames so the vertical part can keep accumulating gravity. x and z are rebuilt
	/// from speed each frame.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Start gate: while false, LateUpdate keeps time frozen and waits for the first touch or
	/// click.
	/// </summary>
	private bool isStarted = false;
	/// <summary>
	/// Both values come from the scene-name tables in SStart and feed rewardCount. In speedrun
	/// mapCoef is divided by three, so 100 becomes about 33.3.
	/// </summary>
	public int baseTime;
	public float mapCoef;
	/// <summary>
	/// Inventory id that picks the hands model: 1–11 knife, 12–14 bayonet, 15–17 butterfly, 18–20
	/// karambit, 21–22 Glock18, 23–24 USP, 25–26 AK47, 27–28 M4A1, 29–30 AWP. It also indexes
	/// knife_invset at id minus one. Other values activate none of the models.
	/// </summary>
	private int curr_invID;
	/// <summary>
	/// Indexes gloves_invset at id minus one whenever a weapon range matches, so it must be at
	/// least 1 in that case.
	/// </summary>
	private int curr_invIDGloves;

	public SkinnedMeshRenderer knife_vis;
	public SkinnedMeshRenderer bayonet1_vis;
	public SkinnedMeshRenderer bayonet2_vis;
	public SkinnedMeshRenderer butterfly_vis;
	public SkinnedMeshRenderer karambit_vis;

	public SkinnedMeshRenderer glock18_vis1;
	public SkinnedMeshRenderer glock18_vis2;

	public SkinnedMeshRenderer usp_vis1;
	public SkinnedMeshRenderer usp_vis2;

	public SkinnedMeshRenderer ak47_vis1;
	public SkinnedMeshRenderer ak47_vis2;

	public SkinnedMeshRenderer m4a1_vis1;
	public SkinnedMeshRenderer m4a1_vis2;

	public SkinnedMeshRenderer awp_vis1;
	public SkinnedMeshRenderer awp_vis2;

	/// <summary>
	/// Scratch array. Renderer.materials hands back a copy, so each skin swap edits this copy and
	/// assigns it back to the renderer.
	/// </summary>
	public Material[] mats;

	/// <summary>
	/// Indexed by inventory id minus one, so it needs an entry for every selectable id up to 30.
	/// </summary>
	public Material[] knife_invset;
    public Material[] gloves_invset;

	public GameObject player_body;
	public GameObject startText;
	public GameObject blackScreen;
	public GameObject deadScreen;
	public GameObject finishScreen;

	public GameObject hit_splash;

	/// <summary>
	/// Number of on-screen button touches currently held, never below 0. lastTouchId records which
	/// button was pressed last (1 turns left, 2 turns right) and decides the turn while two are
	/// held.
	/// </summary>
	private int touches = 0;
	private int lastTouchId = 0;
	private bool leftBtn = false;
	private bool rightBtn = false;
	/// <summary>
	/// Held jump flag for joystick mode, set by joystickJump and cleared by joystickNotJump.
	/// </summary>
	private bool isJumping = false;

	/// <summary>
	/// A teleport hit only records its destination here. LateUpdate applies it before the next
	/// move.
	/// </summary>
	private bool isTeleport = false;
	private Vector3 tpPos;
	private Quaternion tpRot;

	public Text yourtimeUI;
	public Text besttimeUI;
	public Text rewardUI;

	/// <summary>
	/// useGyro, useButtons and useJoystick are set from preferences in SStart. If both the buttons
	/// and joystick preferences are on, the joystick check runs last and wins.
	/// </summary>
	private bool useGyro = false;

	private bool useButtons = false;
	public GameObject useButtons_panel;

	private bool useJoystick = false;
	public GameObject useJoystick_panel;

	public AdMobManager admob_manager;
	public Camera playa_cam;
	public Camera playa_cam2;
	public AudioListener playa_audio;

	// Sounds in the game
	public AudioSource audio_source;
	/// <summary>
	/// Seconds since the last joystick-mode footstep. A step sound plays once it passes 0.6 s on
	/// the ground.
	/// </summary>
	private float footstepTime = 0.0f;
	public AudioClip footsteps_def;
	// End sounds

	// Need this for remote player sounds
	private bool playFootsteps = false;
	// End of sounds settings

    // Anims
	public Animator pl_anim;
	// End of ANims

	// Local time
	public float local_time = 0.0f;
	// End of local time

	public TextMesh txt_nickname;
	public RPCHandler RPC_Handler;
	public bool isSpeedrun = false;

	/// <summary>
	/// Read from the enableVibro preference; Dead vibrates the handset only when this is set.
	/// </summary>
	public bool isVibro = false;

	/// <summary>
	/// Gyro attitude captured by resetGyro. LateUpdate measures the current attitude against it, so
	/// the camera tilts relative to how the device was held at reset.
	/// </summary>
	private Quaternion initQuat;
	private float initPos;

	public SpriteRenderer _rankUI;
	public Sprite[] ranks_img;

	/// <summary>
	/// Only the local player freezes time, at Time.timeScale 1e-7, so physics and Globals.Time
	/// barely move until LateUpdate sees the first touch. The chat manager is looked up only when a
	/// CanvasChat object exists and chat is enabled; otherwise it stays null, and Dead, Finish and
	/// blackScreen_Off check for null before opening chat.
	/// </summary>
	void Awake () {
		if (photonView.isMine) {
			Time.timeScale = 0.0000001f;
			if (GameObject.Find ("CanvasChat") != null) {
				if (PlayerPrefs.GetInt ("enableChat") == 1) {
					chatManager = GameObject.Find ("CanvasChat").GetComponent (typeof(ChatNewGui)) as ChatNewGui;
				}
			}
		}
	}

	/// <summary>
	/// Runs on every copy. It shows the owner's nickname, picks the physics preset for the current
	/// mode, then applies the stored camera preferences.
	/// </summary>
	void Start () {
		txt_nickname.text = photonView.owner.NickName;
		isSpeedrun = Globals.isSpeedrun;

		if (!isSpeedrun) {
			defSpeed = 4.0f;
			gravity = 15.0f;
			sensitivity = 3.0f;
			bonusSpeed = 7.0f;
			rotQ = 1.0f;
		}


		// Speedrun uses lower gravity and a bonusSpeed of 1. FixedUpdate later switches bonusSpeed
		// between 1 and 0.3 depending on speed.
		if (isSpeedrun) {
			defSpeed = 4.0f;
			gravity = 12.0f;
			sensitivity = 3.0f;
			bonusSpeed = 1.0f;
			rotQ = 1.0f;
		}

		// PlayerPrefs.GetFloat returns 0 for a key that was never saved. These lines replace the
		// preset sensitivity and the camera field of view and tilt with whatever is stored.
		sensitivity = PlayerPrefs.GetFloat("sensitivity");
		main_cam.fieldOfView = PlayerPrefs.GetFloat("fieldofview");
		baseAngle = PlayerPrefs.GetFloat("cameratilt");
		main_cam.transform.localRotation = Quaternion.Euler(baseAngle, 0.0f, 0.0f);

		// useGyro stays false until SStart reads its preference, so before then this call only
		// resets rotQ.
		resetGyro();
	}

	/// <summary>
	/// Public entry point that re-initialises the player. Every copy fills the controller and HUD
	/// references. The local copy also loads map data, clears the death and finish flags and input
	/// state, applies the stored skins and display and control preferences, and shows the start
	/// prompt. Every copy then resets speed, stops the animation clock and resets the gyro.
	/// </summary>
	public void SStart() {

		player = gameObject.GetComponent<CharacterController>();
		// Found by object name at run time, so the scene must contain objects named SecondsText
		// and SpeedText.
		secondsText = GameObject.Find("SecondsText").GetComponent<Text>();
		speedText = GameObject.Find("SpeedText").GetComponent<Text>();

		if (photonView.isMine) {
			// The hit splash is taken from the scene canvas when present and stays hidden until
			// hitSplash shows it.
			if (GameObject.Find ("gameCanvas/hitSplash")) {
				hit_splash = GameObject.Find ("gameCanvas/hitSplash");
				hit_splash.SetActive (false);
			}
			// All three lookups key on the active scene name. An unlisted scene gets an empty
			// leaderboard id, a baseTime of 0 and a mapCoef of 0.
			mapIdentificator = set_MapID(SceneManager.GetActiveScene().name, string.Empty);
			baseTime = set_MapTime(SceneManager.GetActiveScene().name, 0);
			mapCoef = set_MapCoef(SceneManager.GetActiveScene().name, 0);
			if (isSpeedrun) {
				mapCoef = mapCoef/3;
			}

			// Clearing these global flags re-arms the Deadly and Finish checks in
			// OnControllerColliderHit, which fire only while the flags are false.
			Globals.Dead = false;
			Globals.Finish = false;
			Input.multiTouchEnabled = true;
			touches = 0;
			lastTouchId = 0;
			leftBtn = false;
			rightBtn = false;
			isJumping = false;

			// save last level
			Globals.LastLevel = SceneManager.GetActiveScene().name;


			sensitivity = PlayerPrefs.GetFloat("sensitivity");
			main_cam.fieldOfView = PlayerPrefs.GetFloat("fieldofview");

			curr_invID = PlayerPrefs.GetInt("curr_invID");
            curr_invIDGloves = PlayerPrefs.GetInt("curr_invIDGloves");

			// The four knife models are hidden first. At most one weapon model is then enabled and
			// skinned by the inventory id range: the weapon skin goes in material slot 0, and the
			// gloves skin goes in slot 1 or on a second renderer.
			if (PlayerPrefs.GetInt("showHands")==1) {
				hands.SetActive(true);

				handsKnife.SetActive(false);
				handsBayonet.SetActive(false);
				handsButterfly.SetActive(false);
				handsKarambit.SetActive(false);

				// Knife ids 1–11 keep both skins on one renderer. Example: id 3 with gloves id 2
				// uses knife_invset[2] in slot 0 and gloves_invset[1] in slot 1.
				if (curr_invID > 0 && curr_invID <= 11) {
                    handsKnife.SetActive(true);
                    mats = knife_vis.materials;
					mats[0] = knife_invset[curr_invID - 1];
					mats[1] = gloves_invset[curr_invIDGloves - 1];
					knife_vis.materials = mats;
				}
				// Bayonet models split the weapon and the gloves across two renderers, and each
				// takes its skin in slot 0.
				if (curr_invID > 11 && curr_invID <= 14) {
					handsBayonet.SetActive (true);
					mats = bayonet1_vis.materials;
					mats [0] = knife_invset [curr_invID - 1];
					bayonet1_vis.materials = mats;

					mats = bayonet2_vis.materials;
					mats [0] = gloves_invset [curr_invIDGloves - 1];
					bayonet2_vis.materials = mats;
				}
				if (curr_invID > 14 && curr_invID <= 17) {
					handsButterfly.SetActive(true);
					mats = butterfly_vis.materials;
					mats[0] = knife_invset[curr_invID - 1];
					mats[1] = gloves_invset[curr_invIDGloves - 1];
					butterfly_vis.materials = mats;
				}
				if (curr_invID > 17 && curr_invID <= 20) {
					handsKarambit.SetActive(true);
					mats = karambit_vis.materials;
					mats[0] = knife_invset[curr_invID - 1];
					mats[1] = gloves_invset[curr_invIDGloves - 1];
					karambit_vis.materials = mats;
				}

				// pistols
				if (curr_invID > 20 && curr_invID <= 22) {
					// From id 21 on, each range spans two ids and, like the bayonet, uses separate
					// weapon and gloves renderers.
					handsGlock18.SetActive(true);
					mats = glock18_vis1.materials;
					mats[0] = knife_invset[curr_invID - 1];
					glock18_vis1.materials = mats;

					mats = glock18_vis2.materials;
					mats[0] = gloves_invset[curr_invIDGloves - 1];
					glock18_vis2.materials = mats;
				}

				if (curr_invID > 22 && curr_invID <= 24) {
					handsUSP.SetActive(true);
					mats = usp_vis1.materials;
					mats[0] = knife_invset[curr_invID - 1];
					usp_vis1.materials = mats;

					mats = usp_vis2.materials;
					mats[0] = gloves_invset[curr_invIDGloves - 1];
					usp_vis2.materials = mats;
				}

				if (curr_invID > 24 && curr_invID <= 26) {
					handsAK47.SetActive(true);
					mats = ak47_vis1.materials;
					mats[0] = knife_invset[curr_invID - 1];
					ak47_vis1.materials = mats;

					mats = ak47_vis2.materials;
					mats[0] = gloves_invset[curr_invIDGloves - 1];
					ak47_vis2.materials = mats;
				}

				if (curr_invID > 26 && curr_invID <= 28) {
					handsM4A1.SetActive(true);
					mats = m4a1_vis1.materials;
					mats[0] = knife_invset[curr_invID - 1];
					m4a1_vis1.materials = mats;

					mats = m4a1_vis2.materials;
					mats[0] = gloves_invset[curr_invIDGloves - 1];
					m4a1_vis2.materials = mats;
				}

				if (curr_invID > 28 && curr_invID <= 30) {
					handsAWP.SetActive(true);
					mats = awp_vis1.materials;
					mats[0] = knife_invset[curr_invID - 1];
					awp_vis1.materials = mats;

					mats = awp_vis2.materials;
					mats[0] = gloves_invset[curr_invIDGloves - 1];
					awp_vis2.materials = mats;
				}

			} else {
				hands.SetActive(false);
			}

			// Each display preference is a 0/1 int. Any value other than 1, including an unset
			// key, means off.
			if (PlayerPrefs.GetInt("showFPS") == 1) {
				countFPS.SetActive(true);
			} else {
				countFPS.SetActive(false);
			}

			if (PlayerPrefs.GetInt("enableSound") == 1) {
				playFootsteps = true;
			} else {
				playFootsteps = false;
			}

			if (PlayerPrefs.GetInt ("enableSpeed") == 1) {
				speedText.gameObject.SetActive (true);
			} else {
				speedText.gameObject.SetActive (false);
			}

			if (PlayerPrefs.GetInt ("enableVibro") == 1) {
				isVibro = true;
			} else {
				isVibro = false;
			}

			// Re-arms the start gate, so LateUpdate waits for the next touch or click before
			// restoring the time scale.
			isStarted = false;
			startText.SetActive(true);

			if (PlayerPrefs.GetInt("useSwipe") == 1) {
				useSlide = true;
			} else {
				useSlide = false;
			}

			// The gyro is enabled before resetGyro so the reference attitude is read with the
			// sensor on.
			if (PlayerPrefs.GetInt("useGyro") == 1) {
				useGyro = true;
				Input.gyro.enabled = true;
				resetGyro();
			} else {
				useGyro = false;
				Input.gyro.enabled = false;
			}

			if (PlayerPrefs.GetInt("useButtons") == 1) {
				useButtons = true;
				useButtons_panel.SetActive(true);

				useJoystick = false;
				useJoystick_panel.SetActive(false);
			}

			// Checked after the buttons preference, so the joystick panel wins when both are set.
			// If neither is set, both modes keep their previous values.
			if (PlayerPrefs.GetInt("useJoystick") == 1) {
				useJoystick = true;
				useJoystick_panel.SetActive(true);

				useButtons = false;
				useButtons_panel.SetActive(false);
			}

			// Globals.status_last tracks the run state for the spectator host: 0 here, then 1 on
			// start, 3 on death and 4 on finish.
			if (Globals.isMP_SpectatorHost) {
				Globals.status_last = 0;
			}
		}
		// Runs for remote copies too, so their speed and animation clock also reset.
		speed = defSpeed;
		animOff ();
		resetGyro();
	}

	/// <summary>
	/// Reached once per life from OnControllerColliderHit, guarded by Globals.Dead. It freezes time
	/// again and either goes through the ad path or opens the death screen and chat at once.
	/// </summary>
	void Dead() {
		if (photonView.isMine) {
			Globals.Dead = true;

			if (isVibro) {
				Handheld.Vibrate();
			}

			// The counter persists in Globals across deaths. Deaths 1–8 only increment it, and the
			// 9th resets it to 0 when the ad branch is taken. With no internet it keeps climbing,
			// and the ad branch fires at the next death that has internet.
			Globals.adCount++;
			if (!Globals.noAds && Globals.adCount >= 9 && Globals.haveInternet) {
				admob_manager.GameOver();
				RPC_Handler.WantForShow();
				Globals.adCount = 0;
				StartCoroutine ("blackScreen_Off");
			} else {
				deadScreen.SetActive (true);
				if (chatManager != null) {
					chatManager.openChat ();
				}
			}

			resetGyro();
			// The time scale is frozen after the coroutine has started. The coroutine's wait is
			// measured in scaled time.
			Time.timeScale = 0.0000001f;

			if (Globals.isMP_SpectatorHost) {
				Globals.status_last = 3;
				RPC_Handler.TimeStop(Globals.Time);
			}
		}
		speed = defSpeed;
		animOff ();
	}

	/// <summary>
	/// Clears held input so no button stays pressed after the ad, flashes the black screen, then
	/// swaps to the death screen. WaitForSeconds counts scaled time, so at Dead's time scale of
	/// 1e-7 the 2e-7 s wait lasts about 2 real seconds.
	/// </summary>
	IEnumerator blackScreen_Off() {
		if (photonView.isMine) {
			touches = 0;
			lastTouchId = 0;
			leftBtn = false;
			rightBtn = false;
			isJumping = false;

			blackScreen.SetActive (true);
			yield return new WaitForSeconds (0.0000002f);
			blackScreen.SetActive (false);
			deadScreen.SetActive (true);
			if (chatManager != null) {
				chatManager.openChat ();
			}
		}
	}

	/// <summary>
	/// Shows the hit overlay for one second of scaled time, which is about one real second while
	/// the run is going at time scale 1.
	/// </summary>
	IEnumerator hitSplash() {
		hit_splash.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		hit_splash.SetActive (false);
	}

	/// <summary>
	/// Guarded by Globals.Finish, so it runs once per run. It records the best time, bumps the rank
	/// counter, shows the times and reward, credits points, reports the score and saves prefs.
	/// </summary>
	void Finish() {
		if (photonView.isMine) {
			Globals.Finish = true;

			finishScreen.SetActive(true);
			if (chatManager != null) {
				chatManager.openChat ();
			}

			// for new best time
			if (!isSpeedrun) {
				// A stored 0 means no record yet, since that is GetFloat's default, so the second
				// check records the first finish. After that, only a faster time replaces the
				// record. Example: stored 40.5 and a run of 38.123 saves 38.12.
				if (PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name) > Globals.Time) {
					PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name,(float) Math.Round(Globals.Time,2));
                    print("fuck you boy1 " + Globals.Time);
				}
				if (PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name) == 0) {
					PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name,(float) Math.Round(Globals.Time,2));
                    print("fuck you boy2 " + Globals.Time);
				}
				print(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name));

			}
			if (isSpeedrun) {
				// Speedrun records use a separate key, the scene name plus _sp, so the two modes
				// keep independent best times.
				if (PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name+"_sp") > Globals.Time) {
					PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name+"_sp", (float) Math.Round(Globals.Time,2));
                    print("fuck you boy3 " + Globals.Time);
				}
				if (PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name+"_sp") == 0) {
					PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name+"_sp", (float) Math.Round(Globals.Time,2));
                    print("fuck you boy4 " + Globals.Time);
				}
				print(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name+"_sp"));
			}

			// rank counts completed finishes. rank_img turns it into a badge, and
			// OnPhotonPlayerConnected sends it to others.
			PlayerPrefs.SetInt("rank", PlayerPrefs.GetInt("rank")+1);

			// Copies the HUD string, which FixedUpdate fills with Globals.Time rounded to two
			// decimals plus " s".
			yourtimeUI.text = secondsText.text;
			besttimeUI.text = PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + (isSpeedrun ? "_sp" : string.Empty)).ToString() + " s";
			Time.timeScale = 0.0000001f;

			// rewardCount is called twice with the same time, so the displayed amount matches the
			// amount credited.
			rewardUI.text = "You earned: " + rewardCount(Globals.Time).ToString() + " BP";
			Globals.receivePoints(rewardCount(Globals.Time));

			if (!Globals.isSpeedrun){
				// The score is sent in whole milliseconds, truncated: 37.256 s reports 37256.
				Social.ReportScore((long)(Globals.Time* 1000), mapIdentificator, (bool success) => {
					// handle success or failure
				});
			}
            

			if (Globals.isSpeedrun) {
				// The speedrun leaderboard id comes from set_MapIDSpeed. Scenes missing from that
				// table report under an empty id.
				Social.ReportScore((long)(Globals.Time * 1000), set_MapIDSpeed(SceneManager.GetActiveScene().name, string.Empty), (bool success) => {
					// handle success or failure
				});
			}

			if (Globals.isMP_SpectatorHost) {
				Globals.status_last = 4;
				RPC_Handler.TimeStop(Globals.Time);
			}

			// Writes the best time and rank set above to disk now rather than waiting for the app
			// to quit.
			PlayerPrefs.Save ();
		}
		speed = defSpeed;
		animOff ();
	}

	/// <summary>
	/// The reward has three tiers. Beating baseTime gives mapCoef*1.25, finishing under baseTime
	/// plus 20% gives mapCoef*0.75, and anything slower gives mapCoef*0.5. Each tier adds
	/// (baseTime/100)*10. Example: baseTime 237 and coef 100 give a bonus of 23.7 and a cutoff of
	/// 284.4. A time of 250 s then earns (int)(75+23.7) = 98.
	/// </summary>
	int rewardCount(float time) {
		if (time < baseTime) {
			return (int)(mapCoef * 1.25f + (baseTime/100f) * 10);
		}
		if (time < baseTime + (baseTime/100f) * 20) {
			return (int)(mapCoef * 0.75f + (baseTime/100f) * 10);
		}

		// When baseTime is 0, as for bhop_gamebox, neither earlier check can pass for a
		// non-negative time. Every finish then lands here: coef 25 gives (int)(12.5+0) = 12.
		return (int)(mapCoef * 0.5f + (baseTime/100f) * 10);
	}

	/// <summary>
	/// Opens the normal or speedrun leaderboard for the current scene, using the same ids that
	/// Finish reports to.
	/// </summary>
	public void openRecords() {
		if (photonView.isMine) {
			if (!isSpeedrun) {
				PlayGamesPlatform.Instance.ShowLeaderboardUI (mapIdentificator);
			}
			if (isSpeedrun) {
				PlayGamesPlatform.Instance.ShowLeaderboardUI (set_MapIDSpeed(SceneManager.GetActiveScene().name, string.Empty));
			}
		}
	}

	/// <summary>
	/// Runs for each collider the CharacterController touches during Move. landedSound is cleared
	/// on every contact, on local and remote copies alike. Deadly and Finish hits are guarded by
	/// the global flags, so each fires once until SStart clears them.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) {
		landedSound = false;

		if (photonView.isMine) {
			if (hit.collider.CompareTag ("Deadly") && Globals.Dead == false) {
				Dead ();
			}
			if (hit.collider.CompareTag ("Finish") && Globals.Finish == false) {
				Finish ();
			}
			if (hit.collider.CompareTag ("Teleport")) {
				// The teleport collider must carry a tpHandler with a dest_point. Only the
				// destination is stored here; LateUpdate moves the player outside the Move call.
				tpHandler tp_game = hit.collider.gameObject.GetComponent (typeof(tpHandler)) as tpHandler;

				isTeleport = true;
				tpPos = tp_game.dest_point.position;
				tpRot = tp_game.dest_point.rotation;
			}

			// In speedrun, only hits with normal.y below 0.25 reset speed. Those are surfaces
			// steeper than about 75.5 degrees, such as walls, plus ceilings, so landing on floors
			// keeps the gained speed.
			if (!isSpeedrun) {
				speed = defSpeed;
			} else {
				if (hit.normal.y < 0.25f) {
					speed = defSpeed;
				}
			}
		}
	}

	/// <summary>
	/// Touch counter for button mode. DropTouch stops at 0, so an extra release cannot push the
	/// count negative.
	/// </summary>
	public void AddTouch() {
		touches += 1;
	}

	public void DropTouch() {
		if (touches > 0)
			touches -= 1;
	}

	/// <summary>
	/// Records which button was touched last; LateUpdate reads 1 as left and 2 as right when two
	/// touches are held.
	/// </summary>
	public void lastTouch(int i) {
		lastTouchId = i;
	}

	/// <summary>
	/// The strafe flags are read only while exactly one touch is held in button mode.
	/// </summary>
	public void leftStrafeOn() {
		leftBtn = true;
	}

	public void rightStrafeOn() {
		rightBtn = true;
	}

	public void leftStrafeOff() {
		leftBtn = false;
	}

	public void rightStrafeOff() {
		rightBtn = false;
	}

	/// <summary>
	/// Casts a 2-unit ray from the player's position along its forward axis. Hitting a
	/// Player-tagged collider sends RPC_TakeItBoy to the owner of that collider's PhotonView, so
	/// the hit object needs a PhotonView component.
	/// </summary>
	public void Slash() {
		print ("here it");
		RaycastHit hit;
		Ray ray = new Ray (transform.position, transform.forward);
		if (Physics.Raycast (ray, out hit, 2.0f)) {
			if (hit.collider.gameObject.tag == "Player") {
				hit.collider.GetComponent<PhotonView> ().RPC ("RPC_TakeItBoy", hit.collider.GetComponent<PhotonView> ().owner);
				print (hit.collider.GetComponent<PhotonView> ().owner.NickName);
			}
		}
	}

	/// <summary>
	/// The local copy handles the start gate, input-driven turning and speed gain, jumping,
	/// movement, the gyro camera and the run clock, in that order. Remote copies only run the
	/// grounded animation and the landing sound.
	/// </summary>
	void LateUpdate ()
	{
		if (photonView.isMine) {
			// Until the run starts, the gyro reference is re-read every frame and time stays
			// frozen. The first touch, or a left click in the Windows editor, starts the run.
			if (isStarted == false) {
				resetGyro();
				if (Input.touchCount > 0) {
					isStarted = true;
					startText.SetActive (false);
					Time.timeScale = 1.0f;

					if (Globals.isMP_SpectatorHost) {
						Globals.status_last = 1;
						RPC_Handler.TimeStart(Globals.Time);
					}
				} else if (Application.platform == RuntimePlatform.WindowsEditor) {
					if (Input.GetMouseButtonDown(0)) {
						isStarted = true;
						startText.SetActive (false);
						Time.timeScale = 1.0f;

						if (Globals.isMP_SpectatorHost) {
							Globals.status_last = 1;
							RPC_Handler.TimeStart(Globals.Time);
						}
					}
				}
			}

			// The turn rate is 60·sensitivity·rotQ degrees per second, so sensitivity 3 and rotQ 1
			// give 180°/s. Each frame with one or two touches held adds bonusSpeed·deltaTime to
			// speed, whether or not a turn happens.
			if (useButtons) {
				if (touches == 0) {
					lastTouchId = 0;
				}
				if (touches == 1) {
					if (leftBtn) {
						player.transform.Rotate (0.0f, -Time.deltaTime * (60.0f * sensitivity)*rotQ, 0.0f);
					}
					if (rightBtn) {
						player.transform.Rotate (0.0f, Time.deltaTime * (60.0f * sensitivity)*rotQ, 0.0f);
					}
					speed += bonusSpeed * Time.deltaTime;
				}
				// With two touches held, the most recently pressed button decides the turn
				// direction.
				if (touches == 2) {
					if (lastTouchId == 1) {
						player.transform.Rotate (0.0f, -Time.deltaTime * (60.0f * sensitivity)*rotQ, 0.0f);
					}
					if (lastTouchId == 2) {
						player.transform.Rotate (0.0f, Time.deltaTime * (60.0f * sensitivity)*rotQ, 0.0f);
					}	
					speed += bonusSpeed * Time.deltaTime;
				}

				// Button mode jumps automatically: each grounded frame sets an upward speed of
				// 5.2. With normal gravity 15, that gives about 0.69 s in the air (2·5.2/15).
				// Normal mode then drops speed to defSpeed, so speed gained in the air lasts only
				// until landing.
				if (player.isGrounded) {
					animOn ();

					velocity.y = 5.2f;
					if (!isSpeedrun) {
						speed = defSpeed;
					}

					if (landedSound == false) {
						if (playFootsteps) {
							audio_source.PlayOneShot (footsteps_def);
						}
						landedSound = true;
					}

				} else {
					landedSound = false;
				}

			}

			// Turning scales with the horizontal axis and ignores rotQ. Any non-zero axis adds
			// speed at the full bonusSpeed rate.
			if (useJoystick) {
				player.transform.Rotate(0.0f, CrossPlatformInputManager.GetAxis ("Horizontal") * Time.deltaTime * (60.0f * sensitivity), 0.0f);


				if (CrossPlatformInputManager.GetAxis ("Horizontal") != 0) {
					speed += bonusSpeed * Time.deltaTime;
				}


				if (player.isGrounded) {
					animOn ();

					// Joystick mode jumps only while the jump flag is held, and a jump restarts
					// the footstep timer.
					if (isJumping) {
						velocity.y = 5.2f;
						footstepTime = 0.0f;
					}
					if (!isSpeedrun) {
						speed = defSpeed;
					}

					landedSound = true;
				} else {
					landedSound = false;
				}

				// While grounded, a footstep plays every 0.6 s. landedSound is true here for every
				// grounded frame.
				footstepTime += Time.deltaTime;
				if (landedSound == true && footstepTime > 0.6f) {
					if (playFootsteps) {
						audio_source.PlayOneShot (footsteps_def);
					}
					footstepTime = 0.0f;
				}
			}

			// The teleport is applied before the move, so this frame's motion starts from the
			// destination.
			if (isTeleport) {
				isTeleport = false;
				transform.SetPositionAndRotation (tpPos, tpRot);
			}

			// Horizontal velocity is rebuilt each frame from the facing direction, so turning
			// redirects all momentum at once. The vertical part keeps integrating gravity.
			Vector3 direction = transform.TransformDirection (Vector3.forward) * speed;
			velocity.z = direction.z;
			velocity.x = direction.x;
			velocity.y -= gravity * Time.deltaTime;

			player.Move (velocity * Time.deltaTime);

			if (useGyro) {
				// The pitch is the base angle combined with the device rotation since initQuat.
				// Zeroing y and z keeps only the x and w parts, which is a rotation about the
				// camera's local X axis.
				Quaternion quatMod = Quaternion.Euler(baseAngle, 0.0f, 0.0f) * initQuat * Quaternion.Inverse(Input.gyro.attitude);
				quatMod.y = 0.0f;
				quatMod.z = 0.0f;

				main_cam.transform.localRotation = quatMod;
			}

			// The run clock advances with scaled time, so it nearly stands still while time is
			// frozen at 1e-7.
			Globals.Time += Time.deltaTime;

		} else {
			// Remote copies only mirror the grounded state with the animation clock and one
			// landing footstep.
			if (player.isGrounded) {
				animOn ();
				if (landedSound == false) {
					if (playFootsteps) {
						audio_source.PlayOneShot (footsteps_def);
					}
					landedSound = true;
				}
			} else {
				landedSound = false;
			}
		}
	}

	/// <summary>
	/// The local copy updates the HUD and sends its speed through RPC_Handler every physics step.
	/// The swipe block runs on any copy while useSlide is on.
	/// </summary>
	void FixedUpdate()
	{
		if (photonView.isMine) {
			if (secondsText) {
				secondsText.text = Math.Round(Globals.Time, 2) + " s";
				speedText.text = "Speed: " + speed.ToString("F");

				RPC_Handler.SyncSpeed (speed);
			}
		}

		if (useSlide) {
			// Only a single moving touch counts. A vertical drag in the middle fifth of the screen
			// (40%–60% of its width) moving more than 15 px per step pitches the camera by
			// delta/15 degrees. Example: a 30 px upward drag lowers baseAngle by 2, within the ±90
			// clamp.
			if (Input.touchCount == 1) {
				Touch touch = Input.GetTouch (0);

				if (touch.phase == TouchPhase.Moved) {
					if (useSlide) {
						if (touch.position.x > Screen.width * 0.4) {
							if (touch.position.x < Screen.width * 0.6) {
								if (touch.deltaPosition.y > 15.0f || touch.deltaPosition.y < -15.0f) {
									baseAngle -= touch.deltaPosition.y / 15f;
									if (baseAngle > 90.0f) {
										baseAngle = 90.0f;
									}
									if (baseAngle < -90.0f) {
										baseAngle = -90.0f;
									}
								}
							}
						}
					}

					// Outward drags on either side raise rotQ by 0.002 per pixel; for example, 50
					// px leftward in the left 40% adds 0.1. rotQ never drops during a drag, and
					// lifting the finger resets it to 1.
					if (isSpeedrun && !useJoystick) {
						if (isSpeedrun) {
							if (touch.position.x < Screen.width * 0.4) {
								if (touch.deltaPosition.x < 0.0f) {
									rotQ += -touch.deltaPosition.x * 0.002f;
								}
							}
						}
						if (isSpeedrun) {
							if (touch.position.x > Screen.width * 0.6) {
								if (touch.deltaPosition.x > 0.0f) {
									rotQ += touch.deltaPosition.x * 0.002f;
								}
							}
						}
					}
				}

				if (touch.phase == TouchPhase.Ended) {
					rotQ = 1.0f;
				}
			}
			// Reapplied every physics step, so swipe pitch changes take effect right away.
			main_cam.transform.localRotation = Quaternion.Euler(baseAngle, 0.0f, 0.0f);

			// In speedrun, speed gain slows to 0.3 per second above speed 10 and is 1 per second
			// below it.
			if (isSpeedrun) {
				if (speed > 10.0f) {
					bonusSpeed = 0.3f;
				} else {
					bonusSpeed = 1.0f;
				}
			}
		}
	}

	/// <summary>
	/// Always resets rotQ. It recalibrates only with the gyro on and swipe off: the pitch returns
	/// to 30 degrees and the current attitude becomes the new zero for LateUpdate.
	/// </summary>
	public void resetGyro() {
		rotQ = 1.0f;

		if (useGyro && !useSlide) {
			baseAngle = 30.0f;

			initQuat = Input.gyro.attitude;
			main_cam.transform.localRotation = Quaternion.Euler(baseAngle, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// joystickJump and joystickNotJump set and clear the held jump flag that joystick mode reads
	/// on each grounded frame.
	/// </summary>
	public void joystickJump() {
		isJumping = true;
	}

	public void joystickNotJump() {
		isJumping = false;
	}

	/// <summary>
	/// animOn and animOff pass the current Globals.Time to RPC_Handler.TimeStart and TimeStop.
	/// LateUpdate calls animOn on every grounded frame, and SStart, Dead and Finish call animOff.
	/// </summary>
	public void animOn() {
		RPC_Handler.TimeStart (Globals.Time);
	}

	public void animOff() {
		RPC_Handler.TimeStop (Globals.Time);
	}

	/// <summary>
	/// Photon callback for a joining player. On the spectator host, the local copy sends its skin
	/// ids and rank to all other clients, which apply them through the RPCs below.
	/// </summary>
	void OnPhotonPlayerConnected()
	{
        if (Globals.isMP_SpectatorHost && photonView.isMine) {
            photonView.RPC ("RPC_SyncSkins", PhotonTargets.Others, curr_invID, curr_invIDGloves);
			photonView.RPC ("RPC_SyncRank", PhotonTargets.Others, PlayerPrefs.GetInt("rank"));
        }
	}

	void OnPhotonPlayerDisconnected()
	{
	}

	/// <summary>
	/// Uses the same id ranges and material slots as SStart, but for remote copies and from synced
	/// ids. It enables the hands without checking the showHands preference.
	/// </summary>
	private void setSkinsIDs(int knifeID, int glovesID) {
		if (!photonView.isMine) {
            hands.SetActive(true);

			handsKnife.SetActive(false);
			handsBayonet.SetActive(false);
			handsButterfly.SetActive(false);
			handsKarambit.SetActive(false);

			if (knifeID > 0 && knifeID <= 11) {
				handsKnife.SetActive(true);
				mats = knife_vis.materials;
				mats[0] = knife_invset[knifeID - 1];
				mats[1] = gloves_invset[glovesID - 1];
				knife_vis.materials = mats;
			}
			if (knifeID > 11 && knifeID <= 14) {
				handsBayonet.SetActive (true);
				mats = bayonet1_vis.materials;
				mats [0] = knife_invset [knifeID - 1];
				bayonet1_vis.materials = mats;

				mats = bayonet2_vis.materials;
				mats [0] = gloves_invset [glovesID - 1];
				bayonet2_vis.materials = mats;
			}
			if (knifeID > 14 && knifeID <= 17) {
				handsButterfly.SetActive(true);
				mats = butterfly_vis.materials;
				mats[0] = knife_invset[knifeID - 1];
				mats[1] = gloves_invset[glovesID - 1];
				butterfly_vis.materials = mats;
			}
			if (knifeID > 17 && knifeID <= 20) {
				handsKarambit.SetActive(true);
				mats = karambit_vis.materials;
				mats[0] = knife_invset[knifeID - 1];
				mats[1] = gloves_invset[glovesID - 1];
				karambit_vis.materials = mats;
			}

			// pistols
			if (knifeID > 20 && knifeID <= 22) {
				handsGlock18.SetActive(true);
				mats = glock18_vis1.materials;
				mats[0] = knife_invset[knifeID - 1];
				glock18_vis1.materials = mats;

				mats = glock18_vis2.materials;
				mats[0] = gloves_invset[glovesID - 1];
				glock18_vis2.materials = mats;
			}

			if (knifeID > 22 && knifeID <= 24) {
				handsUSP.SetActive(true);
				mats = usp_vis1.materials;
				mats[0] = knife_invset[knifeID - 1];
				usp_vis1.materials = mats;

				mats = usp_vis2.materials;
				mats[0] = gloves_invset[glovesID - 1];
				usp_vis2.materials = mats;
			}

			if (knifeID > 24 && knifeID <= 26) {
				handsAK47.SetActive(true);
				mats = ak47_vis1.materials;
				mats[0] = knife_invset[knifeID - 1];
				ak47_vis1.materials = mats;

				mats = ak47_vis2.materials;
				mats[0] = gloves_invset[glovesID - 1];
				ak47_vis2.materials = mats;
			}

			if (knifeID > 26 && knifeID <= 28) {
				handsM4A1.SetActive(true);
				mats = m4a1_vis1.materials;
				mats[0] = knife_invset[knifeID - 1];
				m4a1_vis1.materials = mats;

				mats = m4a1_vis2.materials;
				mats[0] = gloves_invset[glovesID - 1];
				m4a1_vis2.materials = mats;
			}

			if (knifeID > 28 && knifeID <= 30) {
				handsAWP.SetActive(true);
				mats = awp_vis1.materials;
				mats[0] = knife_invset[knifeID - 1];
				awp_vis1.materials = mats;

				mats = awp_vis2.materials;
				mats[0] = gloves_invset[glovesID - 1];
				awp_vis2.materials = mats;
			}

		}

	}

	/// <summary>
	/// Only copies not owned by this client show the synced rank badge.
	/// </summary>
	private void setRankIDs(int rankID) {
		if (!photonView.isMine) {
			_rankUI.sprite = rank_img(rankID);
		}
	}
		
	/// <summary>
	/// Maps the finish count to one of 24 badge sprites, so ranks_img needs indices 0 to 23. After
	/// the first two bands, the bands are 25 wide up to 125, 50 up to 425, 100 up to 1025 and 200
	/// up to 2025. Example: rank 30 gives index 2, 2026 and above gives 23, and zero or negative
	/// gives 0.
	/// </summary>
	public Sprite rank_img(int rank) {
		int rank_id = 0;
		if (rank <= 10) {
			rank_id = 0;
		} else if (rank > 10 && rank <= 25) {
			rank_id = 1;
		} else if (rank > 25 && rank <= 50) {
			rank_id = 2;
		} else if (rank > 50 && rank <= 75) {
			rank_id = 3;
		} else if (rank > 75 && rank <= 100) {
			rank_id = 4;
		} else if (rank > 100 && rank <= 125) {
			rank_id = 5;
		} else if (rank > 125 && rank <= 175) {
			rank_id = 6;
		} else if (rank > 175 && rank <= 225) {
			rank_id = 7;
		} else if (rank > 225 && rank <= 275) {
			rank_id = 8;
		} else if (rank > 275 && rank <= 325) {
			rank_id = 9;
		} else if (rank > 325 && rank <= 375) {
			rank_id = 10;
		} else if (rank > 375 && rank <= 425) {
			rank_id = 11;
		} else if (rank > 425 && rank <= 525) {
			rank_id = 12;
		} else if (rank > 525 && rank <= 625) {
			rank_id = 13;
		} else if (rank > 625 && rank <= 725) {
			rank_id = 14;
		} else if (rank > 725 && rank <= 825) {
			rank_id = 15;
		} else if (rank > 825 && rank <= 925) {
			rank_id = 16;
		} else if (rank > 925 && rank <= 1025) {
			rank_id = 17;
		} else if (rank > 1025 && rank <= 1225) {
			rank_id = 18;
		} else if (rank > 1225 && rank <= 1425) {
			rank_id = 19;
		} else if (rank > 1425 && rank <= 1625) {
			rank_id = 20;
		} else if (rank > 1625 && rank <= 1825) {
			rank_id = 21;
		} else if (rank > 1825 && rank <= 2025) {
			rank_id = 22;
		} else if (rank > 2025) {
			rank_id = 23;
		}
		return ranks_img [rank_id];
	}

	/// <summary>
	/// Sent by OnPhotonPlayerConnected. It is applied only on copies this client does not own, so
	/// each receiver skins the sender's avatar.
	/// </summary>
	[PunRPC]
	private void RPC_SyncSkins(int knifeID, int glovesID) {
		if (!photonView.isMine) {
			setSkinsIDs(knifeID, glovesID);
		}
	}

	/// <summary>
	/// Sent alongside the skins on join, carrying the sender's stored rank, which is its finish
	/// count.
	/// </summary>
	[PunRPC]
	private void RPC_SyncRank(int rankID) {
		if (!photonView.isMine) {
			setRankIDs(rankID);
		}
	}

	/// <summary>
	/// Sent by Slash to the hit player's owner. Only that owner's copy moves up one unit in local
	/// space and shows the splash for a second.
	/// </summary>
	[PunRPC]
	private void RPC_TakeItBoy() {
		if (photonView.isMine) {
			transform.Translate (Vector3.up);
			print ("take it");

			StartCoroutine ("hitSplash");
		}
	}

	/// <summary>
	/// Maps a scene name to the leaderboard id string used by Finish and openRecords. An unlisted
	/// scene returns the map argument unchanged, which every caller passes as string.Empty.
	/// </summary>
	private string set_MapID(string m, string map) {
		switch (m) {
		case "bhop_aeonflux":
			map = "LEADERBOARD_ID_BHOP_AEONFLUX";
			break;
		case "bhop_avantura":
			map = "LEADERBOARD_ID_BHOP_AVANTURA";
			break;
		case "bhop_blocks":
			map = "LEADERBOARD_ID_BHOP_BLOCKS";
			break;
		case "bhop_cave":
			map = "LEADERBOARD_ID_BHOP_CAVE";
			break;
		case "bhop_colorhop":
			map = "LEADERBOARD_ID_BHOP_COLORHOP";
			break;
		case "bhop_continuous":
			map = "LEADERBOARD_ID_BHOP_CONTINUOUS";
			break;
		case "bhop_csr":
			map = "LEADERBOARD_ID_BHOP_CSR";
			break;
		case "bhop_darkstars":
			map = "LEADERBOARD_ID_BHOP_DARKSTARS";
			break;
		case "bhop_desert":
			map = "LEADERBOARD_ID_BHOP_DESERT";
			break;
		case "bhop_easyaztec":
			map = "LEADERBOARD_ID_BHOP_EASYAZTEC";
			break;
		case "bhop_fabrit":
			map = "LEADERBOARD_ID_BHOP_FABRIT";
			break;
		case "bhop_flyblocks":
			map = "LEADERBOARD_ID_BHOP_FLYBLOCKS";
			break;
		case "bhop_gamebox":
			map = "LEADERBOARD_ID_BHOP_GAMEBOX";
			break;
		case "bhop_iceberg":
			map = "LEADERBOARD_ID_BHOP_ICEBERG";
			break;
		case "bhop_india":
			map = "LEADERBOARD_ID_BHOP_INDIA";
			break;
		case "bhop_terrainhop":
			map = "LEADERBOARD_ID_BHOP_TERRAINHOP";
			break;
		case "bhop_turm":
			map = "LEADERBOARD_ID_BHOP_TURM";
			break;
		case "bhop_walls":
			map = "LEADERBOARD_ID_BHOP_WALLS";
			break;
		case "bkz_bhopaztec":
			map = "LEADERBOARD_ID_BKZ_BHOPAZTEC";
			break;
		case "bkz_goldbhop":
			map = "LEADERBOARD_ID_BKZ_GOLDBHOP";
			break;
		case "bkz_noob":
			map = "LEADERBOARD_ID_BKZ_NOOB";
			break;
		case "bkz_volcanobhop":
			map = "LEADERBOARD_ID_BKZ_VOLCANOBHOP";
			break;
		case "cg_coldbhop":
			map = "LEADERBOARD_ID_CG_COLDBHOP";
			break;
		case "clintmo_bhopriver":
			map = "LEADERBOARD_ID_CLINTMO_BHOPRIVER";
			break;
		case "clintmo_bhoptoon":
			map = "LEADERBOARD_ID_CLINTMO_BHOPTOON";
			break;
		case "cnd_flasherhop":
			map = "LEADERBOARD_ID_CND_FLASHERHOP";
			break;
		case "fu_plainhop":
			map = "LEADERBOARD_ID_FU_PLAINHOP";
			break;
		case "infrahealth_bhop":
			map = "LEADERBOARD_ID_INFRAHEALTH_BHOP";
			break;
		case "kzarg_longbhop":
			map = "LEADERBOARD_ID_KZARG_LONGBHOP";
			break;
		case "kzeed_prohop":
			map = "LEADERBOARD_ID_KZEED_PROHOP";
			break;
		case "kzm_fatalisbhop":
			map = "LEADERBOARD_ID_KZM_FATALISBHOP";
			break;
		case "mtd_mazebhop":
			map = "LEADERBOARD_ID_MTD_MAZEBHOP";
			break;
		case "py_bunnz":
			map = "LEADERBOARD_ID_PY_BUNNZ";
			break;
		case "shtkz_bhoprun":
			map = "LEADERBOARD_ID_SHTKZ_BHOPRUN";
			break;
		case "tundra_bhop":
			map = "LEADERBOARD_ID_TUNDRA_BHOP";
			break;
		case "bhkz_bronzebhop":
			map = "LEADERBOARD_ID_BHKZ_BRONZEBHOP";
			break;
		case "bhop_adventure":
			map = "LEADERBOARD_ID_BHOP_ADVENTURE";
			break;
		case "bhop_bloody":
			map = "LEADERBOARD_ID_BHOP_BLOODY";
			break;
		case "bhop_brk":
			map = "LEADERBOARD_ID_BHOP_BRK";
			break;
		case "bhop_eazy":
			map = "LEADERBOARD_ID_BHOP_EAZY";
			break;
		case "bhop_first":
			map = "LEADERBOARD_ID_BHOP_FIRST";
			break;
		case "bhop_max":
			map = "LEADERBOARD_ID_BHOP_MAX";
			break;
		case "bhop_molwiz":
			map = "LEADERBOARD_ID_BHOP_MOLWIZ";
			break;
		case "bhop_pedreiro":
			map = "LEADERBOARD_ID_BHOP_PEDREIRO";
			break;
		case "bhop_platinum":
			map = "LEADERBOARD_ID_BHOP_PLATINUM";
			break;
		case "bhop_poolday":
			map = "LEADERBOARD_ID_BHOP_POOLDAY";
			break;
		case "bhop_sand":
			map = "LEADERBOARD_ID_BHOP_SAND";
			break;
		case "bhop_tatueugen":
			map = "LEADERBOARD_ID_BHOP_TATUEUGEN";
			break;
		case "bhop_training":
			map = "LEADERBOARD_ID_BHOP_TRAINING";
			break;
		case "bhop_trainingfun":
			map = "LEADERBOARD_ID_BHOP_TRAININGFUN";
			break;
		case "bkz_nightlife":
			map = "LEADERBOARD_ID_BKZ_NIGHTLIFE";
			break;
		case "jro_snowcrate":
			map = "LEADERBOARD_ID_JRO_SNOWCRATE";
			break;
		case "kzarg_grassland":
			map = "LEADERBOARD_ID_KZARG_GRASSLAND";
			break;
		case "kzbr_cartoonbhop":
			map = "LEADERBOARD_ID_KZBR_CARTOONBHOP";
			break;
		}
		return map;
	}

	/// <summary>
	/// Speedrun leaderboard ids. bhop_adventure, bhop_eazy, bhop_trainingfun and kzarg_grassland
	/// have no entry here, so they return the empty string passed in.
	/// </summary>
	private string set_MapIDSpeed(string m, string map) {
		switch (m) {
		case "bhop_aeonflux":
			map = "LEADERBOARD_ID_SPEED_BHOP_AEONFLUX";
			break;
		case "bhop_avantura":
			map = "LEADERBOARD_ID_SPEED_BHOP_AVANTURA";
			break;
		case "bhop_blocks":
			map = "LEADERBOARD_ID_SPEED_BHOP_BLOCKS";
			break;
		case "bhop_cave":
			map = "LEADERBOARD_ID_SPEED_BHOP_CAVE";
			break;
		case "bhop_colorhop":
			map = "LEADERBOARD_ID_SPEED_BHOP_COLORHOP";
			break;
		case "bhop_continuous":
			map = "LEADERBOARD_ID_SPEED_BHOP_CONTINUOUS";
			break;
		case "bhop_csr":
			map = "LEADERBOARD_ID_SPEED_BHOP_CSR";
			break;
		case "bhop_darkstars":
			map = "LEADERBOARD_ID_SPEED_BHOP_DARKSTARS";
			break;
		case "bhop_desert":
			map = "LEADERBOARD_ID_SPEED_BHOP_DESERT";
			break;
		case "bhop_easyaztec":
			map = "LEADERBOARD_ID_SPEED_BHOP_EASYAZTEC";
			break;
		case "bhop_fabrit":
			map = "LEADERBOARD_ID_SPEED_BHOP_FABRIT";
			break;
		case "bhop_flyblocks":
			map = "LEADERBOARD_ID_SPEED_BHOP_FLYBLOCKS";
			break;
		case "bhop_gamebox":
			map = "LEADERBOARD_ID_SPEED_BHOP_GAMEBOX";
			break;
		case "bhop_iceberg":
			map = "LEADERBOARD_ID_SPEED_BHOP_ICEBERG";
			break;
		case "bhop_india":
			map = "LEADERBOARD_ID_SPEED_BHOP_INDIA";
			break;
		case "bhop_terrainhop":
			map = "LEADERBOARD_ID_SPEED_BHOP_TERRAINHOP";
			break;
		case "bhop_turm":
			map = "LEADERBOARD_ID_SPEED_BHOP_TURM";
			break;
		case "bhop_walls":
			map = "LEADERBOARD_ID_SPEED_BHOP_WALLS";
			break;
		case "bkz_bhopaztec":
			map = "LEADERBOARD_ID_SPEED_BKZ_BHOPAZTEC";
			break;
		case "bkz_goldbhop":
			map = "LEADERBOARD_ID_SPEED_BKZ_GOLDBHOP";
			break;
		case "bkz_noob":
			map = "LEADERBOARD_ID_SPEED_BKZ_NOOB";
			break;
		case "bkz_volcanobhop":
			map = "LEADERBOARD_ID_SPEED_BKZ_VOLCANOBHOP";
			break;
		case "cg_coldbhop":
			map = "LEADERBOARD_ID_SPEED_CG_COLDBHOP";
			break;
		case "clintmo_bhopriver":
			map = "LEADERBOARD_ID_SPEED_CLINTMO_BHOPRIVER";
			break;
		case "clintmo_bhoptoon":
			map = "LEADERBOARD_ID_SPEED_CLINTMO_BHOPTOON";
			break;
		case "cnd_flasherhop":
			map = "LEADERBOARD_ID_SPEED_CND_FLASHERHOP";
			break;
		case "fu_plainhop":
			map = "LEADERBOARD_ID_SPEED_FU_PLAINHOP";
			break;
		case "infrahealth_bhop":
			map = "LEADERBOARD_ID_SPEED_INFRAHEALTH_BHOP";
			break;
		case "kzarg_longbhop":
			map = "LEADERBOARD_ID_SPEED_KZARG_LONGBHOP";
			break;
		case "kzeed_prohop":
			map = "LEADERBOARD_ID_SPEED_KZEED_PROHOP";
			break;
		case "kzm_fatalisbhop":
			map = "LEADERBOARD_ID_SPEED_KZM_FATALISBHOP";
			break;
		case "mtd_mazebhop":
			map = "LEADERBOARD_ID_SPEED_MTD_MAZEBHOP";
			break;
		case "py_bunnz":
			map = "LEADERBOARD_ID_SPEED_PY_BUNNZ";
			break;
		case "shtkz_bhoprun":
			map = "LEADERBOARD_ID_SPEED_SHTKZ_BHOPRUN";
			break;
		case "tundra_bhop":
			map = "LEADERBOARD_ID_SPEED_TUNDRA_BHOP";
			break;
		case "bhkz_bronzebhop":
			map = "LEADERBOARD_ID_SPEED_BHKZ_BRONZEBHOP";
			break;
		case "bhop_bloody":
			map = "LEADERBOARD_ID_SPEED_BHOP_BLOODY";
			break;
		case "bhop_brk":
			map = "LEADERBOARD_ID_SPEED_BHOP_BRK";
			break;
		case "bhop_first":
			map = "LEADERBOARD_ID_SPEED_BHOP_FIRST";
			break;
		case "bhop_max":
			map = "LEADERBOARD_ID_SPEED_BHOP_MAX";
			break;
		case "bhop_molwiz":
			map = "LEADERBOARD_ID_SPEED_BHOP_MOLWIZ";
			break;
		case "bhop_pedreiro":
			map = "LEADERBOARD_ID_SPEED_BHOP_PEDREIRO";
			break;
		case "bhop_platinum":
			map = "LEADERBOARD_ID_SPEED_BHOP_PLATINUM";
			break;
		case "bhop_poolday":
			map = "LEADERBOARD_ID_SPEED_BHOP_POOLDAY";
			break;
		case "bhop_sand":
			map = "LEADERBOARD_ID_SPEED_BHOP_SAND";
			break;
		case "bhop_tatueugen":
			map = "LEADERBOARD_ID_SPEED_BHOP_TATUEUGEN";
			break;
		case "bhop_training":
			map = "LEADERBOARD_ID_SPEED_BHOP_TRAINING";
			break;
		case "bkz_nightlife":
			map = "LEADERBOARD_ID_SPEED_BKZ_NIGHTLIFE";
			break;
		case "jro_snowcrate":
			map = "LEADERBOARD_ID_SPEED_JRO_SNOWCRATE";
			break;
		case "kzbr_cartoonbhop":
			map = "LEADERBOARD_ID_SPEED_KZBR_CARTOONBHOP";
			break;
		}
		return map;
	}


	/// <summary>
	/// Base time in seconds per scene for rewardCount. Unlisted scenes keep the 0 passed in, and
	/// bhop_gamebox is set to 0 as well.
	/// </summary>
	private int set_MapTime(string m, int time) {
		switch (m) {
		case "bhop_aeonflux":
			time = 37;
			break;
		case "bhop_avantura":
			time = 89;
			break;
		case "bhop_blocks":
			time = 55;
			break;
		case "bhop_cave":
			time = 46;
			break;
		case "bhop_colorhop":
			time = 92;
			break;
		case "bhop_continuous":
			time = 45;
			break;
		case "bhop_csr":
			time = 59;
			break;
		case "bhop_darkstars":
			time = 128;
			break;
		case "bhop_desert":
			time = 83;
			break;
		case "bhop_easyaztec":
			time = 69;
			break;
		case "bhop_fabrit":
			time = 38;
			break;
		case "bhop_flyblocks":
			time = 44;
			break;
		case "bhop_gamebox":
			time = 0;
			break;
		case "bhop_iceberg":
			time = 40;
			break;
		case "bhop_india":
			time = 53;
			break;
		case "bhop_terrainhop":
			time = 36;
			break;
		case "bhop_turm":
			time = 89;
			break;
		case "bhop_walls":
			time = 96;
			break;
		case "bkz_bhopaztec":
			time = 77;
			break;
		case "bkz_goldbhop":
			time = 91;
			break;
		case "bkz_noob":
			time = 10;
			break;
		case "bkz_volcanobhop":
			time = 121;
			break;
		case "cg_coldbhop":
			time = 69;
			break;
		case "clintmo_bhopriver":
			time = 22;
			break;
		case "clintmo_bhoptoon":
			time = 44;
			break;
		case "cnd_flasherhop":
			time = 105;
			break;
		case "fu_plainhop":
			time = 237;
			break;
		case "infrahealth_bhop":
			time = 22;
			break;
		case "kzarg_longbhop":
			time = 69;
			break;
		case "kzeed_prohop":
			time = 74;
			break;
		case "kzm_fatalisbhop":
			time = 15;
			break;
		case "mtd_mazebhop":
			time = 38;
			break;
		case "py_bunnz":
			time = 51;
			break;
		case "shtkz_bhoprun":
			time = 23;
			break;
		case "tundra_bhop":
			time = 216;
			break;
		case "bhkz_bronzebhop":
			time = 100;
			break;
		case "bhop_adventure":
			time = 100;
			break;
		case "bhop_bloody":
			time = 100;
			break;
		case "bhop_brk":
			time = 100;
			break;
		case "bhop_eazy":
			time = 100;
			break;
		case "bhop_first":
			time = 100;
			break;
		case "bhop_max":
			time = 100;
			break;
		case "bhop_molwiz":
			time = 100;
			break;
		case "bhop_pedreiro":
			time = 100;
			break;
		case "bhop_platinum":
			time = 100;
			break;
		case "bhop_poolday":
			time = 100;
			break;
		case "bhop_sand":
			time = 100;
			break;
		case "bhop_tatueugen":
			time = 100;
			break;
		case "bhop_training":
			time = 100;
			break;
		case "bhop_trainingfun":
			time = 100;
			break;
		case "bkz_nightlife":
			time = 100;
			break;
		case "jro_snowcrate":
			time = 100;
			break;
		case "kzarg_grassland":
			time = 100;
			break;
		case "kzbr_cartoonbhop":
			time = 100;
			break;
		}
		return time;
	}

	/// <summary>
	/// Reward coefficient per scene. bhop_adventure, bhop_eazy, bhop_trainingfun and
	/// kzarg_grassland are not listed and get 0. For example, bhop_adventure with base time 100
	/// earns (int)(0+10) = 10 in every tier.
	/// </summary>
	private int set_MapCoef(string m, int coef) {
		switch (m) {
		case "bhop_aeonflux":
			coef = 100;
			break;
		case "bhop_avantura":
			coef = 25;
			break;
		case "bhop_blocks":
			coef = 25;
			break;
		case "bhop_cave":
			coef = 25;
			break;
		case "bhop_colorhop":
			coef = 50;
			break;
		case "bhop_continuous":
			coef = 25;
			break;
		case "bhop_csr":
			coef = 25;
			break;
		case "bhop_darkstars":
			coef = 50;
			break;
		case "bhop_desert":
			coef = 100;
			break;
		case "bhop_easyaztec":
			coef = 50;
			break;
		case "bhop_fabrit":
			coef = 25;
			break;
		case "bhop_flyblocks":
			coef = 25;
			break;
		case "bhop_gamebox":
			coef = 25;
			break;
		case "bhop_iceberg":
			coef = 50;
			break;
		case "bhop_india":
			coef = 100;
			break;
		case "bhop_terrainhop":
			coef = 25;
			break;
		case "bhop_turm":
			coef = 50;
			break;
		case "bhop_walls":
			coef = 50;
			break;
		case "bkz_bhopaztec":
			coef = 50;
			break;
		case "bkz_goldbhop":
			coef = 50;
			break;
		case "bkz_noob":
			coef = 25;
			break;
		case "bkz_volcanobhop":
			coef = 50;
			break;
		case "cg_coldbhop":
			coef = 50;
			break;
		case "clintmo_bhopriver":
			coef = 25;
			break;
		case "clintmo_bhoptoon":
			coef = 25;
			break;
		case "cnd_flasherhop":
			coef = 100;
			break;
		case "fu_plainhop":
			coef = 100;
			break;
		case "infrahealth_bhop":
			coef = 25;
			break;
		case "kzarg_longbhop":
			coef = 25;
			break;
		case "kzeed_prohop":
			coef = 100;
			break;
		case "kzm_fatalisbhop":
			coef = 25;
			break;
		case "mtd_mazebhop":
			coef = 50;
			break;
		case "py_bunnz":
			coef = 50;
			break;
		case "shtkz_bhoprun":
			coef = 25;
			break;
		case "tundra_bhop":
			coef = 100;
			break;
		case "bhkz_bronzebhop":
			coef = 100;
			break;
		case "bhop_bloody":
			coef = 25;
			break;
		case "bhop_brk":
			coef = 50;
			break;
		case "bhop_first":
			coef = 50;
			break;
		case "bhop_max":
			coef = 50;
			break;
		case "bhop_molwiz":
			coef = 100;
			break;
		case "bhop_pedreiro":
			coef = 50;
			break;
		case "bhop_platinum":
			coef = 50;
			break;
		case "bhop_poolday":
			coef = 25;
			break;
		case "bhop_sand":
			coef = 25;
			break;
		case "bhop_tatueugen":
			coef = 25;
			break;
		case "bhop_training":
			coef = 25;
			break;
		case "bkz_nightlife":
			coef = 25;
			break;
		case "jro_snowcrate":
			coef = 50;
			break;
		case "kzbr_cartoonbhop":
			coef = 25;
			break;
		}
		return coef;
	}

	/// <summary>
	/// Maps a scene name to a short name with a speed_ prefix. An unlisted scene returns the map
	/// argument unchanged.
	/// </summary>
	private string replace_MapID(string m, string map) {
		switch (m) {
		case "bhop_aeonflux":
			map = "speed_aeonflux";
			break;
		case "bhop_avantura":
			map = "speed_avantura";
			break;
		case "bhop_blocks":
			map = "speed_blocks";
			break;
		case "bhop_cave":
			map = "speed_cave";
			break;
		case "bhop_colorhop":
			map = "speed_colorhop";
			break;
		case "bhop_continuous":
			map = "speed_continuous";
			break;
		case "bhop_csr":
			map = "speed_csr";
			break;
		case "bhop_darkstars":
			map = "speed_darkstars";
			break;
		case "bhop_desert":
			map = "speed_desert";
			break;
		case "bhop_easyaztec":
			map = "speed_easyaztec";
			break;
		case "bhop_fabrit":
			map = "speed_fabrit";
			break;
		case "bhop_flyblocks":
			map = "speed_flyblocks";
			break;
		case "bhop_gamebox":
			map = "speed_gamebox";
			break;
		case "bhop_iceberg":
			map = "speed_iceberg";
			break;
		case "bhop_india":
			map = "speed_india";
			break;
		case "bhop_terrainhop":
			map = "speed_terrainhop";
			break;
		case "bhop_turm":
			map = "speed_turm";
			break;
		case "bhop_walls":
			map = "speed_walls";
			break;
		case "bkz_bhopaztec":
			map = "speed_bhopaztec";
			break;
		case "bkz_goldbhop":
			map = "speed_goldbhop";
			break;
		case "bkz_noob":
			map = "speed_noob";
			break;
		case "bkz_volcanobhop":
			map = "speed_volcanobhop";
			break;
		case "cg_coldbhop":
			map = "speed_coldbhop";
			break;
		case "clintmo_bhopriver":
			map = "speed_bhopriver";
			break;
		case "clintmo_bhoptoon":
			map = "speed_bhoptoon";
			break;
		case "cnd_flasherhop":
			map = "speed_flasherhop";
			break;
		case "fu_plainhop":
			map = "speed_plainhop";
			break;
		case "infrahealth_bhop":
			map = "speed_infrahealth";
			break;
		case "kzarg_longbhop":
			map = "speed_longbhop";
			break;
		case "kzeed_prohop":
			map = "speed_prohop";
			break;
		case "kzm_fatalisbhop":
			map = "speed_fatalisbhop";
			break;
		case "mtd_mazebhop":
			map = "speed_mazebhop";
			break;
		case "py_bunnz":
			map = "speed_bunnz";
			break;
		case "shtkz_bhoprun":
			map = "speed_bhoprun";
			break;
		case "tundra_bhop":
			map = "speed_tundra";
			break;
		case "bhkz_bronzebhop":
			map = "speed_bronzebhop";
			break;
		case "bhop_adventure":
			map = "speed_adventure";
			break;
		case "bhop_bloody":
			map = "speed_bloody";
			break;
		case "bhop_brk":
			map = "speed_brk";
			break;
		case "bhop_eazy":
			map = "speed_eazy";
			break;
		case "bhop_first":
			map = "speed_first";
			break;
		case "bhop_max":
			map = "speed_max";
			break;
		case "bhop_molwiz":
			map = "speed_molwiz";
			break;
		case "bhop_pedreiro":
			map = "speed_pedreiro";
			break;
		case "bhop_platinum":
			map = "speed_platinum";
			break;
		case "bhop_poolday":
			map = "speed_poolday";
			break;
		case "bhop_sand":
			map = "speed_sand";
			break;
		case "bhop_tatueugen":
			map = "speed_tatueugen";
			break;
		case "bhop_training":
			map = "speed_training";
			break;
		case "bhop_trainingfun":
			map = "speed_trainingfun";
			break;
		case "bkz_nightlife":
			map = "speed_nightlife";
			break;
		case "jro_snowcrate":
			map = "speed_snowcrate";
			break;
		case "kzarg_grassland":
			map = "speed_grassland";
			break;
		case "kzbr_cartoonbhop":
			map = "speed_cartoonbhop";
			break;
		}
		return map;
	}
}
