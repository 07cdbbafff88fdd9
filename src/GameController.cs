/*
 * Drives one round of a number-tile puzzle in a Unity scene. Numbers arrive through OnNewNumbers
 * and become draggable tiles at the spawn point. Score changes come in through updateScore, which
 * awards bonuses and sends the grid's values to the socket in multiplayer. Game-time ticks in
 * OnNewGameTime start and end rounds. OnUltimate, AddUltimates and OnScore fill the end screen,
 * and Update redraws the time bars every frame. Shared state such as pushedNumbers, maxTengo,
 * bonusValue and highestTens is reset by StartGame and ResetGame between rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;

public class GameController : MonoBehaviour {
	public GameObject endScreen;
	public GameObject endScreenContent;
	public GameObject endScreenGridObject;
	public Image endScreenGridItem;
	public GameObject endScores;
	public GameObject targetGrid;
	public GameObject targetGridImage;
	public GameObject share;
	public GameObject bonusObject;
	public DragAndDropBehaviourScript dragAndDrop;
	public GameObject boomAnimation;
	public GameObject tileObject;
	public GameObject TimeIndicator;
	public GameManager gameManagerS;
	public GridObjectBehaviourScript gridObject;
	public Button backButton;

	private Vector3 spawnLocation;
	private GameObject spawn;
	private GameObject[] placementTiles;
	private Socket socketObjectS;
	private GameObject scoreList;
	private GameObject waitingForGame;
	private GameObject scoreListObject;
	private GameObject UIObject;
	private UIScript UIObjectS;
	private ScoreBoard facebookList;
	/// <summary>
	/// Records which number ids already have a tile, so numbers sent again in later updates are not
	/// spawned twice; cleared only by ResetGame.
	/// </summary>
	private List<PushedNumber> pushedNumbers = new List<PushedNumber>();
	/// <summary>
	/// Allows one bonus per current number; SetMaxTengo sets it back to true each time the current
	/// number changes.
	/// </summary>
	private bool bonus = true;
	public Texture imageTexture;

	private NumberModel gameInfo;
	private int currentNumber;
	private int maxTengo;
	private GameObject currentTargetObj;
	private float count;
	private bool gameStarted;
	private int bonusValue;
	private int lastBonus;
	private int highestTens;
	private int score;
	private RectTransform gameTimeLoader;
	private RectTransform secsLoader;

	/// <summary>
	/// Order matters here: the bonus target items must exist before StartGame, because SetTarget
	/// parses each target child's name as an int. Saved numbers are replayed only when they belong
	/// to this or a later game, then replaced so they are not replayed again.
	/// </summary>
	void Start() {
		currentTargetObj = GameObject.Find("Target");
		dragAndDrop = GetComponent<DragAndDropBehaviourScript>();
		gameTimeLoader = GameObject.Find("ScoreBoard/Panel/Loader").GetComponent<RectTransform>();
		secsLoader = GameObject.Find("ScoreBoard/Panel/Loader/Panel").GetComponent<RectTransform>();
		gridObject = GameObject.Find("Container/GridObject").GetComponent<GridObjectBehaviourScript>();
		gameManagerS = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		endScreen.SetActive(false);
		socketObjectS = GameObject.Find("Socket").GetComponent<Socket>();
		UIObject = GameObject.Find("ScoreBoard");
		UIObjectS = UIObject.GetComponent<UIScript>();
		waitingForGame = GameObject.Find("WaitingForGame");

		if(waitingForGame) {
			waitingForGame.SetActive(false);
		}

		scoreListObject = GameObject.Find("ScoreBoard/ScoresHigh");
		scoreListObject.SetActive(false);
		var trigger = GameObject.Find("FacebookFriendsButton").GetEventTrigger();
		trigger.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerDown, ShowFacebookFriends);
		trigger.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerUp, HideFacebookFriends);
		placementTiles = GameObject.FindGameObjectsWithTag("Placement");
		Debug.Log(placementTiles.Length);
		spawn = GameObject.FindGameObjectWithTag("Spawn");
		spawnLocation = spawn.transform.position;
		CreateBonusTargetItems(10); 
		StartGame();

		if(gameManagerS.savedNumbers != null && gameManagerS.savedNumbers.gameId >= gameManagerS.gameId) {
			OnNewNumbers(gameManagerS.savedNumbers);
			gameManagerS.savedNumbers = new NumberModel();
		}
	}



	/// <summary>
	/// Clears what the previous end screen added (UltimateBoard and Share children) and zeroes the
	/// score state; SetTarget(0) turns every target item light gray.
	/// </summary>
	void StartGame() {
		gameStarted = true;
		UIObjectS.ResetWinner();
		UIObjectS.setScore(0, 0);
		var rect = endScreenContent.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(1080, rect.sizeDelta.y);
		rect.anchoredPosition = new Vector2(540, rect.sizeDelta.y);

		foreach(Transform child in endScreenContent.transform) {
			if(child.name == "UltimateBoard" || child.name == "Share") {
				GameObject.Destroy(child.gameObject);
			}
		}

		SetTarget(0);
		bonusValue = 0;
		lastBonus = 0;
		highestTens = 0;
		score = 0;
	}

	public void ShowFacebookFriends(UnityEngine.EventSystems.BaseEventData eventData) {
		//Send request get scores
		socketObjectS.GetFacebookScores();
		scoreListObject.SetActive(true);
	}

	public void HideFacebookFriends(UnityEngine.EventSystems.BaseEventData eventData) {
		scoreListObject.SetActive(false);
	}

	public void FacebookScores(ScoreBoardModel data) {
		scoreListObject.GetComponent<ScoreBoard>().OnNewScores(data.scores);
	}

	/// <summary>
	/// A currentNumber below the count of tiles already pushed means the board holds numbers from
	/// another game, so a multiplayer game is started.
	/// </summary>
	public void OnNewNumbers(NumberModel numbers) {
		if(numbers.currentNumber < pushedNumbers.Count) {
			Dev.Log("Forced started multiplayer game because current numbers on board are from another game");
			gameManagerS.StartMultiplayer();
		}

		SetMaxTengo(numbers.currentNumber, numbers.maximums);
		SetTarget(maxTengo);

		// The loop walks only the last currentNumber entries of the array: with 10 numbers and
		// currentNumber 3 it visits ids 9, 8 and 7, adding a tile for each id not yet pushed.
		lock(pushedNumbers) {
			for (int i = numbers.numbers.Length - 1; i>numbers.numbers.Length - numbers.currentNumber - 1; i--) 
			{
				if (!checkIfNumberPushed(i))
				{
					AddTile (i, numbers.numbers[i]);
					pushedNumbers.Add(new PushedNumber() {
						id = i, 
						value = numbers.numbers[i]
					});
				}
			}
		}
			
		UIObjectS.OnNewValues(numbers);
	}

	void CheckCurrentTiles() {
		GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tile");
	}


	/// <summary>
	/// Changes only when the current number changes, so repeated updates for the same number leave
	/// the bonus flag alone; cNumNew must be at least 1 then, as it indexes maximums at cNumNew-1.
	/// </summary>
	void SetMaxTengo(int cNumNew, int[] maximums) {
		if (currentNumber != cNumNew)
		{
			currentNumber = cNumNew;
			maxTengo = maximums[currentNumber-1];
			bonus = true;
		}
	}


	public bool checkIfNumberPushed(int id)    
	{
		foreach (var val in pushedNumbers)
		{
			if(val.id == id)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Children are named "1" to amount so SetTarget and updateScore can find them by number.
	/// </summary>
	void CreateBonusTargetItems(int amount) {
		for (int i = 0; i < amount; i++)
		{
			GameObject target = GameObject.Instantiate(targetGridImage);
			target.transform.SetParent(targetGrid.transform, false);
			target.GetComponent<Image>().color = GameColor.GRAY_LIGHT;
			target.name = (i+1).ToString();
		}
	}

	/// <summary>
	/// With current 3, items 1 to 3 turn white unless already green from a bonus, and items 4 and
	/// up turn light gray.
	/// </summary>
	public void SetTarget(int current) {
		foreach (Transform child in targetGrid.transform) {
			if (int.Parse(child.name) <= current) {
				if (child.GetComponent<Image>().color != GameColor.GREEN) {
					child.GetComponent<Image>().color = Color.white;
				}
			} else {
				child.GetComponent<Image>().color = GameColor.GRAY_LIGHT;
			}
		}
	}

	/// <summary>
	/// Stops input and marks the round finished, then draws the saved score from the game manager
	/// rather than the argument.
	/// </summary>
	public void OnUltimate(ScoreBoardModel score) {
		dragAndDrop.inputEnabled = false;
		gameStarted = false;

		if (gameManagerS.savedScore != null)
		{
			AddUltimates(gameManagerS.savedScore);
		}
	}

	public void AddUltimates(ScoreBoardModel score) {
		float highscoreText;
		int maxUltimate = 0;

		// Only the first board with score 10 is drawn, because of the break below.
		if (score.ultimateBoards != null) {
			for (int i = 0; i < score.ultimateBoards.Length; i++) {
				if (score.ultimateBoards[i].score == 10) {
					maxUltimate = score.ultimateBoards[i].score;
					GameObject k = Instantiate(endScreenGridObject);
					k.transform.Find("Panel/Text").GetComponent<Text>().text = "max bonus " + maxUltimate;
					k.transform.Find("Panel/Text").GetComponent<Text>().color = Color.white;
					k.name = "UltimateBoard";
					k.transform.SetParent(endScreenContent.transform, false);
					Transform grid = k.transform.Find("Panel/GridItemList");
					UltimateModel u = score.ultimateBoards[i];


					// Each character is one grid cell: 0 gives an empty gray cell, 1 to 9 a blue
					// cell with its digit, and a non-digit (GetNumericValue returns -1) adds no
					// cell.
					for (int j = 0; j < u.numbersString.Length; j++) {
						int number = (int)char.GetNumericValue(u.numbersString[j]);
						if (number == 0) {
							Image tile = Instantiate(endScreenGridItem);
							tile.transform.Find("Value").GetComponent<Text>().text = string.Empty;
							tile.color = GameColor.GRAY_LIGHT;
							tile.transform.SetParent(grid, false);
						} else if (number > 0 ) {
							Image tile = Instantiate(endScreenGridItem);
							tile.color = Color.blue;
							tile.transform.Find("Value").GetComponent<Text>().text = number.ToString();
							tile.transform.SetParent(grid, false);
						}
					}
					break;
				}
			}

		}

		GameObject s = Instantiate(share);
		s.name = "Share";
		s.transform.SetParent(endScreenContent.transform, false);

		float highScoreMax = 0;
		// Tens are weighted by 10 here, and the saved max_total is scaled the same way, so the
		// larger of the two goes into the share text.
		int currentScoreMax = bonusValue + highestTens * 10;

		if (gameManagerS.highScores != null) {
			highScoreMax = gameManagerS.highScores.myScores.max_total * 10f;
		}

		if(currentScoreMax > highScoreMax) {
			highscoreText = currentScoreMax;
		} else {
			highscoreText = highScoreMax;
		}
	
		Button shareButton = s.transform.Find("ShareButton").GetComponent<Button>();
		shareButton.onClick.AddListener(() => {
			shareButton.GetComponent<ShareBunch>().ShareText("Check out this fun new number puzzle game. www.numberpuzzle.example. My highest score so far " + highscoreText + "/155");
		});
		endScreenContent.GetComponent<UISizer>().Resize();
		
	}


	/// <summary>
	/// The score list shown comes from the game manager's saved score, not from the argument.
	/// </summary>
	public void OnScore(ScoreBoardModel score) {
		ResetGame();

		if (endScreen != null) {
			endScreen.SetActive(true);
		}
		
		endScores.GetComponent<ScoreBoard>().OnNewScores(gameManagerS.savedScore.scores);
	}

	/// <summary>
	/// Fades tiles to light gray one after another, 0.08 seconds apart.
	/// </summary>
	IEnumerator changeTileColors(List<GameObject> tiles) {
		foreach (GameObject tile in tiles) {
			tile.GetComponent<TileBehaviourScript>().UpdateColor(GameColor.GRAY_LIGHT, 0.3f);
			yield return new WaitForSeconds(0.08f);
		}
	}

	/// <summary>
	/// Higher ids sit nearer the camera and sort later: id 3 gets z -18 and sorting order 18, so
	/// the newest tile is drawn on top of the spawn stack.
	/// </summary>
	void AddTile(int id, int value) {
		GameObject tile = GameObject.Instantiate(tileObject);
		tile.name = "Tile-" + id;
		tile.transform.position = new Vector3(spawn.transform.position.x, spawn.transform.position.y, id * -2 - 12);
		tile.GetComponent<Renderer>().sortingOrder = id * 2 + 12;
		var tileScript = tile.GetComponent<TileBehaviourScript>();
		tileScript.lastGridPosition = spawn;
		tileScript.snapTo = spawn;
		tileScript.value = value;
		tileScript.id = id;
	}


	/// <summary>
	/// Replays the boards as a short animation, showing only boards whose score beats the one shown
	/// before, 0.9 seconds apart. Each board clears the grid first, and numbersString must have at
	/// least one character per placement tile.
	/// </summary>
	public IEnumerator DisplayUltimateTengo(ScoreBoardModel score) {
		int lastScore = 0;
		if (score.ultimateBoards != null) {
			for (int i = 0; i < score.ultimateBoards.Length; i++) {
				UltimateModel u = score.ultimateBoards[i];

				if (score.ultimateBoards[i].score > lastScore) {
					ResetGame();
					lastScore = score.ultimateBoards[i].score;

					UIObjectS.SetCurrentTarget(lastScore);
					for (int j = 0; j < placementTiles.Length; j++) {
						int number = (int)char.GetNumericValue(u.numbersString[j]);
						if (number > 0) {
							SetTileAtPosition(j, number, placementTiles[j]);
							gridObject.calculateGridScores(true);
						}
					}

					
					yield return new WaitForSeconds(0.9f);

				}

			}
		}

	}



	/// <summary>
	/// Unlike AddTile, the tile is placed straight onto the given grid cell and registered with
	/// that cell's GridItemObject.
	/// </summary>
	void SetTileAtPosition(int id, int value, GameObject gridObj ) {
		int zLayer = 1;
		GameObject tile = GameObject.Instantiate(tileObject);
		tile.name = "Tile-" + id;
		tile.transform.position = new Vector3(gridObj.transform.position.x, gridObj.transform.position.y, -zLayer);
		tile.GetComponent<Renderer>().sortingOrder = zLayer;
		var tileScript = tile.GetComponent<TileBehaviourScript>();
		tileScript.lastGridPosition = gridObj;
		tileScript.snapTo = gridObj;
		tileScript.value = value;
		tileScript.id = id;
		gridObj.GetComponent<GridItemObject>().setTile(value, tile);

	}

	/// <summary>
	/// Grid values are collected in the order of placementTiles and sent only in the multiplayer
	/// scene, with the current number.
	/// </summary>
	public void CalculateScores() {
		var grid = new List<int>();
		foreach (var tile in placementTiles) {
			grid.Add(tile.GetComponent<GridItemObject>().value);
		}

		if (gameManagerS.sceneState == GameManager.SCENE_MULTIPLAYER) {
			socketObjectS.SendScores(grid.ToArray(), currentNumber);
		}
	}



	/// <summary>
	/// Ignored once game time reaches PLAYTIME_END.
	/// </summary>
	public void updateScore(int tens) {
		if (gameManagerS.gameTime < GameManager.PLAYTIME_END) 
		{
			// Example: with maxTengo 4, a first tens of 4 after the current number changed adds 4
			// to bonusValue and turns target item "4" green. lastBonus stops the same maximum
			// paying twice.
			if(tens == maxTengo && tens > 0 && bonus && lastBonus < maxTengo) {
				ShowBoomAnim();
				PopUpAnimation(maxTengo, " bonus!", true, 1f, 0.5f);
				lastBonus = maxTengo;

				bonusValue += maxTengo;
				bonus = false;
				Transform bonusTarget= targetGrid.transform.Find(maxTengo.ToString());
				if (bonusTarget) {
					bonusTarget.GetComponent<Image>().color = GameColor.GREEN;
				}
			}

			if (tens > highestTens) {
				highestTens = tens;
			}

			// bonusValue already includes a bonus won on this call, and scores are sent only when
			// the total rises.
			int newScore = tens + bonusValue;
			if (score < newScore) {
				score = newScore;
				CalculateScores();
			} 

			UIObjectS.setScore(highestTens, bonusValue);

		}
	}

	/// <summary>
	/// The text starts at 0.1 scale and grows to endSize over dur seconds, then is destroyed.
	/// </summary>
	public void PopUpAnimation(int value, string text, bool vibrate, float endSize, float dur) {
		GameObject plusScore = GameObject.Instantiate(bonusObject);
		plusScore.GetComponent<Text>().text = value.ToString() + text;
		plusScore.transform.SetParent(UIObject.transform, false);
		plusScore.transform.localScale = new Vector3(0.1f, 0.1f, 1f);

		StartCoroutine(resizeAndDestroy(plusScore, endSize, dur));
	}

	public void ShowBoomAnim() {
		GameObject theAnimation = GameObject.Instantiate(boomAnimation);
		theAnimation.GetComponent<Animator>().Play("Boom");
		theAnimation.transform.SetParent(UIObject.transform, false);
		StartCoroutine(resizeAndDestroy(theAnimation, 1f, 1f));
	}

	/// <summary>
	/// Shows or hides the waiting overlay to match the game manager, and finds the spawn again if
	/// it was destroyed.
	/// </summary>
	void Update() {
		UpdateLoaderBar();

		if (waitingForGame) {
			if (gameManagerS.waitingForGame) {
				waitingForGame.SetActive(true);
			} else {
				waitingForGame.SetActive(false);
			}
		}

		if (spawn == null) {
			spawn = GameObject.FindGameObjectWithTag("Spawn");
		}
	}

	/// <summary>
	/// Example for the running phase: width 1080, time 5 and sec 40 give amount 720 and amountLeft
	/// 360. amountLoading is 6 - 4 = 2, so the game bar's right offset is -720 and the seconds
	/// bar's is -720.
	/// </summary>
	void UpdateLoaderBar() {
		if (GameObject.Find("ScoreBoard")) 
		{
			float width = GameObject.Find("ScoreBoard").GetComponent<RectTransform>().sizeDelta.x;
			float time = gameManagerS.gameTime;
			float total =  gameManagerS.sec; 
			float maxTime = gameManagerS.maxGameTime;

			float maxGameTime = maxTime * 10 + total;
			float amount = width - width/15*time;
			float amountLeft = width - amount;
			float amountLoading = (time + 1) - total/10;

			float loadingTotal = total;

			// For sec from 0 to below 20, the end-screen and waiting formulas use maxGameTime
			// (maxGameTime*10 plus sec) instead of sec.
			if (total/10 >= 0 && total/10 < 2) {
				loadingTotal = maxGameTime;
			}


			if (endScreen.activeSelf) {
				UpdateGameTimeLoader(0);
				UpdateSecsLoader(width * ((loadingTotal/10 - 17)/3) - width);
			} else if (time >= 15) {
				UpdateGameTimeLoader(0);
				UpdateSecsLoader(width * ((total/10 - 15)/2) - width);
			} else {
				UpdateGameTimeLoader(-amount);				
				UpdateSecsLoader(-(amountLoading * amountLeft));
			}

			// Runs after the branches above, so while waiting for a game its values replace
			// theirs.
			if(gameManagerS.waitingForGame) {
				UpdateGameTimeLoader(0);
				UpdateSecsLoader(width * ((loadingTotal/10 - 15)/5) - width);
			}


		}
	}

	void UpdateGameTimeLoader(float x) {
		gameTimeLoader.offsetMax = new Vector2(x, gameTimeLoader.offsetMax.y);
	}

	void UpdateSecsLoader(float x) {
		secsLoader.offsetMax = new Vector2(x, secsLoader.offsetMax.y);
	}



	public void OnNewGameTime(int gameTime) {
		if(gameManagerS.CheckScene(GameManager.SCENE_MULTIPLAYER, true)) {
			// From PLAYTIME_END the round counts as over, at exactly 18 the grid is cleared, and
			// from 1 to 13 a new round starts if none is running.
			if (gameTime >= GameManager.PLAYTIME_END && gameStarted) {
				gameStarted = false;
			}

			if (gameTime == 18) {
				gridObject.ResetGridItems();
			}

			if (gameTime > 0 && gameTime < 14) {
				if (scoreListObject != null && scoreListObject.activeSelf) {
					scoreListObject.SetActive(false);
				}
				if (endScreen != null && endScreen.activeSelf) {
					endScreen.SetActive(false);
				}
				if (!gameStarted) {
					StartGame();
				}

			}

			// Turns input back on while the round is running, after OnUltimate switched it off.
			if (gameTime < GameManager.PLAYTIME_END) {
					if (!dragAndDrop.inputEnabled) {
						dragAndDrop.inputEnabled = true;
					}
			}
		}
	}

	/// <summary>
	/// Clearing pushedNumbers lets the same ids be spawned as tiles again in the next round.
	/// </summary>
	void ResetGame() {
		pushedNumbers.Clear();
		removeGameObjectWithTag("Tile");
		gridObject.ResetGridItems();
	}

	IEnumerator resizeAndDestroy(GameObject obj, float scale, float dur) {
		float elapsedTime = 0f;
		float oldScale = obj.transform.localScale.x;
	
		// Mathf.Lerp clamps t to 1, so once elapsedTime reaches dur the object's scale is exactly
		// scale and the loop ends.
		while(obj.transform.localScale.x != scale) {
			float lScale = Mathf.Lerp(oldScale, scale, elapsedTime / dur);
			obj.transform.localScale = new Vector3(lScale, lScale, 1);
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		GameObject.Destroy(obj);
	}

	/// <summary>
	/// Destroys every object currently carrying the tag.
	/// </summary>
	void removeGameObjectWithTag(string tag)
	{
	    GameObject[] obs = GameObject.FindGameObjectsWithTag(tag);
	 
	    for (int i = 0; i < obs.Length; i++)
	    {
	        GameObject.Destroy(obs[i]);
	    }
	}
}

public class TimeChangeEventArgs : EventArgs {
	public int gameTime;
	public float secs;
}
