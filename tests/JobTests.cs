/*
 * Drives the whole game end to end through `Harness`, one xUnit fact per user-facing job, from the
 * start screen to registration, rounds, scores and settings. Each test builds a fresh `Harness` in
 * a using block and steers it with text commands through `Do`. It advances time with `Next` and
 * `Frames`, or polls with `Until` until a condition holds. `Rival` opens a second client on the
 * harness server's port so that other players, boards and logins can be injected. Assertions then
 * read scene objects by name, `PlayerPrefs`, request counts from `Count`, and console output from
 * `Out`.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEncryptionMethodes;
using Xunit;

/// <summary>One short test a job, each from the program's start.</summary>
public class JobTests {
	/// <summary>
	/// A 4x4 board in row order in which all four rows, all four columns and both diagonals sum to
	/// ten, e.g. rows 1+2+3+4 and columns 1+3+4+2. `RuleTests` checks that it scores 10 lines.
	/// </summary>
	const string TEN_TENS = "1234341243212143";

	/// <summary>
	/// Looks up grid slots by their scene name, "Slot0" upward; it throws if no such object exists.
	/// </summary>
	static GridItemObject Slot(int i) { return GameObject.Find("Slot" + i).GetComponent<GridItemObject>(); }

	[Fact]
	public void StartsToTheStartScreen() {
		using (var h = new Harness()) {
			Assert.NotNull(GameObject.Find("StartScreen/Online"));
			Assert.NotNull(GameObject.Find("StartScreen/Help"));
			// Highscore is disabled while `PlayerPrefs` hold no user, and is expected enabled once
			// one is registered.
			Assert.False(GameObject.Find("StartScreen/Highscore").GetComponent<Button>().interactable);
		}
	}

	[Fact]
	public void RegistersANewPlayerOnce() {
		using (var h = new Harness()) {
			// Opening and leaving Online first checks that Back returns to the start screen before
			// the real registration.
			h.Do("click Online");
			h.Do("click Back");
			Assert.Equal(GameManager.SCENE_STARTSCREEN, h.Scene);
			h.Do("click Online");
			Assert.Equal(GameManager.SCENE_REGISTER, h.Scene);
			// Typing and submitting before the socket connects would have nothing to send, so the
			// test waits for the connection.
			h.Until(() => h.Socket.connection);
			h.Do("type Name Alice");
			// Two submits are issued back to back; the register count of 1 below shows that a
			// double click makes only one request.
			Player.Command("click Submit");
			Player.Command("click Submit");
			h.Until(() => h.Scene == GameManager.SCENE_MULTIPLAYER && h.Socket.loggedIn);
			Assert.Equal(1, h.Count("register"));
			Assert.Equal("1", PlayerPrefs.GetString("userId"));
		}
	}

	[Fact]
	public void LogsInAReturningPlayerAndSendsAFailedLoginToRegister() {
		using (var h = new Harness()) {
			h.Register();
			h.Launch();
			Assert.True(GameObject.Find("StartScreen/Highscore").GetComponent<Button>().interactable);
			h.Do("click Online");
			h.Until(() => h.Socket.loggedIn && h.Scene == GameManager.SCENE_MULTIPLAYER);
			Assert.Equal(1, h.Count("register"));

			// Replacing only the key makes the stored credentials fail the login. The player is
			// expected back on the register scene with the stored userId cleared to an empty
			// string.
			PlayerPrefs.SetString("userKey", "wrong");
			h.Launch();
			h.Do("click Online");
			h.Until(() => h.Scene == GameManager.SCENE_REGISTER);
			Assert.Equal("", PlayerPrefs.GetString("userId"));
		}
	}

	[Fact]
	public void PlaysARound() {
		// The number list makes every tile a 5.
		using (var h = new Harness(new[] { 5 })) {
			h.Register();
			h.Next(2);
			Assert.Equal("5", GameObject.Find("Tile-1/valueText").GetComponent<TextMesh>().text);
			h.Do("drag Tile-1 Slot0");
			// Dropping the second tile beside the first fills `Slot1` with 5. The score text and
			// the bonus of 1 are read right after the two drops.
			h.Do("drag Tile-0 Slot1");
			Assert.Equal(5, Slot(1).value);
			Assert.Equal("11", h.Text("Score/Value"));
			Assert.Equal("current bonus <color=\"#00FF1EFF\">1</color>", h.Text("Target"));
			// The finished board is expected to reach the server as one "board" request.
			h.Until(() => h.Count("board") == 1);
		}
	}

	[Fact]
	public void RunsTheRoundClockBarsAndWaitingForAGame() {
		using (var h = new Harness()) {
			h.Register();
			h.Until(() => GameObject.Find("WaitingForGame") != null);
			h.Next();
			Assert.Null(GameObject.Find("WaitingForGame"));
			Assert.Equal(0, h.GM.gameTime);
			h.Frames(510);
			Assert.Equal(1, h.GM.gameTime);
			// The loader bar's right offset, after one step of the game clock, must match -1008 to
			// one decimal place.
			Assert.Equal(-1008f, GameObject.Find("ScoreBoard/Panel/Loader").GetComponent<RectTransform>().offsetMax.x, 1);
		}
	}

	[Fact]
	public void EndsARoundWithTheBestBoardTheScoresAndShare() {
		using (var h = new Harness()) {
			h.Register();
			// A second client joins as Bob and later submits the ten-line board for game 1, so the
			// end screen has a best board and a second score row.
			var rival = new Rival(h.Server.Port);
			rival.Register("Bob");
			h.Next();
			rival.Board(1, TEN_TENS);
			// The end screen is placed at the centre of a 1080-wide canvas before the round ends.
			h.Controller.endScreen.transform.position = new Vector3(540, 960, 0);
			h.Next(15);
			h.Until(() => GameObject.Find("Scores/2") != null);
			Assert.Equal("max bonus 10", h.Text("UltimateBoard/Panel/Text"));
			Transform cells = GameObject.Find("UltimateBoard/Panel/GridItemList").transform;
			Assert.Equal(16, cells.childCount);
			// All 16 cells of the best board are expected at their parent's origin.
			foreach (Transform cell in cells) Assert.Equal(new Vector3(0, 0, 0), cell.localPosition);
			Assert.Equal("Bob", h.Text("Scores/2/NaamText"));
			Assert.Equal("100", h.Text("Scores/2/TotalText"));
			// The content holds two pages, each 1080 wide.
			Assert.Equal(2 * 1080, GameObject.Find("EndScreen/Content").GetComponent<RectTransform>().sizeDelta.x);
			h.Do("click Share/ShareButton");
			// The share button's text, with the player's own best as 0 of 155, is checked in the
			// captured console output.
			Assert.Contains("share: Check out this fun new number puzzle game. www.numberpuzzle.example. My highest score so far 0/155", h.Out.ToString());
		}
	}

	[Fact]
	public void ShowsTheLeader() {
		using (var h = new Harness()) {
			h.Register();
			// Before any board is posted the leader text is a plain message, with no coloured
			// name.
			Assert.Equal("nobody is leading", h.Text("HighScoreName"));
			var rival = new Rival(h.Server.Port);
			rival.Register("Bob");
			h.Next();
			rival.Board(1, "5500000000000000");
			h.Until(() => h.Text("HighScoreName") == "leading <color=\"#00FF1EFF\">Bob</color>");
		}
	}

	[Fact]
	public void ShowsFriendsScoresWhileHeldAndAddsAndRemovesAFriend() {
		using (var h = new Harness()) {
			h.Register();
			var rival = new Rival(h.Server.Port);
			rival.Register("Bob");
			h.Next();
			rival.Board(1, "5500000000000000");
			// Friends' scores show only while the button is held: pressing opens ScoresHigh and
			// releasing removes it.
			h.Do("press FacebookFriendsButton");
			h.Until(() => GameObject.Find("ScoresHigh/2") != null);
			Assert.Equal("+", h.Text("ScoresHigh/2/Friend"));
			// Each click on a score row toggles its friend mark between "+" and "✓". Two clicks
			// must each send one request, "addFriend" then "removeFriend".
			h.Do("click ScoresHigh/2");
			Assert.Contains("✓", h.Text("ScoresHigh/2/Friend"));
			h.Do("click ScoresHigh/2");
			Assert.Equal("+", h.Text("ScoresHigh/2/Friend"));
			h.Until(() => h.Count("addFriend") == 1 && h.Count("removeFriend") == 1);
			h.Do("release FacebookFriendsButton");
			Assert.Null(GameObject.Find("ScoresHigh"));
		}
	}

	[Fact]
	public void ShowsTheHighScores() {
		using (var h = new Harness()) {
			// Here the rival client is the player itself: Alice registers and plays through
			// `Rival`. Her credentials are then copied into `PlayerPrefs`, and the relaunched game
			// reads her stats.
			var player = new Rival(h.Server.Port);
			var user = player.Register("Alice");
			h.Next();
			player.Board(1, TEN_TENS);
			h.Next(15);
			PlayerPrefs.SetString("userId", (string)user["userId"]);
			PlayerPrefs.SetString("userKey", (string)user["userKey"]);
			h.Launch();
			h.Do("click Highscore");
			h.Until(() => h.Text("HighScore/MaxTotal") == "100");
			Assert.Equal("10", h.Text("HighScore/MaxScore"));
			Assert.Equal("1", h.Text("HighScore/GamesPlayed"));
			// The high score list is one "rank. name total" line per entry, each ending in a
			// newline.
			Assert.Equal("1. Alice 100\n", h.Text("HighScore/HighScores"));
		}
	}

	[Fact]
	public void OpensHelpAndAddFriendAndComesBack() {
		using (var h = new Harness()) {
			h.Do("click Help");
			Assert.Equal(GameManager.SCENE_HELP, h.Scene);
			h.Do("click Back");
			h.Do("click AddFriend");
			Assert.Equal(GameManager.SCENE_ADD_FRIEND, h.Scene);
			h.Do("click Back");
			Assert.Equal(GameManager.SCENE_STARTSCREEN, h.Scene);
		}
	}

	[Fact]
	public void GoesBackFromTheGameAndQuitsOnEscape() {
		using (var h = new Harness()) {
			h.Register();
			h.Do("click Back");
			Assert.Equal(GameManager.SCENE_STARTSCREEN, h.Scene);
			Assert.False(h.Socket.connection);
			Assert.False(h.GM.multiplayerGameStarted);
			h.Do("key escape");
			Assert.True(Player.Quit);
			Assert.Contains("CLOSING APPLICATION", h.Out.ToString());
		}
	}

	[Fact]
	public void RetriesAFailedConnectionThenShowsTheErrorScreenAndReturns() {
		// With no server the stored credentials can never connect.
		using (var h = new Harness(server: false)) {
			PlayerPrefs.SetString("userId", "1");
			PlayerPrefs.SetString("userKey", "key");
			h.Launch();
			h.Do("click Online");
			// The attempt counter must reach the maximum before the error scene appears, and it is
			// reset to 0 by the time that scene shows.
			h.Until(() => h.Socket.connectAttempts == Socket.MAX_CONNECTION_ATTEMPTS);
			h.Until(() => h.Scene == GameManager.SCENE_CONNECTION_ERROR);
			Assert.Equal(0, h.Socket.connectAttempts);
			// The error scene stays up for at least 200 frames before the game returns to the
			// start screen.
			h.Frames(200);
			Assert.Equal(GameManager.SCENE_CONNECTION_ERROR, h.Scene);
			h.Until(() => h.Scene == GameManager.SCENE_STARTSCREEN);
		}
	}

	[Fact]
	public void SendsTheFriendsListOnceAGame() {
		using (var h = new Harness()) {
			h.Register();
			// Friend data is set before the game starts, so the list is sent once for the game.
			// The 1100 extra frames check that it is not resent.
			h.GM.fbData = true;
			h.GM.facebookFriends = new FacebookModel { facebookId = "f1", name = "Alice" };
			h.Next();
			h.Until(() => h.Count("facebookFriends") == 1);
			h.Frames(1100);
			Assert.Equal(1, h.Count("facebookFriends"));
		}
	}

	[Fact]
	public void KeepsPlayerPrefsEncrypted() {
		using (var h = new Harness(server: false)) {
			SecurePlayerPrefs.SetString("name", "Alice");
			SecurePlayerPrefs.SetInt("best", 155);
			// The raw `PlayerPrefs` value under the same key differs from the plain text that
			// `SecurePlayerPrefs` stored.
			Assert.NotEqual("Alice", PlayerPrefs.GetString("name"));
			Assert.Equal("Alice", SecurePlayerPrefs.GetString("name"));
			Assert.Equal(155, SecurePlayerPrefs.GetInt("best"));
			// Keys never set read back as 0 through both the int and the float getters.
			Assert.Equal(0, SecurePlayerPrefs.GetInt("unsaved"));
			Assert.Equal(0, SecurePlayerPrefs.GetFloat("unsaved"));
		}
	}

	[Fact]
	public void ReplaysTheBestBoardsOnTheGrid() {
		using (var h = new Harness()) {
			h.Register();
			h.Next();
			var boards = new ScoreBoardModel { ultimateBoards = new[] {
				new UltimateModel { score = 1, numbersString = "5500000000000000" },
				new UltimateModel { score = 1, numbersString = "9100000000000000" },
				new UltimateModel { score = 2, numbersString = "5500500000000000" } } };
			// Three best boards are replayed through the coroutine; only the first five slots are
			// compared.
			h.Controller.StartCoroutine(h.Controller.DisplayUltimateTengo(boards));
			h.Frames(1);
			// After one frame the first board is shown: 5,5 in slots 0 and 1, and one tile for
			// each filled slot.
			Assert.Equal(new[] { 5, 5, 0, 0, 0 }, Enumerable.Range(0, 5).Select(i => Slot(i).value));
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("Tile").Length);
			h.Frames(50);
			// After 50 more frames the grid matches the third board, with slot 4 also 5, and the
			// target shows that board's score of 2.
			Assert.Equal(new[] { 5, 5, 0, 0, 5 }, Enumerable.Range(0, 5).Select(i => Slot(i).value));
			Assert.Equal("current bonus <color=\"#00FF1EFF\">2</color>", h.Text("Target"));
		}
	}

	[Fact]
	public void SizesScrollsAndKeepsTheScenesObjects() {
		using (var h = new Harness()) {
			GameObject background = GameObject.Find("Background");
			h.Frames(100);
			float offset = background.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x;
			// After 100 frames the background texture has scrolled to an x offset between 0.5 and
			// 0.52.
			Assert.InRange(offset, 0.5f, 0.52f);
			h.Register();
			h.Next();
			Assert.True(background && GameObject.Find("SceneAnimation") && GameObject.Find("Socket"));
			// Starting a game keeps the same background, animation and socket objects, and the
			// offset is unchanged, so scrolling does not continue in the game scene.
			Assert.Equal(offset, background.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x);
			Assert.Equal(6, Camera.main.orthographicSize);
			GameObject tile = GameObject.Find("Tile-0");
			Renderer valueText = tile.transform.Find("valueText").GetComponent<Renderer>();
			// A tile's value text draws one sorting order above its tile, in the "Tiles" layer.
			Assert.Equal(tile.GetComponent<Renderer>().sortingOrder + 1, valueText.sortingOrder);
			Assert.Equal("Tiles", valueText.sortingLayerName);
		}
	}

	[Fact]
	public void ScrollsAPanelAndShowsAValue() {
		using (var h = new Harness(server: false)) {
			var panel = new GameObject("Panel", typeof(RectTransform), typeof(RectTransformAnim)).GetComponent<RectTransformAnim>();
			panel.rectTransform = panel.GetComponent<RectTransform>();
			panel.scrollSpeed = 500;
			panel.resetPosition = -25;
			panel.newStartPosition = 100;
			h.Frames(2);
			// A new RectTransform starts at x 0, and -20 after two frames means 10 units a frame.
			// The third step would pass `resetPosition` -25, so the panel jumps to
			// `newStartPosition` 100.
			Assert.Equal(-20, panel.rectTransform.anchoredPosition.x);
			h.Frames(1);
			Assert.Equal(100, panel.rectTransform.anchoredPosition.x);

			var counter = new GameObject("Counter", typeof(UITextBehaviourScript));
			new GameObject("Value", typeof(Text)).transform.SetParent(counter.transform, false);
			// Setting `value` writes it straight to the child "Value" text, with no frame needed.
			counter.GetComponent<UITextBehaviourScript>().value = 7;
			Assert.Equal("7", counter.transform.Find("Value").GetComponent<Text>().text);
		}
	}
}
