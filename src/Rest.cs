using UnityEngine;

public class Rest : GridItemObject {

    public float tileOffsetX;

	// Use this for initialization
	void Start () {
	    // Tiles parked on this rest slot sit shifted sideways by tileOffsetX from the slot's own
	    // position.
	    tilePosition = new Vector3(transform.position.x + tileOffsetX, transform.position.y, transform.position.z);
        
        GetComponent<SpriteRenderer>().color = new Color32 (64, 64, 64, 255);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
