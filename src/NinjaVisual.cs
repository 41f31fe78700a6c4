/*
 * Draws the ninja from the current skin, picking frames by the controller's state, and also runs a
 * white and black flashing effect plus rotation and flipping of the visual. The skin name comes
 * from saved prefs under "Skin"; the matching prefab is loaded from Resources, parented under this
 * object, and announced through OnChangeSkin. Advance takes a time delta from its caller, counts
 * down the frame and twinkle timers and picks the frame. SetControler has to be called before
 * Advance, because every call reads the controller's state.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NinjaVisual : MonoBehaviour
{
    public GameObject RotationRoot;
    public delegate void ChangeSkinMethode(NinjaSkin skin);

    public NinjaSkin Skin;
    public float animDuration = 0.05f;

    /// <summary>
    /// One frame counter shared by whichever sprite list is active; GetSpriteIn wraps it to 0 once
    /// it reaches that list's count, so switching to a shorter list restarts it.
    /// </summary>
    protected int SpriteIndex = 0;

    protected SpriteRenderer m_renderer;

    private Ninja Controler;
    protected float m_animTimer;
    /// <summary>
    /// Time left on the current twinkle; a negative value means no twinkle is running and
    /// AdvanceTwinkle returns at once.
    /// </summary>
    private float m_twinkleDuration;
    private float m_twinklenextTwinkle;
    private float m_twinkleFrequency;
    public ChangeSkinMethode OnChangeSkin;
    private string m_curentSkin;

    protected void Awake()
    {
        m_renderer = GetComponent<SpriteRenderer>();
        
        // Falls back to "Skin000" when no skin name has been saved.
        m_curentSkin = ObscuredPrefs.GetString("Skin", "Skin000");
        SetSkin(m_curentSkin);
    }

    /// <summary>
    /// Destroys the previous skin instance first, then loads "Ninja/Skin/" plus the name as a child
    /// that keeps its local transform. It applies the skin's material and current frame, and then
    /// invokes OnChangeSkin with the new NinjaSkin.
    /// </summary>
    protected virtual void SetSkin(string skin)
    {
        if (Skin != null)
        {
            Destroy(Skin.gameObject);
        }

        m_curentSkin = skin;
        GameObject go = Instantiate(Resources.Load("Ninja/Skin/" + m_curentSkin), transform, false) as GameObject;
        Skin = go.GetComponent<NinjaSkin>();
        ChangeMaterial();
        ChangeSprite();

        OnChangeSkin(Skin);
    }


    /// <summary>
    /// Reloads only when the saved name differs from the loaded one, so it can be called repeatedly
    /// without creating a new instance each time.
    /// </summary>
    public void CheckChangeSkin()
    {
        string newSaveSkin = ObscuredPrefs.GetString("Skin", "Skin000");
        if (string.Compare(newSaveSkin, m_curentSkin) != 0)
        {
            SetSkin(newSaveSkin);
        }
    }

    /// <summary>
    /// When the frame timer expires, the index steps and the timer restarts. Otherwise, in Normal
    /// state the sprite is left as it is (so a strike frame stays up), while other states refresh
    /// it on every call. Example: with animDuration 0.05 and dt 0.02, the timer goes 0.05, 0.03,
    /// 0.01, -0.01, so after the first call the frame steps every third call.
    /// </summary>
    public virtual void Advance(float dt)
    {
        m_renderer.enabled = !(Controler.State == NinjaState.Hidden);

        m_animTimer -= dt;
        AdvanceTwinkle(dt);

        if (m_animTimer < 0f)
        {
            SpriteIndex += 1;
            m_animTimer = animDuration;
        }
        else if (Controler.State == NinjaState.Normal)
        {
            return;
        }

        ChangeSprite();
    }

    public void ForceChangeSprite()
    {
        ChangeSprite();
    }

	private void ChangeMaterial()
	{
        m_renderer.material = this.Skin.material;
	}

    private void ChangeSprite()
	{
        // Starts from the sprite already shown, so any state without a case below keeps its
        // current frame.
        Sprite sprite = m_renderer.sprite;

        switch (Controler.State)
        {
            case NinjaState.Dashing:
                sprite = GetSpriteIn(Skin.DashSprites);
                break;
            case NinjaState.Normal:
                SetDefaultRotation();
                sprite = GetSpriteIn(Skin.IdleSprites);
                break;
            case NinjaState.Sliding:
                SetDefaultRotation();
                sprite = GetSpriteIn(Skin.SlideSprite);
                break;
        }
        m_renderer.sprite = sprite;
    }

    /// <summary>
    /// While a twinkle runs, colour flips at each switch. A white phase lasts a quarter of the
    /// frequency and a black phase three quarters; for example, frequency 0.4 gives 0.1 s white and
    /// 0.3 s black. When the duration runs out, the colour is set to black.
    /// </summary>
    void AdvanceTwinkle(float dt)
	{
        if(m_twinkleDuration < 0f)
		{
            return;
		}
        m_twinklenextTwinkle -= dt;
        m_twinkleDuration -= dt;
        if(m_twinkleDuration < 0f)
		{
            m_renderer.color = Color.black;
            return;
		}
        if(m_twinklenextTwinkle < 0f)
		{
            bool isBlack = m_renderer.color == Color.black;
            m_twinklenextTwinkle = m_twinkleFrequency * (isBlack ? 0.25f : 0.75f);
            m_renderer.color = isBlack ? Color.white : Color.black;
		}
    }

    /// <summary>
    /// Expiring the timer makes a zero-delta Advance step the frame and refresh the sprite
    /// immediately, in any state.
    /// </summary>
    public void ForceAdvance()
    {
        m_animTimer = -1;
        this.Advance(0f);
    }

    /// <summary>
    /// Expects a non-empty list; reading index 0 of an empty list throws.
    /// </summary>
    public Sprite GetSpriteIn(List<Sprite> sprites)
    {
        if (SpriteIndex >= sprites.Count)
        {
            SpriteIndex = 0;
        }

        return sprites[SpriteIndex];
    }

    public void SetDefaultRotation()
    {
        RotationRoot.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Turns the slide direction into a Z rotation with 0 meaning down: (1,0) gives atan(0)+π/2 =
    /// 90°, and (-1,0) adds π for 270°. A zero x gives 180° going up and 0 going down.
    /// </summary>
    public void SetRotation(Vector3 slideDirection)
    {

        float angle = 0;
        if (slideDirection.x == 0f)
        {
            angle = slideDirection.y > 0f ? Mathf.PI : 0;
        }
        else
        {
            angle = Mathf.Atan(slideDirection.y / slideDirection.x) + Mathf.PI / 2;
            if (slideDirection.x < 0)
            {
                angle = angle + Mathf.PI;
            }
        }

        RotationRoot.transform.rotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);

    }

    public void SetControler(Ninja ninja)
    {
        Controler = ninja;
    }

    /// <summary>
    /// Steps the index modulo the strike count before reading, so repeated strikes cycle through
    /// the frames; with 3 strike sprites, index 2 gives frame 0. The frame is held for three anim
    /// durations before Advance may replace it.
    /// </summary>
    public void SetStrike()
    {
        SpriteIndex = (SpriteIndex + 1) % Skin.StrikeSprites.Count;
        m_renderer.sprite = GetSpriteIn(Skin.StrikeSprites);
        m_animTimer = 3 * animDuration;
    }

    public void SetIncrementalStrike()
    {
        SpriteIndex = (SpriteIndex + 1) % Skin.StrikeSprites.Count;
        m_renderer.sprite = GetSpriteIn(Skin.StrikeSprites);
        m_animTimer = 3 * animDuration;
    }

    /// <summary>
    /// Uses absolute scale values, so repeated calls set the sign rather than toggle it; z is left
    /// unchanged.
    /// </summary>
    public void Flip(bool x, bool y)
    {
        transform.localScale = new Vector3((x ? -1 : 1) * Mathf.Abs(transform.localScale.x), (y ? -1 : 1) * Mathf.Abs(transform.localScale.y), transform.localScale.z);
    }

    /// <summary>
    /// Starts white, with the first switch to black after a quarter of the frequency; Advance then
    /// drives it through AdvanceTwinkle.
    /// </summary>
    public void Twinkle(float duration, float frequency)
    {
        m_twinkleDuration = duration;
        m_twinkleFrequency = frequency;
        m_twinklenextTwinkle = frequency * 0.25f;
        m_renderer.color = Color.white;
    }
    public void SetMaterial(Material m)
    {
        m_renderer.material = m;
    }

    public SpriteRenderer GetSpriteRenderer()
    {
        return m_renderer;
    }
}
