using UnityEngine;

/// <summary>
/// Drags tiles with the mouse: a press on a tile picks it up, moving carries it, the release drops
/// it onto a slot.
/// </summary>
public class DragAndDropBehaviourScript : MonoBehaviour {

	public bool inputEnabled = true;

	TileBehaviourScript draggedTile;

	void Update () {
		if (!inputEnabled) {
			return;
		}

		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0)) {
			Collider2D hit = Physics2D.OverlapPoint(mouse);
			if (hit && hit.GetComponent<TileBehaviourScript>()) {
				draggedTile = hit.GetComponent<TileBehaviourScript>();
				draggedTile.firstMove();
			}
		}

		if (draggedTile) {
			draggedTile.transform.position = new Vector3(mouse.x, mouse.y, draggedTile.transform.position.z);

			if (Input.GetMouseButtonUp(0)) {
				draggedTile.lastMove();
				draggedTile = null;
			}
		}
	}
}
