using UnityEngine;

public class CameraBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		// Needs a "GameSize" object in the scene that has GameSizeBehaviourScript.
		GameObject GameSize = GameObject.Find("GameSize");
		GameSizeBehaviourScript GameSizeBehaviour = GameSize.GetComponent<GameSizeBehaviourScript>();
		Camera.main.orthographicSize = GameSizeBehaviour.orthoSize;
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
