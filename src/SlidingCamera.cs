using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Manage user input to slide between story panels
/// </summary>
public class SlidingCamera : MonoBehaviour {

    public Transform LeftBorder; 
	public Transform RightBorder;

    public float SlowdownFactor = 0.01f;
	public float Momentum   = 35f;

    public float SlideSpeed = 3f;

    [HideInInspector]
    public List<StoryPanel> Panels;

    Vector3 m_dragMask = Vector3.zero;

	public bool BlockInputs = false;
	private bool m_inputUsed = false;
	private Vector3 m_pressedPosition;
	private Vector3 m_slidPositionOnPress;
	private List<Vector3> m_variations;

	private Vector3 m_impuls;

	private bool m_pressOnButtonAllowed = true;

    private EventSystem m_eventSystem;

	public delegate void ClicOnMap(Vector3 position);
	public event ClicOnMap OnClicOnMap;

    private Vector3 m_expectedPosition;

    int m_panelIndex;

    public delegate void PanelIndexChange(int index);
	public PanelIndexChange OnPanelIndexChanged;

	// Use this for initialization
	void Start () {

		#if UNITY_ANDROID
		Application.targetFrameRate = 60;
		#endif
		m_variations = new List<Vector3>();
	}

	bool IsPointingInterface()
    {
        if(m_eventSystem == null)
        {
            m_eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
            return true;
        }

        if(m_eventSystem.IsPointerOverGameObject())
        {        
            return true;
        }

        return false;
    }
	
	// Update is called once per frame
	void Update () {

		if(BlockInputs == true)
        {
            UpdateExpected();
            return;
        }
			UpdateInputs();

	
		bool dragged = InputManager.instance.Drag || InputManager.instance.Pressed || InputManager.instance.Released;
		if(m_inputUsed == false)
		{
			if(m_impuls != Vector3.zero || transform.localPosition.z != 0)
				UpdateInertia();
		}
	}

    void UpdateInputs()
    {
        if(InputManager.instance.Pressed)
		{
            m_inputUsed = true;
			m_pressedPosition = Input.mousePosition;
			m_slidPositionOnPress = transform.localPosition;
			m_pressOnButtonAllowed = m_impuls.magnitude < 10;

			m_impuls = Vector3.zero;
            m_expectedPosition = Vector3.zero;
        }
		
		if(InputManager.instance.Drag)
		{
			m_inputUsed = true;

			Vector3 variation = (-(Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(m_pressedPosition)));

			if(m_dragMask == Vector3.zero && variation.magnitude > 2f)
            {
                if(Mathf.Abs(variation.y) > Mathf.Abs(variation.x))
                    m_dragMask = Vector3.up;
                else
                    m_dragMask = Vector3.right;
            }
            
            if(m_dragMask != Vector3.zero){
                variation.x *= m_dragMask.x;
                variation.y *= m_dragMask.y;
                variation.z  = 0;
            }
            else
            {
                variation   = Vector3.zero;
            }


            //Set variation X to be bound between elevators coordinates
            Vector3 desiredPosition = m_slidPositionOnPress + variation;
            float cameraAdaptator = 1 - (Camera.main.aspect * 9) / 16;
            Vector3 adaptator = new Vector3(160,0,0) * cameraAdaptator;
            desiredPosition.x = Mathf.Clamp(desiredPosition.x, LeftBorder.position.x - adaptator.x, RightBorder.position.x + adaptator.x);
            desiredPosition.y = Mathf.Clamp(desiredPosition.y, RightBorder.position.y, LeftBorder.position.y);
            transform.position = desiredPosition;
                       
            m_variations.Add(variation);
			while(m_variations.Count > 2)
				m_variations.RemoveAt(0);
        }
		
		if(InputManager.instance.Released)
		{
			m_dragMask = Vector3.zero;
			m_inputUsed = false;
			m_slidPositionOnPress = transform.localPosition;
            float pressDuration = Time.realtimeSinceStartup - InputManager.instance.PressedTime;
            if(pressDuration < .2f)
            {
                Vector3 deltaPos    = Camera.main.ScreenToWorldPoint(m_pressedPosition) - Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if( deltaPos.normalized.x > .8f && Mathf.Abs(deltaPos.x) > 15)
                    ChangePanelIndex(Mathf.Clamp(m_panelIndex + 1, 0, Panels.Count - 1));
                if(deltaPos.normalized.x < -0.8f && Mathf.Abs(deltaPos.x) > 15)
                    ChangePanelIndex(Mathf.Clamp(m_panelIndex - 1, 0, Panels.Count - 1));

                deltaPos.y *= .3f;
                deltaPos.x *= .3f;
                float magnitude = deltaPos.magnitude;
                m_impuls = 10 * deltaPos.normalized;
                if( magnitude <= 3.5f)
                {
                    OnClicOnMap(Camera.main.ScreenToWorldPoint(m_pressedPosition));
                    return;
                }
            }
			else
            {
                m_impuls = Vector3.zero;
                for(int i = 1; i < m_variations.Count; i++)
                {
                    Vector3 deltaVariation =  m_variations[i];
                    m_impuls += (deltaVariation - m_variations[i-1]);
                }
                m_impuls /= m_variations.Count;
               
                float dist = float.MaxValue;
                for(int i = 0; i < Panels.Count; i++)
                {
                    float distW = Mathf.Abs(Panels[i].Center.transform.position.x - transform.position.x);
                    if(distW < dist)
                    {
                        dist = distW;
                        ChangePanelIndex(i);
                    }
                }
            }
            m_impuls   *= Momentum;

            m_impuls.z = 0;
			m_variations.Clear(); 
		}
		 UpdateExpected();
    }

