using UnityEngine;

/// <summary>
/// The map search of the multiplayer menu; maps_panel holds the room slots it looks through.
/// </summary>
public class mapsearchHandler : MonoBehaviour {
	public GameObject[] maps_panel;
}
