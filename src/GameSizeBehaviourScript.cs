using UnityEngine;

/// <summary>
/// Holds the orthographic size the camera takes for this scene.
/// </summary>
public class GameSizeBehaviourScript : MonoBehaviour {
	public float orthoSize = 5;
}
