/*
 * Pins down the smaller rules under the game flows: ways of leaving a game, connection retries,
 * counting lines of ten, the bonus, drag and drop, repeated number pushes and the round's time
 * steps. Each test again uses a fresh `Harness`, often calling scene components directly instead
 * of going through UI commands.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests {
	/// <summary>
	/// Finds a slot by its full scene name, so "Slot" and "Rest" slots share one helper.
	/// </summary>
	static GridItemObject Slot(string name) { return GameObject.Find(name).GetComponent<GridItemObject>(); }

	[Theory]
	[InlineData("pause")]
	[InlineData("timeout")]
	[InlineData("forceDisconnect")]
	public void LeavesTheGameForTheStartScreen(string how) {
		using (var h = new Harness()) {
			h.Register();
			if (how == "pause") {
				h.Do("pause");
				Assert.False(h.Socket.connection);
				h.Do("resume");
			} else if (how == "timeout") {
				// The division treats each harness frame as 0.02 s. The game must still be running
				// 100 frames before the timeout, and only then does `Until` wait for the return.
				h.Frames((int)(GameManager.TIMEOUT_MAX_TIME / 0.02f) - 100);
				Assert.Equal(GameManager.SCENE_MULTIPLAYER, h.Scene);
			} else {
				// A second client logging in with the same credentials is expected to push this
				// game back to the start screen.
				new Rival(h.Server.Port).Send("logIn", new { userId = PlayerPrefs.GetString("userId"), userKey = PlayerPrefs.GetString("userKey") });
			}
			h.Until(() => h.Scene == GameManager.SCENE_STARTSCREEN);
		}
	}

	/// <summary>
	/// Outside a game a failed connection stays on the register scene, and the attempt counter is
	/// back at 0 after 500 frames.
	/// </summary>
	[Fact]
	public void RetriesNoConnectionErrorOutsideAGame() {
		using (var h = new Harness(server: false)) {
			h.Do("click Online");
			h.Frames(500);
			Assert.Equal(GameManager.SCENE_REGISTER, h.Scene);
			Assert.Equal(0, h.Socket.connectAttempts);
		}
	}

	/// <summary>
	/// A line counts when its four cells sum to ten. Row, column, diagonal and anti-diagonal cases
	/// each give 1, while 5+6 gives 0.
	/// </summary>
	[Theory]
	[InlineData("5500000000000000", 1)]
	[InlineData("5000500000000000", 1)]
	[InlineData("1000020000300004", 1)]
	[InlineData("0001002003004000", 1)]
	[InlineData("5600000000000000", 0)]
	[InlineData("1234341243212143", 10)]
	public void CountsTheLinesOfTen(string board, int tens) {
		using (var h = new Harness()) {
			h.Register();
			for (int i = 0; i < 16; i++) Slot("Slot" + i).setTile(board[i] - '0', null);
			Assert.Equal(tens, GameObject.Find("GridObject").GetComponent<GridObjectBehaviourScript>().calculateGridScores(false));
		}
	}

	[Fact]
	public void AwardsABonusForAnExactRisingTargetOncePerNumber() {
		//Fives: the targets of numbers 1 to 4 are 0, 1, 1, 2
		using (var h = new Harness(new[] { 5 })) {
			h.Register();
			int[][] tensPerNumber = { new[] { 0 }, new[] { 1, 1 }, new[] { 1 }, new[] { 3, 2 } };
			int[] bonus = { 0, 1, 1, 3 };
			for (int number = 0; number < 4; number++) {
				h.Next();
				foreach (int tens in tensPerNumber[number]) h.Controller.updateScore(tens);
				// The bonus text wraps the number in a colour tag. Splitting "x
				// <color=…>1</color>" on '>' and '<' puts "1" at index 2.
				Assert.Equal(bonus[number], int.Parse(h.Text("ScoreBoard/Panel/Panel/Bonus").Split('>', '<')[2]));
			}
			Assert.Equal("33", h.Text("Score/Value"));
		}
	}

	[Fact]
	public void DropsOnAFreeSlotSwapsAndSendsADisplacedTileToRest() {
		// The four numbers give Tile-0 to Tile-3 the values 1 to 4.
		using (var h = new Harness(new[] { 1, 2, 3, 4 })) {
			h.Register();
			h.Next(4);
			h.Do("drag Tile-3 Slot0");
			Assert.Equal(4, Slot("Slot0").value);
			h.Do("drag Tile-2 Slot1");
			// Dropping Tile-3 onto occupied `Slot1` swaps: `Slot0` now holds 3 and `Slot1` holds
			// 4.
			h.Do("drag Tile-3 Slot1");
			Assert.Equal(new[] { 3, 4 }, new[] { Slot("Slot0").value, Slot("Slot1").value });
			// Tile-1 (2) displaces Tile-2 (3) from `Slot0`, and the displaced tile moves to the
			// first rest slot.
			h.Do("drag Tile-1 Slot0");
			Assert.Equal(2, Slot("Slot0").value);
			Assert.Equal(3, Slot("Rest0").value);
			Assert.Equal(Slot("Rest0").tilePosition.x, GameObject.Find("Tile-2").transform.position.x);

			// With the other rest slots filled, a tile displaced from `Slot0` has nowhere to go.
			// So the drop is refused, `Slot0` keeps 2 and Tile-0 returns to the spawn height.
			foreach (string rest in new[] { "Rest1", "Rest2", "Rest3" }) Slot(rest).setTile(9, GameObject.Find("Tile-2"));
			h.Do("drag Tile-0 Slot0");
			Assert.Equal(2, Slot("Slot0").value);
			Assert.Equal(GameObject.Find("Spawn").transform.position.y, GameObject.Find("Tile-0").transform.position.y);

			//Dropped on a slot whose tile is still moving there, a tile goes back and that slot keeps its tile
			Player.Command("drag Tile-3 Slot0");
			Player.Command("drag Tile-0 Slot1");
			while (Player.Busy) Player.Step(0.01f);
			h.Frames(10);
			Assert.Equal(new[] { 4, 2 }, new[] { Slot("Slot0").value, Slot("Slot1").value });
			Assert.Equal(GameObject.Find("Spawn").transform.position.y, GameObject.Find("Tile-0").transform.position.y, 4);
		}
	}

	[Fact]
	public void SpawnsNoTileTwiceForARepeatedPush() {
		using (var h = new Harness(new[] { 5 })) {
			h.Register();
			h.Next(2);
			// Pushing number 2 again after it was already spawned must not add a tile, so the
			// count stays 2.
			h.Controller.OnNewNumbers(new NumberModel { gameId = 1, currentNumber = 2, numbers = new[] { 5, 5 }, maximums = new[] { 0, 1 } });
			h.Frames(1);
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("Tile").Length);
		}
	}

	[Fact]
	public void StepsARoundsTime() {
		using (var h = new Harness(new[] { 5 })) {
			h.Register();
			h.Next();
			h.Do("drag Tile-0 Slot0");
			GameObject endScreen = h.Controller.endScreen;
			endScreen.SetActive(true);
			h.GM.ForceSetGameTime(17);
			h.Frames(2);
			h.Controller.dragAndDrop.inputEnabled = false;
			// At game time 18 the placed tile is cleared from `Slot0`, and input stays off.
			h.GM.ForceSetGameTime(18);
			h.Frames(2);
			Assert.Equal(0, Slot("Slot0").value);
			Assert.False(h.Controller.dragAndDrop.inputEnabled);
			h.Frames(510);
			Assert.Equal(0, h.GM.gameTime);
			Assert.True(endScreen.activeSelf);
			// After the next time step to 1, the end screen is hidden and dragging is enabled
			// again.
			h.Frames(500);
			Assert.Equal(1, h.GM.gameTime);
			Assert.False(endScreen.activeSelf);
			Assert.True(h.Controller.dragAndDrop.inputEnabled);
		}
	}
}
