/*
 * Measures the main camera's visible width and height in world units, by converting two screen
 * corners to world points and taking the distance between them.
 */
using UnityEngine;

public class ScreenInfo { 

    public static float getUnitsWidth() {
        Vector3 left = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0));
        return (right - left).magnitude;
    }

    public static float getUnitsHeight() {
        Vector3 bottom = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 top = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height));
        return (top - bottom).magnitude;
    }
}
