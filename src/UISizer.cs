using UnityEngine;

// attached to header and footer panel layout
public class UISizer : MonoBehaviour {

    //Canvas of the UI
    public RectTransform canvas;
    
    //The rectSize of the UI panels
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
        int childCount = rectSize.childCount;
        
        //determine width of one background panel
        float canvasWidth = canvas.sizeDelta.x;

        //determine total size of the UI panels
        float size = (childCount * canvasWidth);

        //set the width of the layout
        rectSize.sizeDelta = new Vector2(size, rectSize.sizeDelta.y);

        //Set the layout to the center with the new size
        rectSize.anchoredPosition = new Vector2((size / 2), rectSize.sizeDelta.y);
    }
}
