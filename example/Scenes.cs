// The scenes the Unity editor would hold, built in code: the names, tags, layers, components and
// inspector fields that the scripts look up, and the prefabs they instantiate. No art.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// Layer index that Register names "Grid"; Slot puts every placement, rest and spawn slot on
	/// it.
	/// </summary>
	const int GRID_LAYER = 8;

	/// <summary>
	/// Must run before Player.Start, as Main does it; each scene index gets a builder method, and
	/// the add-friend and help scenes share BackOnly, so both hold just a back button.
	/// </summary>
	public static void Register() {
		Player.Layers[GRID_LAYER] = "Grid";
		Player.Scenes[GameManager.SCENE_MAIN] = MainScene;
		Player.Scenes[GameManager.SCENE_REGISTER] = RegisterScreen;
		Player.Scenes[GameManager.SCENE_MULTIPLAYER] = Multiplayer;
		Player.Scenes[GameManager.SCENE_CONNECTION_ERROR] = ConnectionError;
		Player.Scenes[GameManager.SCENE_STARTSCREEN] = StartScreenScene;
		Player.Scenes[GameManager.SCENE_HIGHSCORE] = HighScore;
		Player.Scenes[GameManager.SCENE_ADD_FRIEND] = BackOnly;
		Player.Scenes[GameManager.SCENE_HELP] = BackOnly;
	}

	/// <summary>
	/// SetParent with false keeps the new object's local transform as it is, so positions set
	/// afterwards are relative to the parent; a null parent leaves the object at the root.
	/// </summary>
	static GameObject Add(string name, GameObject parent, params Type[] components) {
		GameObject go = new GameObject(name, components);
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	/// <summary>
	/// T has to be one of the listed components or a base of one, since GetComponent on the new
	/// object otherwise gives null.
	/// </summary>
	static T Get<T>(GameObject parent, string name, params Type[] components) where T : Component {
		return Add(name, parent, components).GetComponent<T>();
	}

	static void MainScene() {
		// The overlay's image starts opaque black (alpha 1) and, with its text child, is handed to
		// the GameManager.
		GameObject overlay = Add("SceneAnimation", null, typeof(StayOnLoad));
		Image image = Get<Image>(overlay, "Image", typeof(Image));
		image.color = new Color(0, 0, 0, 1);
		// The object must keep the name GameManager, because ConnectionError and Highscore look it
		// up with GameObject.Find by that name; the tag is set as well.
		GameManager gameManager = Get<GameManager>(null, "GameManager", typeof(GameManager));
		gameManager.gameObject.tag = "GameManager";
		gameManager.sceneAnimation = image;
		gameManager.sceneAnimationText = Get<Text>(image.gameObject, "Text", typeof(Text));
		Add("Socket", null, typeof(Socket));
		Add("Background", null, typeof(Renderer), typeof(Background), typeof(TextureScrollScript));
	}

	static void RegisterScreen() {
		Register register = Get<Register>(null, "Register", typeof(Register));
		register.submitButton = Get<Button>(register.gameObject, "Submit", typeof(Button));
		register.nameInputField = Get<InputField>(register.gameObject, "Name", typeof(InputField));
		BackOnly();
	}

	static void BackOnly() {
		Add("Back", null, typeof(Button), typeof(BackButton));
	}

	static void ConnectionError() {
		// Expects a GameManager object to exist when this scene is built, since Find gives null
		// otherwise and the GetComponent call then throws.
		ErrorMessage error = Get<ErrorMessage>(null, "ConnectionError", typeof(SwitchScene), typeof(ErrorMessage));
		error.gameManagerS = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	static void StartScreenScene() {
		StartScreen start = Get<StartScreen>(null, "StartScreen", typeof(StartScreen));
		start.onlineButton = Get<Button>(start.gameObject, "Online", typeof(Button));
		start.helpButton = Get<Button>(start.gameObject, "Help", typeof(Button));
		start.highscoreButton = Get<Button>(start.gameObject, "Highscore", typeof(Button));
		start.addFriendButton = Get<Button>(start.gameObject, "AddFriend", typeof(Button));
	}

	static void HighScore() {
		Highscore highscore = Get<Highscore>(null, "HighScore", typeof(Highscore));
		highscore.maxScoreText = Get<Text>(highscore.gameObject, "MaxScore", typeof(Text));
		highscore.maxBonusText = Get<Text>(highscore.gameObject, "MaxBonus", typeof(Text));
		highscore.maxTotalText = Get<Text>(highscore.gameObject, "MaxTotal", typeof(Text));
		highscore.gamesPlayedText = Get<Text>(highscore.gameObject, "GamesPlayed", typeof(Text));
		highscore.highScoresText = Get<Text>(highscore.gameObject, "HighScores", typeof(Text));
		BackOnly();
	}

	static void Multiplayer() {
		// Camera.main searches for the MainCamera tag, and DragAndDropBehaviourScript converts the
		// mouse position through Camera.main.
		GameObject camera = Add("Main Camera", null, typeof(Camera), typeof(CameraBehaviourScript));
		camera.tag = "MainCamera";
		Get<GameSizeBehaviourScript>(null, "GameSize", typeof(GameSizeBehaviourScript)).orthoSize = 6;
		Add("Target", null, typeof(Text));
		Add("HighScoreName", null, typeof(Text));
		Add("Value", Add("Score", null), typeof(Text));
		Get<Text>(null, "WaitingForGame", typeof(Text)).text = "waiting for the next game";
		Add("FacebookFriendsButton", null, typeof(Image));

		GameObject scoreBoard = Add("ScoreBoard", null, typeof(RectTransform), typeof(UIScript));
		scoreBoard.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 200);
		GameObject panel = Add("Panel", scoreBoard, typeof(RectTransform));
		Add("Panel", Add("Loader", panel, typeof(RectTransform)), typeof(RectTransform));
		GameObject texts = Add("Panel", panel);
		Add("Bonus", texts, typeof(Text));
		Add("Tens", texts, typeof(Text));
		ScoreList(Add("ScoresHigh", scoreBoard, typeof(ScoreBoard)));

		Grid();

		GameObject endScreen = Add("EndScreen", null, typeof(RectTransform));
		endScreen.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
		GameObject content = Add("Content", endScreen, typeof(RectTransform), typeof(UISizer));
		content.GetComponent<UISizer>().canvas = endScreen.GetComponent<RectTransform>();
		GameObject endScores = Add("Scores", endScreen, typeof(ScoreBoard));
		ScoreList(endScores);

		// Named GameController because GridObjectBehaviourScript finds it with GameObject.Find by
		// that name; the drag script sits on the same object.
		GameController controller = Get<GameController>(null, "GameController", typeof(GameController), typeof(DragAndDropBehaviourScript));
		controller.endScreen = endScreen;
		controller.endScreenContent = content;
		controller.endScores = endScores;
		controller.targetGrid = Add("TargetGrid", null);
		controller.backButton = Get<Button>(null, "Back", typeof(Button), typeof(BackButton));
		controller.tileObject = Tile();
		controller.targetGridImage = Player.Prefab(new GameObject("TargetMarker", typeof(Image)));
		controller.bonusObject = Player.Prefab(new GameObject("Bonus", typeof(Text)));
		controller.boomAnimation = Player.Prefab(new GameObject("Boom", typeof(Animator)));

		GameObject share = new GameObject("Share");
		Add("ShareButton", share, typeof(Button), typeof(ShareBunch));
		controller.share = Player.Prefab(share);

		GameObject ultimate = new GameObject("UltimateBoard");
		GameObject ultimatePanel = Add("Panel", ultimate);
		Add("Text", ultimatePanel, typeof(Text));
		Add("GridItemList", ultimatePanel);
		controller.endScreenGridObject = Player.Prefab(ultimate);

		Image cell = new GameObject("Cell", typeof(Image)).GetComponent<Image>();
		Add("Value", cell.gameObject, typeof(Text));
		Player.Prefab(cell.gameObject);
		controller.endScreenGridItem = cell;
	}

	//A score list and the prefab of its rows
	static void ScoreList(GameObject list) {
		// The list object is its own scoreList, and each call builds a separate row prefab, so the
		// score board and the end screen never share one.
		ScoreBoard scoreBoard = list.GetComponent<ScoreBoard>();
		scoreBoard.scoreList = list;
		scoreBoard.font = new Font();
		// Each row carries a Button and a Friend component plus five Text children, one per name
		// below.
		GameObject row = new GameObject("ScoreRow", typeof(Button), typeof(Friend));
		foreach (string name in new[] { "Friend", "NaamText", "ScoreText", "BonusText", "TotalText" }) {
			Add(name, row, typeof(Text));
		}
		scoreBoard.scoreItem = Player.Prefab(row);
	}

	//The 4x4 grid row by row, the rest slots below it and the spawn above it
	static void Grid() {
		// GridObjectBehaviourScript reads its Placement children in child order, so the sixteen
		// slots are added first and row by row; the Rest and Spawn children are skipped there by
		// tag.
		GameObject grid = Add("GridObject", Add("Container", null), typeof(GridObjectBehaviourScript));
		for (int i = 0; i < 16; i++) {
			// Slot i sits in column i % 4 and row i / 4 (integer division), 1.2 apart around the
			// centre: Slot0 at (-1.8, 1.8), Slot5 at (-0.6, 0.6), Slot15 at (1.8, -1.8).
			GridItemObject slot = Slot("Slot" + i, grid, "Placement", (i % 4 - 1.5f) * 1.2f, (1.5f - i / 4) * 1.2f, typeof(GridItemObject));
			slot.tileColor = GameColor.ORANGE;
		}
		for (int i = 0; i < 4; i++) {
			// Rest slots lie in one row at y -3.5 with x -1.8, -0.6, 0.6 and 1.8; the spawn sits
			// alone at (0, 3.5).
			Slot("Rest" + i, grid, "Rest", (i - 1.5f) * 1.2f, -3.5f, typeof(Rest), typeof(SpriteRenderer)).tileColor = GameColor.GRAY_MIDDLE;
		}
		Slot("Spawn", grid, "Spawn", 0, 3.5f, typeof(Spawn), typeof(SpriteRenderer));
	}

	/// <summary>
	/// components must include GridItemObject or a type derived from it, or GetComponent gives null
	/// and setting tileSortingOrder throws; the BoxCollider2D and the Grid layer let Physics2D
	/// queries on that layer find every slot.
	/// </summary>
	static GridItemObject Slot(string name, GameObject grid, string tag, float x, float y, params Type[] components) {
		GameObject slot = Add(name, grid, components);
		slot.AddComponent<BoxCollider2D>();
		slot.tag = tag;
		slot.layer = GRID_LAYER;
		slot.transform.localPosition = new Vector3(x, y, 0);
		GridItemObject item = slot.GetComponent<GridItemObject>();
		item.tileSortingOrder = 1;
		return item;
	}

	/// <summary>
	/// The Tile tag, and a BoxCollider2D that Physics2D.OverlapPoint in the drag script can hit;
	/// its valueText child carries a TextMesh.
	/// </summary>
	static GameObject Tile() {
		GameObject tile = new GameObject("Tile", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TileBehaviourScript));
		tile.tag = "Tile";
		Add("valueText", tile, typeof(Renderer), typeof(TextMesh), typeof(TileValueText));
		return Player.Prefab(tile);
	}
}
