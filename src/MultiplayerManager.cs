/*
 * Runs the multiplayer menu over Photon. multiplayerEnter connects and shows the loading panel,
 * which OnJoinedLobby hides again; if connecting fails, OnFailedToConnectToPhoton reloads the menu
 * scene. multiplayerRefresh rebuilds the room slots from the room list and shares them with the
 * map search handler. On the first room list update, OnReceivedRoomListUpdate writes per-map
 * player counts into the menu manager's labels, and multiplayerExit disconnects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class multiplayerManager : MonoBehaviour {

    public menuManager _mmanager;
    public GameObject loading_panel;
    public GameObject multiplayer_slot;
    public GameObject[] mp_slots;
    public Transform content_slot;
    public mapsearchHandler mapsearch_h;
    public Sprite[] MPMap_sprites;
    public Text pl_online;
    /// <summary>
    /// Guards OnReceivedRoomListUpdate so the labels are filled only on the first update; no code
    /// in this class sets it back to false.
    /// </summary>
    bool isSynced = false;
    // Use this for initialization
    public void Start () {
        // Clears the spectator room and map at start, so no spectator target from earlier stays
        // set while this menu is open.
        Globals.MP_SpectatorViewRoom = string.Empty;
        Globals.MP_SpectatorViewMap = string.Empty;
        loading_panel.SetActive(false);
    }

    public void multiplayerEnter()
    {
        // Only an authenticated social user, or a run inside the Windows editor, gets to connect;
        // anyone else is sent back to the menu scene.
        if (Social.localUser.authenticated || (Application.platform == RuntimePlatform.WindowsEditor))
        {
            loading_panel.SetActive(true);
            // "2.0" is the game version string Photon uses to match clients, so only clients
            // passing the same string see each other's rooms.
            PhotonNetwork.ConnectUsingSettings("2.0");
        }
        else SceneManager.LoadScene("menu");
        print("attempt to connect");
    }
    public void multiplayerRefresh()
    {
        loading_panel.SetActive(true);
        PhotonNetwork.GetRoomList();
        // Destroys the previous slots before new ones are built, so a refresh does not stack
        // duplicate entries in the list.
        if (mp_slots.Length > 0)
            foreach (GameObject room_object in mp_slots)
            {
                Destroy(room_object);
            }
        List<GameObject> rooms = new List<GameObject>();
        foreach (RoomInfo game in PhotonNetwork.GetRoomList())
        {
            // Each room gets a slot named after it, and the slot prefab must have children named
            // room_name, room_play, room_map and Image, or Find returns null and the next access
            // throws. The player text reads like "3/8".
            GameObject room_slot = Instantiate(multiplayer_slot, content_slot);
            room_slot.name = game.Name;
            room_slot.transform.Find("room_name").GetComponent<Text>().text = game.Name;
            room_slot.transform.Find("room_play").GetComponent<Text>().text = game.PlayerCount + "/" + game.MaxPlayers;
            // The map name comes from the room's "map" custom property, and the text is set before
            // the child is renamed to that map, because after the rename Find("room_map") would no
            // longer match.
            room_slot.transform.Find("room_map").GetComponent<Text>().text = (string)game.CustomProperties["map"];
            room_slot.transform.Find("room_map").name = (string)game.CustomProperties["map"];
            room_slot.transform.Find("Image").GetComponent<Image>().sprite = MPMap_sprite((string)game.CustomProperties["map"]);
            rooms.Add(room_slot);
        }

        // Keeping the new array lets the next refresh destroy exactly these slots, and the search
        // handler receives the same array reference.
        mp_slots = rooms.ToArray();
        mapsearch_h.maps_panel = mp_slots;

        loading_panel.SetActive(false);
    }
    public void multiplayerExit()
    {
        loading_panel.SetActive(false);
        PhotonNetwork.Disconnect();
    }
    void refreshPause()
    {
        multiplayerRefresh();
    }
    /// <summary>
    /// Maps a map name to a fixed index in MPMap_sprites, so the array order set in the inspector
    /// must follow this switch; for example "bhop_cave" gives index 3. An unknown or null name
    /// falls to default and returns null, which leaves the slot image without a sprite.
    /// </summary>
    public Sprite MPMap_sprite(string map)
    {
        Sprite tex = null;

        switch (map)
        {
            case "bhop_aeonflux":
                tex = MPMap_sprites[0];
                break;
            case "bhop_avantura":
                tex = MPMap_sprites[1];
                break;
            case "bhop_blocks":
                tex = MPMap_sprites[2];
                break;
            case "bhop_cave":
                tex = MPMap_sprites[3];
                break;
            case "bhop_colorhop":
                tex = MPMap_sprites[4];
                break;
            case "bhop_continuous":
                tex = MPMap_sprites[5];
                break;
            case "bhop_csr":
                tex = MPMap_sprites[6];
                break;
            case "bhop_darkstars":
                tex = MPMap_sprites[7];
                break;
            case "bhop_desert":
                tex = MPMap_sprites[8];
                break;
            case "bhop_easyaztec":
                tex = MPMap_sprites[9];
                break;
            case "bhop_fabrit":
                tex = MPMap_sprites[10];
                break;
            case "bhop_flyblocks":
                tex = MPMap_sprites[11];
                break;
            case "bhop_gamebox":
                tex = MPMap_sprites[12];
                break;
            case "bhop_iceberg":
                tex = MPMap_sprites[13];
                break;
            case "bhop_india":
                tex = MPMap_sprites[14];
                break;
            case "bhop_terrainhop":
                tex = MPMap_sprites[15];
                break;
            case "bhop_turm":
                tex = MPMap_sprites[16];
                break;
            case "bhop_walls":
                tex = MPMap_sprites[17];
                break;
            case "bkz_bhopaztec":
                tex = MPMap_sprites[18];
                break;
            case "bkz_goldbhop":
                tex = MPMap_sprites[19];
                break;
            case "bkz_noob":
                tex = MPMap_sprites[20];
                break;
            case "bkz_volcanobhop":
                tex = MPMap_sprites[21];
                break;
            case "cg_coldbhop":
                tex = MPMap_sprites[22];
                break;
            case "clintmo_bhopriver":
                tex = MPMap_sprites[23];
                break;
            case "clintmo_bhoptoon":
                tex = MPMap_sprites[24];
                break;
            case "cnd_flasherhop":
                tex = MPMap_sprites[25];
                break;
            case "fu_plainhop":
                tex = MPMap_sprites[26];
                break;
            case "infrahealth_bhop":
                tex = MPMap_sprites[27];
                break;
            case "kzarg_longbhop":
                tex = MPMap_sprites[28];
                break;
            case "kzeed_prohop":
                tex = MPMap_sprites[29];
                break;
            case "kzm_fatalisbhop":
                tex = MPMap_sprites[30];
                break;
            case "mtd_mazebhop":
                tex = MPMap_sprites[31];
                break;
            case "py_bunnz":
                tex = MPMap_sprites[32];
                break;
            case "shtkz_bhoprun":
                tex = MPMap_sprites[33];
                break;
            case "tundra_bhop":
                tex = MPMap_sprites[34];
                break;

            default:
                break;
        }
        return tex;

    }
    

    
    #region CONNECTING

    void ConnectToServer()
    {
        PhotonNetwork.ConnectUsingSettings("2.0");
    }
    /// <summary>
    /// A failed connection returns the player to the menu scene, so the loading panel is not left
    /// up.
    /// </summary>
    void OnFailedToConnectToPhoton()
    {
        SceneManager.LoadScene("menu");
    }
    void OnJoinedLobby()
    {
        loading_panel.SetActive(false);
        
    }

    static Dictionary<string, int> gv;
    /// <summary>
    /// Walks map_names twice, with index i tying each map to the label at the same position in
    /// online_mp and online_mpsp, so those label arrays need at least as many entries. The first
    /// pass matches rooms named exactly after the map; the second matches the map name plus
    /// "_speed", so a room "bhop_cave_speed" with 2 players sets that map's speed label to
    /// "Players: 2".
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        if (!isSynced)
        {
            int i = 0;
            isSynced = true;

            foreach (string map in _mmanager.map_names)
            {
                // Each label is cleared first, so a map with no matching room shows blank rather
                // than an old count.
                _mmanager.online_mp[i].text = string.Empty;
                foreach (RoomInfo game in PhotonNetwork.GetRoomList())
                {
                    if (game.Name == map)
                    {
                        _mmanager.online_mp[i].text = "Players: " + game.PlayerCount;
                    }
                }
                i++;
            }
            i = 0;
            foreach (string map in _mmanager.map_names)
            {
                _mmanager.online_mpsp[i].text = string.Empty;
                foreach (RoomInfo game in PhotonNetwork.GetRoomList())
                {
                    if (game.Name == map + "_speed")
                    {
                        _mmanager.online_mpsp[i].text = "Players: " + game.PlayerCount;
                    }
                }
                i++;
            }
        }
    }
    #endregion
}
