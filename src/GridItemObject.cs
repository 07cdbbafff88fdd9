using UnityEngine;

/// <summary>
/// A slot a tile can lie on: the grid's placements, the rest slots and the spawn.
/// </summary>
public class GridItemObject : MonoBehaviour {

	//Where a tile on this slot sits, its sorting order and the color it takes
	public Vector3 tilePosition;
	public int tileSortingOrder;
	public Color32 tileColor;

	//The tile on this slot and its number, 0 when empty
	public GameObject currentTile;
	public int value;

	void Awake () {
		tilePosition = transform.position;
	}

	public void setTile(int value, GameObject tile) {
		this.value = value;
		currentTile = tile;
	}

	public void reset() {
		value = 0;
		currentTile = null;
	}
}
