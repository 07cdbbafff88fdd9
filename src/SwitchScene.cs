using UnityEngine;

/// <summary>
/// Goes back on its own after TIMEOUT_SCREEN seconds.
/// </summary>
public class SwitchScene : MonoBehaviour {
	float time;
	// Use this for initialization
	void Start () {
		time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// Back is called every frame after the timeout, but it does nothing while a scene is still
		// loading.
		if(time > GameManager.TIMEOUT_SCREEN) GameObject.Find("GameManager").GetComponent<GameManager>().Back();
	}
}
