/*
 * Persists across scenes as the central controller: it loads scenes behind a fade overlay, tracks
 * which scene is active or pending, runs the multiplayer game clock, and forwards server data from
 * Socket to the scene's GameController or high-score view. Scene changes go through LoadLevel,
 * which sets sceneState to -1 and sceneLoading to the target until OnLevelWasLoaded records the
 * new scene. CheckScene treats a scene as current only when no load is pending. Each frame, Update
 * advances the clock, raises GameTimeChanged when the slot changes, and returns to the start
 * screen on a connection timeout or Escape. Leaving or pausing a multiplayer game goes through
 * ResetMPGame, which can also close the socket.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class GameManager : MonoBehaviour {
	//Global variables
	/// <summary>
	/// Scene indices must match the build order, since LoadLevel and OnLevelWasLoaded compare
	/// against these values.
	/// </summary>
	public static int SCENE_MAIN = 0;
	public static int SCENE_REGISTER = 1;
	public static int SCENE_MULTIPLAYER = 2;
	public static int SCENE_CONNECTION_ERROR = 3;
	public static int SCENE_STARTSCREEN = 4;
	public static int SCENE_HIGHSCORE = 5;
	public static int SCENE_ADD_FRIEND = 6;
	public static int SCENE_HELP = 7;
	public static int PLAYTIME_END = 17;
	public static string GAME_VERSION =  "unity_1_1";

	public static string AD_ID_IOS = "YOUR_ADMOB_IOS_AD_UNIT_ID";
	public static string AD_ID_ANDROID = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
	public static string AD_ID_WP = string.Empty;	
	public static bool ENABLE_ADS = false;

	//TIMEOUT: Max time without a connection (s)
	public static float TIMEOUT_MAX_TIME = 100;
	//Time (s) after which a screen goes back
	public static float TIMEOUT_SCREEN = 5;
	public static float MAX_TIME_MULTITASKING = 20; 

	/// <summary>
	/// Seconds into the current multiplayer cycle; CalculateGameTime divides it by durationGameTime
	/// to get gameTime.
	/// </summary>
	public float sec;

	//point in Time
	public int gameTime;
	/// <summary>
	/// Once gameTime reaches this value, CalculateGameTime wraps sec back to 0.
	/// </summary>
	public int maxGameTime = 19;
	/// <summary>
	/// Length of one game-time slot in seconds; for example, sec 25 gives gameTime 2.
	/// </summary>
	private float durationGameTime = 10;
	//event handler to control time
	public event EventHandler<TimeChangeEventArgs> GameTimeChanged;

	//Is there currently a game
	public bool multiplayerGameStarted;
	//Saved values from the last game, which is shown at the end
	public NumberModel savedNumbers;
	public ScoreBoardModel savedScore = new ScoreBoardModel();
	public int gameId;

	//Scene loading
	public Image sceneAnimation;
	public Text sceneAnimationText;

	/// <summary>
	/// Value of totalTimePlaying when the server last sent a non-error message; CheckTimeOut
	/// measures the timeout from here.
	/// </summary>
	private float lastConnectionTime;

	//Control if facebook data is sended.
	private bool sendedFacebookFriends = false;
	public bool fbData = false;

	//Sys
	private float totalTimePlaying;
	private float gameState = 0;
	//last game time
	private int lastGameTime;
	private Socket socketObjS;

	private GameController gameControllerS;
	private UIScript UIObjectS;
	public FacebookModel facebookFriends;

	//Are we waiting for the start of the next game
	public bool waitingForGame;
	public string error;
	public float lastExitTime;

	private float lastSec;
	public int sceneState;
	public bool acceptedSocketPolicy;

	/// <summary>
	/// Stored as JSON in PlayerPrefs under "highScore". Every get deserializes a new object, so
	/// changes to a returned instance persist only if it is assigned back.
	/// </summary>
	public HighScoreModel highScores {
		get { return JsonConvert.DeserializeObject<HighScoreModel>(PlayerPrefs.GetString("highScore")); }
		set { PlayerPrefs.SetString("highScore", JsonConvert.SerializeObject(value)); }
	}

	/// <summary>
	/// Keeps this object across scene loads and caches the Socket that later calls rely on, so a
	/// Socket object must exist in the first scene.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 50;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//Look for Socket
		socketObjS = GameObject.Find("Socket").GetComponent<Socket>();
	}
		
	void Start () {
		// Subscribed once here; because this object persists, both handlers stay attached across
		// every scene.
		GameTimeChanged += ChangeScene;
		GameTimeChanged += CheckFacebookData;
		Application.LoadLevel(SCENE_STARTSCREEN);
	}

	/// <summary>
	/// Pausing drops the multiplayer game and closes the connection; on resume, a still-recorded
	/// multiplayer scene is left through Back, which loads the start screen.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			ResetMPGame(true);
		} else {
			if(CheckScene(SCENE_MULTIPLAYER)) {
				Back();
			}
		}

	}

	private void StartLevelAnimation(int direction, int level = -1, int fillOrigin = 0) {
		StopAllCoroutines();
		StartCoroutine(LevelAnimation(direction, level, fillOrigin));
	}

	private IEnumerator LevelAnimation(int direction, int level, int fillOrigin = 0) {
		sceneAnimation.gameObject.SetActive(true);
		Color beginColor = sceneAnimation.color;
		Color endColor = new Color(beginColor.r, beginColor.g, beginColor.b, direction);

		Color beginColorText = sceneAnimationText.color;
		Color endColorText = new Color(beginColorText.r, beginColorText.g, beginColorText.b, direction);
		
		float elapsedTime = 0;
		float dur = 0.5f;
		// The loop ends only when the colour equals endColor; Color.Lerp clamps t at 1, so once
		// 0.5 s have passed the next frame sets the end colour exactly.
		while (sceneAnimation.color != endColor) {
			float t = (elapsedTime)/dur;
			// Smootherstep easing, 6t^5 - 15t^4 + 10t^3. For example, t 0.5 stays 0.5, while t 0.1
			// becomes about 0.0086.
			t = t*t*t*(t * (6f*t - 15f) + 10f);
			
			Color amount = Color.Lerp(beginColor, endColor, t);
			sceneAnimation.color = amount;

			Color amountText = Color.Lerp(beginColorText, endColorText, t);
			sceneAnimationText.color = amountText;
			
			elapsedTime += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}

		//animation finished, load next scene
		if (level > 0) {
			Application.LoadLevel (level);
		} 
		if(direction == 0) {
			sceneAnimation.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears sceneLoading and sets sceneState, ending the pending state that LoadLevel began. The
	/// ScoreBoard and GameController are looked up again because they belong to the newly loaded
	/// multiplayer scene.
	/// </summary>
	void OnLevelWasLoaded(int level){
		Dev.Log("Level: " + level + " has loaded");
		StartLevelAnimation (0, -1, 0);
		sceneLoading = -1;
		
		sceneState = level;
		if (level == SCENE_MULTIPLAYER) {
			UIObjectS = GameObject.Find("ScoreBoard").GetComponent<UIScript>();
			gameControllerS = GameObject.Find("GameController").GetComponent<GameController>();
			socketObjS.GameStarted();
		}

		if(level == SCENE_STARTSCREEN) {
			socketObjS.ResetConnectionAttempts();
		}
	}

	/**
	 * Is called when new game data is available
	 */
	public void OnLevelData(NumberModel data) {
		gameId = data.gameId;
		if (sceneState != SCENE_MULTIPLAYER) {
			// Outside the multiplayer scene, the numbers are kept for later display.
			savedNumbers = data;
		}

		if (multiplayerGameStarted) {
			// Moves the clock to the slot before currentNumber; for example, currentNumber 5 sets
			// sec to 40, so gameTime reads 4.
			ForceSetGameTime(data.currentNumber-1);
			waitingForGame = false;
		}

		if(sceneState == SCENE_MULTIPLAYER)
			gameControllerS.OnNewNumbers(data);
	}

	public void OnHighScores(HighScoreModel data) {

		if(data != null) {
			highScores = data;

			if(sceneState == SCENE_HIGHSCORE){
				GameObject.Find("HighScore").GetComponent<Highscore>().SetHighScore(data);
			}
		}
	}

	public void GetHighScore() {
		if(socketObjS.connection) {
			socketObjS.GetHighScores();
		} else {
			socketObjS.Connect(false);
		}
	}

	public void StartMultiplayer() {
		// Stored credentials decide the route: with them, connect and log in (or log in on an
		// existing connection) and enter the game; without them, connect without login and open
		// registration.
		if(checkLoginData()){
			if(!socketObjS.connection) {
				socketObjS.Connect(true);
			} else {
				if(!socketObjS.loggedIn) {
					socketObjS.Login();
				}
			}

			multiplayerGameStarted = true;
			gameTime = 0;
			LoadLevel(SCENE_MULTIPLAYER);
			// Starts the timeout window now, so CheckTimeOut does not fire before the first server
			// message arrives.
			lastConnectionTime = totalTimePlaying;
		} else {
			if(!socketObjS.connection) {
				socketObjS.Connect(false);
			} 
			LoadLevel(SCENE_REGISTER);
		}
	}

	public void StartHelp() {
		LoadLevel(SCENE_HELP);
	} 

	public void StartAddFriend() {
		LoadLevel(SCENE_ADD_FRIEND);
	} 

	public void StartHighScore() {
		LoadLevel(SCENE_HIGHSCORE);
	} 

	public void ConnectionError(string data = null) {
		error = "Played to much Tengo?";
		ResetMPGame(true);
		// Skips a second load when the error scene is already pending.
		if(sceneLoading != SCENE_CONNECTION_ERROR) {
			sec = 0;
			LoadLevel(SCENE_CONNECTION_ERROR);
		}
	}

	private void CheckFacebookData(object sender, TimeChangeEventArgs e) {
		// Friends are sent at most once per game, only after login, on a settled multiplayer
		// scene, and once fbData is set; ResetMPGame clears the sent flag.
		if(
			socketObjS.loggedIn && 
			!sendedFacebookFriends && 
			sceneState == SCENE_MULTIPLAYER && 
			sceneLoading < 0 &&
			fbData
		) {
			socketObjS.SendFacebookFriends(facebookFriends);
			sendedFacebookFriends = true;
		}
	}

	public bool CheckScene(int scene, bool checkLoading = true) {
		// True only when the given scene is recorded and no load is pending.
		if(sceneState == scene && sceneLoading < 0 && checkLoading) {
			return true;
		} 

		return false;
	}

	private void ChangeScene(object sender, TimeChangeEventArgs e) {
		if(multiplayerGameStarted && CheckScene(SCENE_MULTIPLAYER, true)) {
			gameControllerS.OnNewGameTime(e.gameTime);
		}
	}
	public int sceneLoading = -1;
	public void LoadLevel(int levelId) {
		// Marks the scene as unknown until OnLevelWasLoaded runs. The error scene loads at once
		// without the fade; other scenes fade in first and load when the fade ends.
		sceneState = -1;
		sceneLoading = levelId;
		if(levelId != SCENE_CONNECTION_ERROR) {
			int fillOrigin = 0; 

			if(levelId == SCENE_STARTSCREEN) {
				fillOrigin = 0;
			}

			StartLevelAnimation (1, levelId, fillOrigin);
		} else {
			Application.LoadLevel(levelId);
		}
	}



	public void ForceSetGameTime(int gameTime) {
		sec = gameTime*durationGameTime;
	}

	public void lastConnection() {
		lastConnectionTime = totalTimePlaying;
	}

	public bool checkLoginData() {
		string userKey = PlayerPrefs.GetString("userKey");
		string userId = PlayerPrefs.GetString("userId");
		if(userKey.Length > 0 && userId.Length > 0) return true;
		return false;
	}

	private void CalculateGameTime() {
		// totalTimePlaying always advances, but the clock runs only during a multiplayer game.
		// With the defaults, reaching sec 190 resets sec, so that frame still reports gameTime 19
		// and the next frame reports 0.
		totalTimePlaying += Time.deltaTime;

		if(multiplayerGameStarted){
			sec += Time.deltaTime;
			gameTime = Mathf.FloorToInt(sec/durationGameTime);
			if(gameTime >= maxGameTime) sec = 0;

			// Raised once per slot change, not every frame.
			if(lastGameTime != gameTime){
				TimeChangeEventArgs timeChangeEvArgs = new TimeChangeEventArgs{
					gameTime = this.gameTime,
					secs = this.sec
				};
				OnGameTimeChanged(timeChangeEvArgs);
				lastGameTime = gameTime;
			}
		}

	}

	void Update () {
		CalculateGameTime();
		CheckTimeOut();
		
		// Check back button
		if(sceneState == SCENE_CONNECTION_ERROR && CheckScene(SCENE_MULTIPLAYER)) {
			LoadLevel(SCENE_STARTSCREEN);
		}
		
		// The Escape key, which Unity also reports for the Android back key, goes through the same
		// Back path as the on-screen button.
		if (Input.GetKeyDown(KeyCode.Escape)) { 
			Back();
		}
	}

	private void CheckTimeOut() {
		// Leaves the game when no server message has arrived for more than TIMEOUT_MAX_TIME (100
		// s) while in the multiplayer scene.
		if(
			CheckScene(SCENE_MULTIPLAYER) &&
			lastConnectionTime + TIMEOUT_MAX_TIME < totalTimePlaying
		) {
			Back();
		}
	}

	public void Back() {
		Debug.Log("BACK");
		// On the start screen this quits. Elsewhere it acts only when no load is pending, so
		// repeated presses during a fade do nothing.
		if(sceneState == SCENE_STARTSCREEN) {
			Application.Quit();
		} else {
			if(sceneLoading < 0) {
				//game in progress
				if(sceneState == SCENE_MULTIPLAYER) {
					ResetMPGame(true);
				}
				LoadLevel(SCENE_STARTSCREEN);
			}
		}
	}

	void OnApplicationQuit() {
		Dev.Log("CLOSING APPLICATION");
		socketObjS.Close();
	}

	/// <summary>
	/// Clears the clock, the saved score and the game flags; closeConnection also closes the
	/// socket, which clears its connected and logged-in flags.
	/// </summary>
	private void ResetMPGame(bool closeConnection = false) {
		Dev.Log("Reset Multiplayer Game");
		if(closeConnection){
			socketObjS.Close();
		}
		sec = 0;
		gameTime = 0;
		savedScore = new ScoreBoardModel();
		multiplayerGameStarted = false;
		sendedFacebookFriends = false;
	}


	protected virtual void OnGameTimeChanged(TimeChangeEventArgs e) {
		// Copies the delegate to a local before the null check and the invoke.
		EventHandler<TimeChangeEventArgs> handler = GameTimeChanged;
		if (handler != null) {
			handler(this, e);
		}
	}

}
