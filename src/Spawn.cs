/*
 * Marks its grid item as the red spawn cell, drawn in front of other sprites.
 */
using UnityEngine;

public class Spawn : GridItemObject {

	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().sortingOrder = 10;
        tilePosition = new Vector3(transform.position.x, transform.position.y, -10);
        tileColor = Color.red;

        GetComponent<SpriteRenderer>().color = Color.red;
	}
}
