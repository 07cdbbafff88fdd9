using UnityEngine;

// attached to header and footer tomato layout
public class UISizer : MonoBehaviour {

    //Canvas of the UI
    public RectTransform canvas;
    
    //The rectSize of the UI tomatoes
    RectTransform rectSize;

	void Awake () {
        rectSize = GetComponent<RectTransform>();

        //Resize after awake
        Resize();
	}

    void Update () {

    }

    public void Resize()
    {
        //Determine amount of children in the layout
        int a = rectSize.childCount;
        
        //determine width of one background tomato
        float ctsizeX = canvas.sizeDelta.x;

        //determine total size of the UI tomatoes
        float size = (a * ctsizeX);

        //set foorter footer
        rectSize.sizeDelta = new Vector2(size, rectSize.sizeDelta.y);

        //Set the layout to the center with the new size
        rectSize.anchoredPosition = new Vector2((size / 2), rectSize.sizeDelta.y + 0);
    }
}
