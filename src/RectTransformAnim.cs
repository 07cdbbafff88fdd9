/*
 * Scrolls a UI element left each frame and, once its x reaches resetPosition, jumps it back to
 * newStartPosition for a looping scroll.
 */
using UnityEngine;

public class RectTransformAnim : MonoBehaviour
{
    public RectTransform rectTransform;
    public float newStartPosition;
    public float resetPosition;
    private float offset;
    public float scrollSpeed = 0.5f;

    void Start()
    {
    }

    void Update()
    {

        // Offset is this frame's step, not a running total; e.g. deltaTime 0.02 × speed 0.5 gives
        // 0.01.
        offset = Time.deltaTime * scrollSpeed;

        MoveRectTransform();
    }

    void MoveRectTransform()
    {
        if (rectTransform != null)
        {
            // Moves left by scrollSpeed units a second.
            rectTransform.anchoredPosition -= new Vector2(offset, 0);
            if(rectTransform.anchoredPosition.x <= resetPosition)
            {
                Debug.Log(rectTransform.anchoredPosition.x);
                // The jump back also sets y to 0.
                rectTransform.anchoredPosition = new Vector3(newStartPosition, 0, 0) ;
                Debug.Log(rectTransform.anchoredPosition);

            }
        }
    }

}
