/*
 * Stretches a panel's anchors to cover a screen area, once at Awake.
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour {
    public RectTransform panel;

    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    /// <summary>
    /// Always the whole screen, from the origin to Screen.width by Screen.height pixels.
    /// </summary>
    Rect GetSafeArea() {
        float x = 0;
        float y = 0;
            var width = Screen.width;
        var height = Screen.height;
        return new Rect(x,y,width,height);
    }
    // Use this for initialization
    void Awake() {

        Rect safeArea = GetSafeArea();

        if (safeArea != lastSafeArea) {
            ApplySafeArea(safeArea);
        }
    }

    void ApplySafeArea(Rect area) {

        // Pixel corners become anchors from 0 to 1, so a full 1080 by 1920 rect gives (0,0) and
        // (1,1).
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
      
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }


}
