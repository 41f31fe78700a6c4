using UnityEngine;

/// <summary>
/// The pointer (mouse button 0) as read from the engine's Input once a frame, on the frame's first
/// call or in Update, whichever comes first. MousePressPosition and GetSlide are in screen pixels;
/// MouseWorldPosition is the pointer through the main camera. Kept across scenes; made on first use
/// when no scene holds one.
/// </summary>
public class InputManager : MonoBehaviour
{
    static InputManager s_instance;

    public bool Pressed;
    public bool Released;
    /// <summary>
    /// Held since an earlier frame and moved away from where it was pressed.
    /// </summary>
    public bool Drag;
    /// <summary>
    /// Time.realtimeSinceStartup at the last press.
    /// </summary>
    public float PressedTime;
    public Vector3 MousePressPosition;

    int m_frame = -1;

    public static InputManager instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new GameObject("InputManager").AddComponent<InputManager>();
            s_instance.Refresh();
            return s_instance;
        }
    }

    public Vector3 MouseWorldPosition
    {
        get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
    }

    public Vector3 GetSlide()
    {
        return Input.mousePosition - MousePressPosition;
    }

    void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (m_frame == Time.frameCount)
            return;
        m_frame = Time.frameCount;
        Pressed = Input.GetMouseButtonDown(0);
        Released = Input.GetMouseButtonUp(0);
        if (Pressed)
        {
            MousePressPosition = Input.mousePosition;
            PressedTime = Time.realtimeSinceStartup;
        }
        Drag = !Pressed && Input.GetMouseButton(0) && GetSlide() != Vector3.zero;
    }
}
