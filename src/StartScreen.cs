/*
 * Connects the start screen's buttons to GameManager actions when the scene starts. It disables
 * the highscore button when GameManager reports no stored login data.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScreen : MonoBehaviour {

    public Button onlineButton;
    public Button offlineButton;
    public Button facebookButton;
    public Button highscoreButton;
    public Button addFriendButton;
    public Button helpButton;

	public GameObject highScoreList;
	public GameObject highScore;

	public GameObject topScoreList;
	public GameObject personalScoreList;
	public GameObject personalScore;

    public GameObject publicScoreList;
	public GameObject publicScore;

	GameManager gameManagerS;
	Socket socket;

	bool facebookButtonToggle;

    // Use this for initialization
    void Start () {
		// Both lookups need scene objects named exactly GameManager and Socket; if either is
		// missing, the GetComponent call fails with a null reference.
		gameManagerS = GameObject.Find("GameManager").GetComponent<GameManager>();
		socket = GameObject.Find ("Socket").GetComponent<Socket> ();
		
		//add listener to button
		onlineButton.onClick.AddListener (() => gameManagerS.StartMultiplayer ());
		helpButton.onClick.AddListener (() => gameManagerS.StartHelp ());
		highscoreButton.onClick.AddListener (() => gameManagerS.StartHighScore ());
		addFriendButton.onClick.AddListener (() => gameManagerS.StartAddFriend ());

		//Check if loggedin if so enable highscore button
		if (!gameManagerS.checkLoginData ()) {
			// The button stays visible but cannot be clicked, and because Start runs once, this
			// check is not repeated after a later login.
			highscoreButton.interactable = false;
		}
    }

    // Update is called once per frame
    void Update () {
	
	}
}
