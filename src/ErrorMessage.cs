using UnityEngine;

/// <summary>
/// Holds a GameManager reference set in the editor.
/// </summary>
public class ErrorMessage : MonoBehaviour {

	public GameManager gameManagerS;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
