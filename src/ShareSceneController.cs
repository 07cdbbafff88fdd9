/*
 * Shares a fixed text once, when this object starts, through ShareBunch's shared instance.
 */
using UnityEngine;


public class ShareSceneController : MonoBehaviour
{
    void Start()
    {
        ShareBunch.GetInstance().ShareText("I'm sharing the text");
    }

}
