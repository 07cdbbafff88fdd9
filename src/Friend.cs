using UnityEngine;

/// <summary>
/// Whether the player of this score row is a friend.
/// </summary>
public class Friend : MonoBehaviour {
	public bool friend;
}
