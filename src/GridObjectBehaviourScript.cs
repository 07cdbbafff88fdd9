using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid: counts the lines of ten on its placement slots and empties its slots.
/// </summary>
public class GridObjectBehaviourScript : MonoBehaviour {

	//Scale of the tiles on this grid
	public float itemSize = 1;

	GameController gameControllerS;

	void Start () {
		gameControllerS = GameObject.Find("GameController").GetComponent<GameController>();
	}

	/// <summary>
	/// Counts the rows, columns and both diagonals of the square grid (row by row, empty cells 0)
	/// that add up to exactly 10; with update true the count is handed to the GameController.
	/// </summary>
	public int calculateGridScores(bool update) {
		List<int> values = new List<int>();
		foreach (Transform child in transform) {
			if (child.CompareTag("Placement")) {
				values.Add(child.GetComponent<GridItemObject>().value);
			}
		}

		int size = (int)Mathf.Sqrt(values.Count);
		int tens = 0;
		int diagonal = 0;
		int antiDiagonal = 0;
		for (int i = 0; i < size; i++) {
			int row = 0;
			int column = 0;
			for (int j = 0; j < size; j++) {
				row += values[i * size + j];
				column += values[j * size + i];
			}
			if (row == 10) tens++;
			if (column == 10) tens++;
			diagonal += values[i * size + i];
			antiDiagonal += values[i * size + size - 1 - i];
		}
		if (diagonal == 10) tens++;
		if (antiDiagonal == 10) tens++;

		if (update) {
			gameControllerS.updateScore(tens);
		}
		return tens;
	}

	public void ResetGridItems() {
		foreach (Transform child in transform) {
			GridItemObject item = child.GetComponent<GridItemObject>();
			if (item) {
				item.reset();
			}
		}
	}
}
