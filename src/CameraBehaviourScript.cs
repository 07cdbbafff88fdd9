using UnityEngine;

public class CameraBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		// Needs a "GameSize" object in the scene that has GameSizeBehaviourScript.
		Camera.main.orthographicSize = GameObject.Find("GameSize").GetComponent<GameSizeBehaviourScript>().orthoSize;
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
