using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's map list: online_mp and online_mpsp hold, by the same index as map_names, the
/// player count text of each map's normal and speed room.
/// </summary>
public class menuManager : MonoBehaviour {
	public string[] map_names;
	public Text[] online_mp;
	public Text[] online_mpsp;
}
