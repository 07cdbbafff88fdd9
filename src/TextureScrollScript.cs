using UnityEngine;

public class TextureScrollScript : MonoBehaviour
{
    public Renderer rend;
    private float offset;
    public float scrollSpeed = 0.5f;
    public string textureName = "_MainTex";

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {

        offset += Time.deltaTime * scrollSpeed;

        // Offset grows by one frame's step while x stays under 0.5; e.g. deltaTime 0.02 × speed 0.5
        // adds 0.01.
        if (rend.material.GetTextureOffset(textureName).x < 0.5f)
        {
            rend.material.SetTextureOffset(textureName, new Vector2(offset, 0));
        }
    }
}
