/*
 * Persists across scenes as the client side of the TCP protocol. Each send wraps a model as JSON
 * under a message name, and each received message is routed by name to a handler that updates
 * PlayerPrefs or calls into GameManager, GameController or UIScript. Received events are queued on
 * the invoker and run when Update calls HandleTasks. The connection, loggedIn and connectionTry
 * flags are set by handlers and cleared by Close; GameManager reads them to choose between
 * connecting and logging in. During a multiplayer game, failed connects are retried a limited
 * number of times before GameManager shows the error scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Socket : MonoBehaviour {

	public static int MAX_CONNECTION_ATTEMPTS = 3;
	public static string CONNECTION_IP = "203.0.113.10";
	public static int CONNECTION_PORT = 9090;

	//UserObj from DB
	private UserObjectModel user;
	//Data counter
	private float totalBytes = 0;
	//error collection to count attempts
	private string connectionErrors;
	//Connection success
	private int registered;
	//Connection counter
	public int connectAttempts = 0;
	public bool connection = false;
	public bool loggedIn = false;
	public bool connectionTry = false;
	private GameController gameController;
	private GameManager gameManager;
	private UIScript UIObject;
	private TCPsocketScript.SocketClientObj client;
	/// <summary>
	/// Whether OnFirstConnection should log in; each Connect call sets it.
	/// </summary>
	private bool login = true;
	
	
	private Invoker invoke = new Invoker();

	void Awake(){
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	public void GameStarted() {
		// Called by GameManager after the multiplayer scene loads, because these objects belong to
		// that scene.
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		UIObject = GameObject.Find("ScoreBoard").GetComponent<UIScript>();
	}

	/**
	 * Creates a new connection. 
	 */
	public void Connect(bool setLogin = true) {
		// Each call creates and subscribes a new client without closing the previous one, which is
		// why ConnectAfterSecs calls Close first.
		connectionTry = true;
		login = setLogin;
		client = new TCPsocketScript.SocketClientObj();
        client.DataReceived += c_DataReceived;
		client.Connect(CONNECTION_IP, CONNECTION_PORT);
	}

	/**
	 * server calls functions on client.
	 * We route the call to the correct function
	 */
	private void c_DataReceived(object sender, TCPsocketScript.DataReceivedEventArgs e) {
        // The client event is not handled directly; the work is queued and runs when Update drains
        // the invoker.
        invoke.QueueOnMainThread(() => {
			// The registered and loggedIn payloads carry user keys, so their data is masked in the
			// log.
			Dev.Log(e.Name + "-" + (e.Name == "registered" || e.Name == "loggedIn" ? "<hidden>" : e.Data));
			

			// Any message other than a socket error counts as a sign the server is alive: it ends
			// the retry sequence and refreshes GameManager's timeout clock.
			if(e.Name != "TCPSocketErr") {
				ResetConnectionAttempts();
				gameManager.lastConnection();
			}
			
		switch(e.Name) {
			case "connection":
				OnFirstConnection(e.Data);
			break;
			case "forceDisconnect":
				OnForceDisconnect(e.Data);
			break;
			case "system_bytes":
				OnBytes(e.Data);
			break;
			case "registered":
				OnRegistered(e.Data);
			break;
			case "numbers":
				OnNumbers(e.Data);
			break;
			case "scores":
				OnScores(e.Data);
			break;
			case "loggedIn":
				OnLoggedIn(e.Data);
			break;
			case "winner":
				OnWinner(e.Data);
			break;
			case "waitingForGame":
				OnWaitingForGame(e.Data);
			break;
			case "facebookScores":
				OnFacebookScores(e.Data);
			break;
			case "TCPSocketErr":
				OnError(e.Data);
			break;
			case "highscore":
				OnHighScore(e.Data);
			break;
			case "failedLogin":
				OnFailedLogin(e.Data);
			break;
			default:
			    Dev.Log("default_action");
			break;
			}
        });
	}

	private void OnFirstConnection(string data) {
		ConnectionInfo connInfo = JsonConvert.DeserializeObject<ConnectionInfo>(data);
		// connection becomes true only on a positive reply, which also requests high scores; login
		// follows only with stored credentials and when Connect asked for it.
		if(connInfo.connected){
			connection = connInfo.connected;
			GetHighScores();
			if(gameManager.checkLoginData() && login) {
				Dev.Log("Log in user");
				Login();
			}
		}
	}

	private void OnForceDisconnect(string data){
		if(gameManager.sceneState == GameManager.SCENE_MULTIPLAYER) {
			gameManager.Back();
		}
	}

	private void OnBytes(string data) {
		// Adds the byte count reported by the server to a running total.
		totalBytes += float.Parse(data);
	}

	private void OnRegistered(string data) {
		UserObjectModel user = JsonConvert.DeserializeObject<UserObjectModel>(data);
		// Stores the new credentials, which checkLoginData then accepts, then logs in and enters
		// the multiplayer game.
		PlayerPrefs.SetString("userKey", user.userKey);
		PlayerPrefs.SetString("userId", user.userId);
		Login();
		gameManager.multiplayerGameStarted = true;
		gameManager.LoadLevel(GameManager.SCENE_MULTIPLAYER);
	}

	private void OnHighScore(string data) {
		HighScoreModel board = JsonConvert.DeserializeObject<HighScoreModel>(data);
		gameManager.OnHighScores(board);
	}

	private void OnWaitingForGame(string data) {
		WaitingForGameModel wf = JsonConvert.DeserializeObject<WaitingForGameModel>(data);
		// Moves the clock to the server's slot and marks the next game as awaited; OnLevelData
		// clears the flag once a game is running.
		gameManager.ForceSetGameTime(wf.gameTime);
		gameManager.waitingForGame = true;
	}

	private void OnNumbers(string data) {
		NumberModel model = JsonConvert.DeserializeObject<NumberModel>(data);
		gameManager.OnLevelData(model);
	}

	private void OnError(string data) {
		// Retries only while a connect is being attempted during a multiplayer game; other errors
		// are ignored. With MAX_CONNECTION_ATTEMPTS 3, errors one to three each schedule a
		// reconnect after 2 s, and the fourth shows the error scene and resets the counter.
		if(connectionTry && gameManager.multiplayerGameStarted) {
			connectionErrors += data;
			//Attempt more requests
			if(connectAttempts < MAX_CONNECTION_ATTEMPTS) {
				connectAttempts++;
				StartCoroutine(ConnectAfterSecs(2));
			}
			else
			{
				gameManager.ConnectionError(connectionErrors);
				ResetConnectionAttempts();
				connectionErrors = string.Empty;
			}
			Dev.Log("ERROR - CONNECTION ATTEMPTS" + data + connectAttempts);
		} else {
			// User not trying to connect VS disconnected from server
		}
	}

	//To wait for the reconnect pull should be made after 2 seconds. 
	public IEnumerator ConnectAfterSecs(float secs) {
		//wait for secs seconds
		yield return new WaitForSeconds(secs);
		// Close clears the old client and flags before Connect builds a new client; Connect runs
		// with its default, so the retry also logs in.
		Close ();
		Connect ();
		
	}

	public void ResetConnectionAttempts () {
		connectionTry = false;
		connectAttempts = 0;
	}
	
	private void OnScores(string data) {
		ScoreBoardModel board = JsonConvert.DeserializeObject<ScoreBoardModel>(data);
		// ultimateBoards are saved for the end display even outside the multiplayer scene.
		gameManager.savedScore.ultimateBoards = board.ultimateBoards;
		Debug.Log(board.ultimateBoards[0].numbersString);
		if(gameManager.sceneState == GameManager.SCENE_MULTIPLAYER) {
			gameController.OnUltimate(board);
		}
	}
	
	private void OnFacebookScores(string data) {
		ScoreBoardModel board = JsonConvert.DeserializeObject<ScoreBoardModel>(data);
		if(gameManager.CheckScene(GameManager.SCENE_MULTIPLAYER) ) {
			// Acts only on a settled multiplayer scene: endGame boards are final and are also
			// saved, while other boards are running friend scores.
			if(board.endGame) {
				gameManager.savedScore.scores = board.scores;
				gameController.OnScore(board);
			} else {
				gameController.FacebookScores(board);
			}
		}
	}
	private void OnLoggedIn(string data) {
		UserObjectModel user = JsonConvert.DeserializeObject<UserObjectModel>(data);
		PlayerPrefs.SetString("playerKey", user.playerKey);
		loggedIn = true;
	}
	private void OnFailedLogin(string data) {
		// Clears every saved preference, including credentials and cached high scores, before
		// sending the player to registration.
		PlayerPrefs.DeleteAll();
		gameManager.LoadLevel(GameManager.SCENE_REGISTER);
	}
	private void OnWinner(string data) {
		WinnerModel obj = JsonConvert.DeserializeObject<WinnerModel>(data);

		if(gameManager.sceneState == GameManager.SCENE_MULTIPLAYER){
			UIObject.NewWinner(obj);
		}
	}
	
	/**
	 * Send Methods
	 */
	public bool Register(string name) {
		// Returns false without sending when no connection is confirmed; client exists only after
		// Connect.
		if(connection) {
			UserObjectModel obj = new UserObjectModel();
			obj.userName = name;
			client.Send("register", JsonConvert.SerializeObject(obj));
			return true;
		}
		return false;
	}

	public void SendFacebookFriends(FacebookModel friends) {
		// playerKey is stored only by OnLoggedIn, so friends are sent only after a login reply.
		if(PlayerPrefs.GetString("playerKey").Length > 0) {
			friends.playerKey = PlayerPrefs.GetString("playerKey");
			client.Send("facebookFriends", JsonConvert.SerializeObject(friends));
		} else {
			Dev.Log("SendFBFriends - No userkey");
		}
	}
	
	public void GetFacebookScores() {
		FacebookModel friends = new FacebookModel();
		client.Send("facebookScores", JsonConvert.SerializeObject(friends));
	}

	public void GetHighScores() {
		UserObjectModel userMod = new UserObjectModel();
		// Sends the stored userId; the reply arrives as highscore and GameManager caches it.
		userMod.userId = PlayerPrefs.GetString("userId");
		client.Send("highscore", JsonConvert.SerializeObject(userMod));
	}
	
	public void SendScores(int[] scores, int currentNumber) {
		ScoreModel score = new ScoreModel();
		score.playerKey = PlayerPrefs.GetString("playerKey");
		score.numbers = scores;
		score.currentNumber = currentNumber;
		client.Send("board", JsonConvert.SerializeObject(score));
	}
	
	public void AddFriend(string friendId) {
		UserObjectModel obj = new UserObjectModel();
		obj.userId = friendId;
		client.Send("addFriend", JsonConvert.SerializeObject(obj));
	}

	public void RemoveFriend(string friendId) {
		UserObjectModel obj = new UserObjectModel();
		obj.userId = friendId;
		client.Send("removeFriend", JsonConvert.SerializeObject(obj));
	}
	
	public void Login() {
		UserObjectModel user = new UserObjectModel();
		user.userKey = PlayerPrefs.GetString("userKey");
		user.userId = PlayerPrefs.GetString("userId");
		// Sends the stored credentials with GAME_VERSION; the server answers with loggedIn or
		// failedLogin.
		user.version = GameManager.GAME_VERSION;
		Dev.Log("logIn - " + user.userId + " - " + user.version);
		client.Send("logIn", JsonConvert.SerializeObject(user));
	}
	
	public void Logout() {
		//Logout mostly means closing the app.
		loggedIn = false;
		UserObjectModel user = new UserObjectModel();
		user.userKey = PlayerPrefs.GetString("userKey");
		user.userId = PlayerPrefs.GetString("userId");
		user.version = GameManager.GAME_VERSION;
		client.Send("disconnect", JsonConvert.SerializeObject(user));
	}

	public void Close () {
		connection = false;
		loggedIn = false;
		connectionTry = false;
		// client is null until the first Connect, hence the check.
		if(client != null) client.Close ();
	}
	
	void Update () {
		// Runs the handlers queued by c_DataReceived once per frame.
		invoke.HandleTasks();
	}
}
