/*
 * Wires the attached UI Button to the persistent GameManager so that each click calls Back; the
 * GameManager is found by its tag, so an object with that tag must exist when this component wakes
 * and starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent (typeof (UnityEngine.UI.Button))]
public class BackButton : MonoBehaviour {
	GameManager gameManager;
	bool foundGM = false;
	// Use this for initialization
	void Awake () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
	}
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
	    GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
			gameManager.Back();			
		});    
	}

	void Update () {
	}
 
}
