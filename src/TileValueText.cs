using UnityEngine;

public class TileValueText : MonoBehaviour {

    Transform valueText;

	// Use this for initialization
	void Start () {
        GetComponent<Renderer> ().sortingLayerName = "Tiles";
	}
	
	// Update is called once per frame
	void Update () {
        // Keeps the number one sorting step above its tile, re-read every frame because the tile's
        // order changes during moves.
        GetComponent<Renderer>().sortingOrder = transform.parent.GetComponent<Renderer>().sortingOrder + 1;
	}
}