    public void SlidePanel (int delta) {
        m_panelIndex    = Mathf.Clamp(m_panelIndex + delta, 0, Panels.Count - 1);
        Vector3 pos     = transform.position;
        pos.x           = Panels[m_panelIndex].Center.position.x;
        SetExpected(pos);
        ChangePanelIndex(m_panelIndex);
    }

    void ChangePanelIndex(int i, bool playsound = true)
    {
        OnPanelIndexChanged(i);
        if(m_panelIndex == i) playsound = false;
        m_panelIndex    = i;
        if (playsound) {
            FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_WorldSlide");
        }
        m_impuls      = new Vector3( 10f * (transform.position.x - Panels[m_panelIndex].transform.position.x), 0,0);
    }

    void UpdateExpected()
    {
        if (m_expectedPosition != Vector3.zero ) {
            Vector3 translation = m_expectedPosition - transform.position;
            if(translation.magnitude > SlideSpeed) {
                translation = translation.normalized;
                SetPosition(transform.position + SlideSpeed * translation, true, false);
            }
            else 
            {
                m_expectedPosition = Vector3.zero;
            }
        }
    }

    public void SetPosition(Vector3 worldPosition, bool setZZero = true, bool ChangePanel = true)
    {
        m_slidPositionOnPress        = Vector3.zero;
        if(setZZero == true)
            worldPosition.z = 0;
        Vector3 newTarget = worldPosition;
        if(ChangePanel) {
            float dist = float.MaxValue;
            for(int i = 0; i < Panels.Count; i++)
            {
                float distW = Mathf.Abs(Panels[i].Center.transform.position.x - worldPosition.x);
                if(distW < dist)
                {
                    newTarget.x = Panels[i].Center.transform.position.x;
                    dist = distW;
                    ChangePanelIndex(i, false);
                }
            }
        }
        UpdateVariation(newTarget);
    }

    public void SetExpected(Vector3 worldPosition)
    {
        m_expectedPosition          = worldPosition;
    }

    void UpdateVariation( Vector3 variation)
    {
        Vector3 desiredPosition = m_slidPositionOnPress + variation;
        float cameraAdaptator = 1 - (Camera.main.aspect * 9) / 16;
        Vector3 adaptator = new Vector3(160, 0, 0) * cameraAdaptator;
        desiredPosition.x = Mathf.Clamp(desiredPosition.x, LeftBorder.position.x - adaptator.x, RightBorder.position.x + adaptator.x);
        desiredPosition.y = Mathf.Clamp(desiredPosition.y, RightBorder.position.y, LeftBorder.position.y);
        transform.localPosition = desiredPosition;
    }

	void UpdateInertia()
	{
		m_slidPositionOnPress = transform.localPosition;

        float multiplier = 1;
            m_impuls.x = (Panels[m_panelIndex].Center.position.x - transform.position.x) * 10;
        UpdateVariation(m_impuls * Time.deltaTime * multiplier);
        m_impuls *= 1 - SlowdownFactor * multiplier;
        if (m_impuls.magnitude * multiplier < .5f) {
            m_impuls = Vector3.zero;
        }
	}

}
