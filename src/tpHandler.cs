using UnityEngine;

/// <summary>
/// A teleport pad: a player touching it is moved to dest_point.
/// </summary>
public class tpHandler : MonoBehaviour {
	public Transform dest_point;
}
