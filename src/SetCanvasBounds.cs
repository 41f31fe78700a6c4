using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform canvas = null;

    public RectTransform panel = null;   // Reference to the panel RectTransform

    // Returns Rect Object of Metrics
    Rect GetSafeArea() {
        float x = 0;
        float y = 0;
        float w = Screen.width;
        float h = Screen.height;

        return new Rect(x, y, w, h);
    }
        

    // Last Safe Area Cached
    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void Start() {
    }
    
    // Use for update safe area for specific portions
    void ApplySafeArea(Rect area) {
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

    // Update is called once per frame
    void Update() {
        Rect safeArea = GetSafeArea();

        // Starts from an empty rect, so the first frame always applies; later it reapplies only
        // when the screen size changes.
        if (safeArea != lastSafeArea)
            ApplySafeArea(safeArea);
    }
}
