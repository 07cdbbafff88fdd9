using UnityEngine;

/// <summary>
/// Keeps this object across scene loads.
/// </summary>
public class Background : MonoBehaviour {
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
