/*
 * Holds shared colours as static Color32 fields, where each channel is a byte from 0 to 255 and an
 * alpha of 255 is fully opaque.
 */
using UnityEngine;

public class GameColor : MonoBehaviour {
    public static Color32 GREEN = new Color32(0, 255, 0, 255);
    public static Color32 GRAY  = new Color32(80, 80, 80, 255);
    /// <summary>
    /// By value this is darker than GRAY (80) and almost the same as GRAY_DARK (50).
    /// </summary>
    public static Color32 GRAY_LIGHT  = new Color32(51, 51, 51, 255);
    public static Color32 GRAY_DARK  = new Color32(50, 50, 50, 255);
    public static Color32 GRAY_MIDDLE  = new Color32(154, 154, 154, 255);
    public static Color32 BLUE_LIGHT = new Color32(41, 171, 226, 255);

    public static Color32 ORANGE = new Color32(239, 155, 22, 255);
    public static Color32 ORANGE_DARK = new Color32(245, 131, 44, 255);

    public static Color32 BLUE = new Color32(58, 125, 236, 255);
    /// <summary>
    /// Same RGB as BLUE, but alpha 210 of 255 makes it about 82% opaque.
    /// </summary>
    public static Color32 BLUE_TRANSPARANT = new Color32(58, 125, 236, 210);

    public static Color32 TRANSPARENT = new Color32(0, 0, 0, 0);
    public static Color32 WHITE = new Color32(255, 255, 255, 255);

    public static Color32 COUNT_GRAY_MIDDLE = new Color32(102, 102, 102, 255);
    /// <summary>
    /// Holds exactly the same value as COUNT_GRAY_MIDDLE.
    /// </summary>
    public static Color32 COUNT_GRAY_LIGHT = new Color32(102, 102, 102, 255);
}
