/*
 * Shows a pop-up card for one collection item, picks what its single button does, and plays the
 * open, unlock, equip and close animations. Open fills the card and sets ButtonState, and OnClic
 * branches on ButtonState. The branches are the equip sequence, the unlock sequence, a Facebook
 * share whose result leads to the unlock sequence, or a plain close. Every path invokes the
 * owner's OnClicAction and ends in Close, which fades the card and then calls OnInformationClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using Facebook.Unity;

using FMODUnity;

using UnityEngine;
using UnityEngine.UI;

public class CollectionInfoPanel : MonoBehaviour
{
	public GameObject BgRoot;
	public Image Visual;
	public Text Title;
	public Text Description;
	public Button EquipButton;
	public Text ButtonText;

	public CanvasGroup Group;

	[Header("Buttons")]
	public GameObject ButtonRoot;

	public GameObject GoldButton;
	public GameObject SoulSymbol;
	public GameObject FacebookButton;
	public Image SoftCurrencyButton;

	public Sprite SoulSprite;
	public Sprite FlowerSprite;

	[Header("Fx")]
	public ParticleSystem ScoreToSouls;
	public ParticleSystem ScoreToFlower;

	[SerializeField]
	ParticleSystem[] m_NinjaPuff;

	[SerializeField]
	ParticleSystem[] m_ButtonUnlockFX;

	[SerializeField]
	ParticleSystem[] m_ButtonEquipFX;

	/// <summary>
	/// Set by Open and read by OnClic to choose the click path.
	/// </summary>
	[HideInInspector]
	public InfoButtonState ButtonState;
	public Action OnClicAction;
	public Action OnInformationClose;

	/// <summary>
	/// Stored by SetMoneyType and read by OnClic and EmitFX.
	/// </summary>
	private MoneyType m_curentItemMoney;

	private void Awake()
	{
		// Points the canvas at the main camera and puts it on the UI sorting layer at order 1000,
		// so it draws over canvases with a lower order in that layer.
		Canvas canvas = GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		canvas.sortingLayerName = "UI";
		canvas.sortingOrder = 1000;
	}

	/// <summary>
	/// In this overload the caller supplies the state and the label. The card starts at half scale
	/// and transparent, then scale and alpha tween to full over 0.15 s. The button is re-enabled
	/// because OnClic disables it.
	/// </summary>
	public void Open(Sprite sprite, string description, string title, InfoButtonState state, MoneyType money, string buttonText, Color SpriteTint)
	{
		SetMoneyType(money);

		if (FacebookButton != null) FacebookButton.SetActive(false);

		ButtonState = state;
		ButtonText.text = buttonText;

		if (SoulSymbol != null) SoulSymbol.SetActive(state == InfoButtonState.UNLOCK);

		Group.alpha = 0;
		BgRoot.transform.localScale = Vector3.one * 0.5f;
		BgRoot.SetActive(true);

		List<Keyframe> keyframes = new List<Keyframe>();
		keyframes.Add(new Keyframe(0, 0.5f));
		keyframes.Add(new Keyframe(0.8f, 1.1f));
		keyframes.Add(new Keyframe(1, 1));


		TweenScale.AddTween(BgRoot, BgRoot.transform.localScale, Vector3.one, 0.15f, keyframes.ToArray());
		TweenAlpha.AddTween(Group.gameObject, 0, 1, 0.15f);

		Visual.sprite = sprite;
		Visual.color = SpriteTint;

		if (Description != null)
		{
			Description.text = description;
		}
		Title.text = title;
		EquipButton.interactable = true;
	}

	/// <summary>
	/// Derives the state, label and tint from the skin's status and money type. For an unlockable
	/// Souls skin costing 300, having 450 souls gives UNLOCK, the label "300" and a black tint,
	/// while having 200 gives OK. The LOCKED and UNLOCKED checks come later and override this
	/// result. This overload uses FacebookButton, SoulSymbol and GoldButton with no null check.
	/// </summary>
	public void Open(NinjaVisualUI ninjaVisualUi)
	{
		InfoButtonState state = InfoButtonState.OK;
		string buttonText = InfoButtonState.OK.ToString();
		Color spriteTint = Color.white;

		SetMoneyType(ninjaVisualUi.MoneyType);

		FacebookButton.SetActive(false);
		ButtonText.color = Color.black;
		if (ninjaVisualUi.Status == CollectionSkinStatus.UNLOCKABLE)
		{
			if (ninjaVisualUi.MoneyType == MoneyType.Real)
			{
				state = InfoButtonState.BUY;
				buttonText = Purchaser.instance.GetPricefor(ninjaVisualUi.RealCurencyId);
				spriteTint = Color.white;
			}
			else if (ninjaVisualUi.MoneyType == MoneyType.Facebook)
			{
				state = InfoButtonState.UNLOCK;
				FacebookButton.SetActive(true);
                if (TranslationBase.Instance != null)
                {
                    buttonText = TranslationBase.Instance.GetTranslationFor("FB_SHARE");
                }
				ButtonText.color = Color.white;
				spriteTint = Color.white;
			}
			else if ((SaveManager.CurrentScoreCount() >= ninjaVisualUi.Price && ninjaVisualUi.MoneyType == MoneyType.Souls) ||
				(SaveManager.CurrentFlowers() >= ninjaVisualUi.Price && ninjaVisualUi.MoneyType == MoneyType.Flower))
			{
				state = InfoButtonState.UNLOCK;
				buttonText = ninjaVisualUi.Price.ToString();
				spriteTint = Color.black;
			}
			else
			{
				state = InfoButtonState.OK;
				buttonText = InfoButtonState.OK.ToString();
				spriteTint = Color.black;
			}
		}

		if (ninjaVisualUi.Status == CollectionSkinStatus.LOCKED)
		{
			state = InfoButtonState.OK;
			buttonText = "ok";
			spriteTint = Color.black;
		}

		if (ninjaVisualUi.Status == CollectionSkinStatus.UNLOCKED)
		{
			state = InfoButtonState.EQUIP;
			buttonText = InfoButtonState.EQUIP.ToString();
		}

		ButtonState = state;
		ButtonText.text = buttonText;

		// The currency symbol shows only when a Souls or Flower price is the label.
		SoulSymbol.SetActive((ninjaVisualUi.MoneyType == MoneyType.Souls || ninjaVisualUi.MoneyType == MoneyType.Flower) && state == InfoButtonState.UNLOCK);

		// A Facebook-unlocked skin hides the gold button unless it can be equipped.
		GoldButton.SetActive(ninjaVisualUi.MoneyType != MoneyType.Facebook || state == InfoButtonState.EQUIP);

		Group.alpha = 0;
		BgRoot.transform.localScale = Vector3.one * 0.5f;
		BgRoot.SetActive(true);

		List<Keyframe> keyframes = new List<Keyframe>();
		keyframes.Add(new Keyframe(0, 0.5f));
		keyframes.Add(new Keyframe(0.8f, 1.1f));
		keyframes.Add(new Keyframe(1, 1));


		TweenScale.AddTween(BgRoot, BgRoot.transform.localScale, Vector3.one, 0.15f, keyframes.ToArray());
		TweenAlpha.AddTween(Group.gameObject, 0, 1, 0.15f);

		Visual.sprite = ninjaVisualUi.NinjaSprite;
		Visual.color = spriteTint;

		Description.text = ninjaVisualUi.Status == CollectionSkinStatus.LOCKED ? TranslationBase.Instance.GetTranslationFor("Skin_Not_Available", ninjaVisualUi.LevelUnlockTreshold.ToString()) : ninjaVisualUi.SkinName + "_Desc";
		Title.text = ninjaVisualUi.SkinName + "_Name";

		EquipButton.interactable = true;
	}

	/// <summary>
	/// Swaps the button icon for Souls or Flower; other types keep the current sprite. The early
	/// return also skips storing the type, so without SoftCurrencyButton the previous type stays in
	/// effect for OnClic and EmitFX.
	/// </summary>
	private void SetMoneyType(MoneyType money)
	{
		if (SoftCurrencyButton == null) return;
		m_curentItemMoney = money;
		switch (m_curentItemMoney)
		{
			case MoneyType.Souls:
				SoftCurrencyButton.sprite = SoulSprite;
				break;
			case MoneyType.Flower:
				SoftCurrencyButton.sprite = FlowerSprite;
				break;
		}
	}

    public void OnClic()
	{
		TweenScale.AddTween(ButtonRoot, Vector3.one * 0.85f, Vector3.one, 0.15f);
		// Disabled at once so a second click cannot start another sequence; Open enables it again.
		EquipButton.interactable = false;
		switch (ButtonState)
		{
			case InfoButtonState.EQUIP:
				EquipAnimation();
				break;
			case InfoButtonState.UNLOCK:
				if (!FacebookButton.activeInHierarchy)
				{
					StartCoroutine(UnlockAnimation());
				}
				else
				{
					Share();
				}
				break;

			default:
				if (OnClicAction != null)
				{
					OnClicAction();
				}

				// For real-money items the card stays open here, and the owner's purchase callback
				// closes it. Other items close after 0.4 s for OK (0.3 plus the 0.1 base) or after
				// 0.1 s otherwise.
				if (m_curentItemMoney != MoneyType.Real)
				{
					RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
					StartCoroutine(CloseCoroutine((ButtonState == InfoButtonState.OK ? 0.3f : 0)));
				}
				break;
		}
	}

	void Share()
    {
        Uri uri = new Uri("https://www.studio.example/en/games/nindash");

		FB.ShareLink(
            uri,
            null,
            null,
            null,
            new FacebookDelegate<IShareResult>(OnShare)
        );
	}

    /// <summary>
    /// Websites sharing account communication function used to send informations about the result of the demand.
    /// </summary>
    /// <param name="result">Contains data sended back.</param>
    private void OnShare(IShareResult result)
    {
         // Only a cancelled share is ignored; any other result runs the unlock sequence.
         if (result.Cancelled)
         {
             return;
         }

        StartCoroutine(UnlockAnimation());
    }
    
	public void OnClose()
	{
		RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
		StartCoroutine(CloseCoroutine());
	}

	/// <summary>
	/// Invokes OnClicAction before the orb burst, so the owner's unlock logic runs while the
	/// effects play. The card closes 0.4 s after the burst.
	/// </summary>
	public IEnumerator UnlockAnimation()
	{
		RuntimeManager.PlayOneShot("event:/UI/UI_CharacterUnlock");

		TweenColor.AddTween(Visual.gameObject, Color.black, Color.white, 0.8f);

		for (var i = 0; i < m_ButtonUnlockFX.Length; i++)
		{
			m_ButtonUnlockFX[i].Play();
		}

		for (int i = 0; i < m_NinjaPuff.Length; i++)
		{
			m_NinjaPuff[i].Play();
		}

		if (OnClicAction != null)
		{
			OnClicAction();
		}

		yield return EmitFX(501);

		StartCoroutine(CloseCoroutine(0.3f));
	}

	/// <summary>
	/// Runs 30 steps 0.05 s apart, and the pack size shrinks as particleCount drops. From 501 the
	/// first pack is 10 (leaving 451). Then 5 is used for nine steps down to 91, 2 for nine steps
	/// down to 19, and 1 for the rest. Money types other than Souls and Flower play the sound but
	/// emit nothing.
	/// </summary>
	private IEnumerator EmitFX(int particleCount)
	{
		int emissionPack = 1;
		int emittedParticles = 1;
		int textVariation = 1;

		for (int i = 0; i < 30; i++)
		{
			if (particleCount > 1000)
			{
				emissionPack = 15;
				emittedParticles = 100;
			}
			else if (particleCount > 500)
			{
				emissionPack = 10;
				emittedParticles = 50;
			}
			else if (particleCount > 100)
			{
				emissionPack = 5;
				emittedParticles = 40;
			}
			else if (particleCount > 20)
			{
				emissionPack = 2;
				emittedParticles = 8;
			}
			else
			{
				emissionPack = 1;
				emittedParticles = 1;
			}

			RuntimeManager.PlayOneShot("event:/UI/UI_Orbs");
			switch (m_curentItemMoney)
			{
				case MoneyType.Souls:
					ScoreToSouls.Emit(emissionPack);
					break;
				case MoneyType.Flower:
					ScoreToFlower.Emit(emissionPack);
					break;
			}
			particleCount -= emittedParticles;

			yield return new WaitForSeconds(0.05f);
		}

	}

	/// <summary>
	/// Raises the sprite by up to 25 units and back over 0.15 s, with curve keys 0, 1, 1, 0. It
	/// then plays the equip effects, invokes OnClicAction and closes after 0.4 s.
	/// </summary>
	public void EquipAnimation()
	{
		EquipButton.interactable = false;

		List<Keyframe> keyframes = new List<Keyframe>();
		keyframes.Add(new Keyframe(0, 0));
		keyframes.Add(new Keyframe(0.2f, 1));
		keyframes.Add(new Keyframe(0.6f, 1));
		keyframes.Add(new Keyframe(1, 0));

		TweenPosition.AddTween(Visual.gameObject, Visual.transform.localPosition, Visual.transform.localPosition + Vector3.up * 25f, 0.15f, keyframes.ToArray());

		for (int i = 0; i < m_ButtonEquipFX.Length; i++)
		{
			m_ButtonEquipFX[i].Play();
		}

		if (OnClicAction != null)
		{
			OnClicAction();
		}

		StartCoroutine(CloseCoroutine(0.3f));
	}

	public void SetVisualSprite(Sprite sprite)
	{
		Visual.sprite = sprite;
	}


	private IEnumerator CloseCoroutine(float delay = 0)
	{
		// Every close waits the 0.1 s base plus the optional delay.
		yield return new WaitForSeconds(0.1f + delay);
		Close();
	}

	public void Close()
	{
		// BgRoot stays active through the close tween; DisableCoroutine switches it off after the fade.
		BgRoot.SetActive(true);
		List<Keyframe> keyframes = new List<Keyframe>();
		keyframes.Add(new Keyframe(0, 1));
		keyframes.Add(new Keyframe(0.2f, 1.2f));
		keyframes.Add(new Keyframe(1, 0));


		TweenScale.AddTween(BgRoot, Vector3.one * 0.5f, Vector3.one, 0.1f, keyframes.ToArray());
		TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.12f);

		StartCoroutine(DisableCoroutine());
	}

	/// <summary>
	/// Waits 0.2 s, longer than both close tweens, then notifies the owner and hides the card.
	/// OnInformationClose must be assigned, or the call throws.
	/// </summary>
	private IEnumerator DisableCoroutine()
	{

		yield return new WaitForSeconds(0.2f);
		OnInformationClose();
		BgRoot.SetActive(false);
	}
}
