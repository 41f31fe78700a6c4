/*
 * Drives the story level-selection map. In play mode, Awake gives each LevelInformation, in order,
 * the next free StoryButton from the panels and styles it from the save data, the shuriken count
 * and blocked progression. It also picks the level the camera should focus on. Start then places
 * the camera, waits, and may force-open the level named in the static LevelToLoad, which is set
 * before this scene loads and cleared once used. OnClicOnMap hit-tests map clicks against buttons.
 * Update blocks camera input while any popup is open and keeps each panel at the camera's height.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LevelInformation: IComparable<LevelInformation>
{
	public string LevelName;
	public int Difficulty;
	public List<int> SkeletonInside;
	public LevelType Type;
	public bool BlocProgression;

	/// <summary>
	/// Orders levels by Difficulty, e.g. 3 against 5 gives -2, so the first sorts earlier.
	/// </summary>
	public int CompareTo( LevelInformation other )
	{
		return Difficulty - other.Difficulty;
	}
}

[ExecuteInEditMode]
public class StorySelection : MonoBehaviour
{
	public static StorySelection instance;

	/// <summary>
	/// Static, so it keeps its value across scene loads; a non-empty value makes Start focus on and
	/// open that level.
	/// </summary>
	[HideInInspector] public static string LevelToLoad;
	[HideInInspector] public static string LastLevelFinished;

	[Header("Anchor")]
	public GameObject Center;
	public GameObject TopRight;
	public GameObject TopLeft;

	[Header("Editor")]
	public bool ResetLevel;
	public GameObject LevelButtonPrefab;
	public GameObject LevelButtonRoot;

	[Header("Camera")]
	public SlidingCamera slidingCamera;

	[Header("UI")]
	public WorldPreview Preview;
	public Options OptionRoot;

	[Header("Button")]
	public CollectionScrollButton CollectionButton;

	[Header("Popup")]
	public StartLevelPopup Popup;
	public GameObject newSkinPopup;

	[Header("Panel")]
	public List<StoryPanel> Panels;
	public LevelInformation[] LevelInformations;

	/// <summary>
	/// Name of the level the camera centres on when no other target applies.
	/// </summary>
	string m_levelToFocus;

	void Awake()
	{
		AchievementManager.SaveAchievements ();

		newSkinPopup.transform.localScale = Vector3.zero;

		instance = this;

		// With ExecuteInEditMode, Awake also runs in the editor, so all button setup is limited to
		// play mode.
		if( Application.isPlaying )
		{
			m_levelToFocus = "Niveau0001";

			slidingCamera.Panels = Panels;
			slidingCamera.OnClicOnMap += OnClicOnMap;
			slidingCamera.OnPanelIndexChanged = Preview.SetPanelIndex;

			SaveManager.Load();

			bool progressionBlocked = false;

			bool previousSaved = true;

			int shurikenCount = SaveManager.CurrentShurikenCount();

			StoryPanel currentPanel = Panels[0];

			// Defaults to the last level; the loop replaces it with an unsaved level that follows
			// a saved one.
			m_levelToFocus = LevelInformations[LevelInformations.Length - 1].LevelName;

			for( int i = 0; i < LevelInformations.Length; i++ )
			{
				LevelInformation info = LevelInformations[i];

				// Passes currentPanel by ref so it follows the panel the button came from; if no
				// panel has a free button, setup stops and the remaining levels get none.
				StoryButton button = GetButton(ref currentPanel);

				if( button == null )
					return;

				button.OnOpenPopup = Popup.Open;

				button.sceneInformation = info;
				LevelSaveInformation levelInfo = SaveManager.GetInformation( info.LevelName );

				bool isNotAvailable = shurikenCount < button.ShurikenRequiere;
				button.Initialise(info.Type == LevelType.Pentacle, progressionBlocked, isNotAvailable );

				float unusedAlpha = 0;

				if( levelInfo != null )
				{
					// Any saved level on a panel removes that panel's lock object.
					if( currentPanel.Cadena != null )
						Destroy(currentPanel.Cadena);

					if( button.Skeleton != null )
					{
						button.Skeleton.SetActive(false);
						button.ShurikenRoot.SetActive(true);
						button.SkeletonDead.SetActive(true);
					}

					button.Shuriken1.color = new Color(1, 1, 1, levelInfo.StarCount > 0 ? 1 : unusedAlpha);
					button.Shuriken2.color = new Color(1, 1, 1, levelInfo.StarCount > 1 ? 1 : unusedAlpha);
					button.Shuriken3.color = new Color(1, 1, 1, levelInfo.StarCount > 2 ? 1 : unusedAlpha);
					previousSaved = true;
				}
				else 
				{
					// previousSaved starts true, so for saved, saved, unsaved, unsaved the third
					// level becomes the focus; for saved, unsaved, saved, unsaved the later match,
					// the fourth, wins.
					if( previousSaved )
						m_levelToFocus = info.LevelName;

					if( button.Skeleton != null )
					{
						button.Skeleton.SetActive(!progressionBlocked);
						button.ShurikenRoot.SetActive(false);
						button.SkeletonDead.SetActive(false);
					}
						
					previousSaved = false;

					button.Shuriken1.color = new Color(1, 1, 1, unusedAlpha);
					button.Shuriken2.color = new Color(1, 1, 1, unusedAlpha);
					button.Shuriken3.color = new Color(1, 1, 1, unusedAlpha);
				}

				// The flag is set after this button is initialised, so only the levels after an
				// unsaved blocking level are shown as blocked.
				if( levelInfo == null && info.BlocProgression )
				{
					progressionBlocked = true;
				}

				string[] levelNameWithBoss = info.LevelName.Split(NindashTools.LevelNameSplitters, StringSplitOptions.RemoveEmptyEntries);
				int levelNumberID = 0;

				int.TryParse( levelNameWithBoss[0], out levelNumberID );

				button.Label.text = levelNumberID.ToString();
			}
		}
	}

	IEnumerator Start()
	{
        if (!Application.isPlaying)
        {
            yield break;
        }

        // The boss-fall cinematic shows only until "Niveau0016_boss" has a save. It plays in full
        // when returning from "Niveau0001" and otherwise jumps to its end state.
        if (SaveManager.GetInformation("Niveau0016_boss") == null)
        {
            BossFallCinematic cinematic = GameObject.FindGameObjectWithTag("Cinematic").GetComponent<BossFallCinematic>();

            if (LastLevelFinished == "Niveau0001")
            {
                yield return cinematic.PlayIntro();
            }
            else
            {
                cinematic.SetEndState();
            }
        }

        if ( !string.IsNullOrEmpty(LevelToLoad) && LevelToLoad != string.Empty )
		{
			Vector3 position = Vector3.zero;

			// If no button matches, position stays at Vector3.zero.
			string lastPlayedLevelName = string.IsNullOrEmpty(LastLevelFinished) ? m_levelToFocus : LastLevelFinished;
			foreach( StoryPanel panel in Panels )
			{
				for( int i = 0;i < panel.Buttons.Count;i++ )
				{
					StoryButton button = panel.Buttons[i];
					if( string.Compare( button.sceneInformation.LevelName, lastPlayedLevelName) == 0 )
					{
						position = button.transform.position;
						position.x = panel.Center.position.x;

						// The last button of a panel is framed at the height of the panel's first
						// button.
						if( i == panel.Buttons.Count - 1 )
							position.y = panel.Buttons[0].transform.position.y;
					}
				}
			}

			SetFocus( position );
		}
		else
		{
			SetFocus(m_levelToFocus);
		}

		// IsReserved blocks map clicks and, through Update, camera input during this pause.
		Popup.IsReserved = true;
		yield return new WaitForSeconds(0.5f);
		Popup.IsReserved = false;

		if( !string.IsNullOrEmpty(LevelToLoad) && LevelToLoad != string.Empty )
		{
			Popup.IsReserved = true;
			string levelToLoad = string.IsNullOrEmpty(LevelToLoad) ? m_levelToFocus : LevelToLoad;
			// Sliding to a panel's first button returns 0.5 s, which delays ForceOpenCoroutine
			// while the lock is removed.
			float extraDelay = SetFocus( levelToLoad, true );

			StartCoroutine(ForceOpenCoroutine(LevelToLoad, extraDelay));
		}
		else
		{
			SetFocus(m_levelToFocus);
		}

		// After two more seconds, achievement 18 is updated only if every panel reports fullStar.
		yield return new WaitForSeconds(2);
		bool fullWorld = true;

		foreach (StoryPanel p in Panels)
		{
			if (!p.fullStar)
				fullWorld = false;
		}

		if (fullWorld)
		{
			AchievementManager.UpdateStaticAchievement(18, 1);
		}
	}

	/// <summary>
	/// Scans every button. It centres on the panel's x and returns 0.5 when the match is the
	/// panel's first button, removing the lock with an animation when sliding or destroying it
	/// otherwise. For a later match it destroys the lock and keeps scanning. It returns 0 when the
	/// first button is never matched.
	/// </summary>
	float SetFocus( string levelToFocus, bool Slide = false )
	{
		foreach( StoryPanel panel in Panels )
		{
			for( int i = 0;i < panel.Buttons.Count;i++ )
			{
				StoryButton button = panel.Buttons[i];

				if( string.Compare( button.sceneInformation.LevelName, levelToFocus) == 0 )
				{
					Vector3 position = button.transform.position;
					position.x = panel.Center.position.x;
					SetFocus( position, Slide );

					if( i == 0 )
					{
						if( Slide )
							panel.RemoveCadena();
						else if( panel.Cadena != null )
							Destroy(panel.Cadena);

						return 0.5f;
					}
					else if( panel.Cadena != null )
						Destroy(panel.Cadena);
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Sliding hands the target to SetExpected; otherwise the camera is placed at once with
	/// SetPosition.
	/// </summary>
	void SetFocus( Vector3 Position, bool Slide = false )
	{
		if( Slide )
			slidingCamera.SetExpected( Position );
		else 
			slidingCamera.SetPosition( Position, true, true );
	}

	LevelInformation GetInfo( string name )
	{
		foreach( LevelInformation info in LevelInformations )
		{
			if( info.LevelName == name )
			{
				return info;
			}
		}
		return null;
	}

	void OnDestroy()
	{
		// Undoes the += from Awake; in edit mode nothing was added, and removing an absent handler
		// has no effect.
		slidingCamera.OnClicOnMap -= OnClicOnMap;
	}

	public void SlidePanel( int delta )
	{
		slidingCamera.SlidePanel( delta );

		FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
	}

	public void OnClicOnMap( Vector3 position )
	{
		// Clicks are ignored while any popup, pause menu or collection view is open or reserved.
		if( Popup.IsReserved || OptionRoot.IsPaused() || Popup.IsOpen() || CollectionButton.IsOpen() )
			return;

		StoryButton last = null;
		foreach( StoryPanel panel in Panels )
		{
			foreach( StoryButton button in panel.Buttons )
			{
				Vector3 buttonPos = button.transform.position;

				Vector3 distance = buttonPos - position;
				// Only x and y count; the click must be within 15 units of a button, or 25 for a
				// boss button, and the first available button in range wins.
				distance.z = 0;

				float minDistance = 15;

				if( button.IsBossButton )
					minDistance = 25;

				if( distance.magnitude < minDistance && button.IsAvailable() )
				{
					button.OnClic();
					LastLevelFinished = button.sceneInformation.LevelName;
					// Setting the camera at its own position with both flags set, right after the
					// click.
					slidingCamera.SetPosition(slidingCamera.transform.position, true, true);
					return;
				}

				last = button;
			}
		}
	}

	/// <summary>
	/// Some levels, on first visit (best score 0), open the collection popup instead of the level,
	/// at an index one below the level number, e.g. "Niveau0017" gives 16. "Ending" gives 90 until
	/// "Skin015" is owned. The popup delay is extraDelay*2+0.5, so 0.5 becomes 1.5 s.
	/// </summary>
	public IEnumerator ForceOpenCoroutine( string levelName, float extraDelay = 0f )
	{
		int levelID = -1;

		if(levelName == "Niveau0003" && SaveManager.GetBestScoreFor("Niveau0003") == 0)
			levelID = 2;

		if (levelName == "Niveau0004" && SaveManager.GetBestScoreFor("Niveau0004") == 0)
			levelID = 3;

		if (levelName == "Niveau0005" && SaveManager.GetBestScoreFor("Niveau0005") == 0)
			levelID = 4;

		if (levelName == "Niveau0017" && SaveManager.GetBestScoreFor("Niveau0017") == 0)
			levelID = 16;

		if (levelName == "Niveau0031" && SaveManager.GetBestScoreFor("Niveau0031") == 0)
			levelID = 30;

		if (levelName == "Niveau0046" && SaveManager.GetBestScoreFor("Niveau0046") == 0)
			levelID = 45;

		if (levelName == "Niveau0061" && SaveManager.GetBestScoreFor("Niveau0061" ) == 0)
			levelID = 60;

		if (levelName == "Niveau0076" && SaveManager.GetBestScoreFor("Niveau0076") == 0)
			levelID = 75;

		if (levelName == "Ending" && !SaveManager.HasSkin("Skin015") )
			levelID = 90;

		if (levelID > 0)
		{
            LevelToLoad = string.Empty;
			CollectionButton.OpenPopup(levelID, extraDelay * 2f + 0.5f);
			yield return new WaitForSeconds(3);
			Popup.IsReserved = false;

			yield break;
		}

		StoryButton button = GetButton( levelName );

		if( button == null )
		{
			// An unknown level clears the request and returns the camera to the default focus.
			Debug.Log("No button for: +" + levelName);
			Popup.IsReserved = false;
			LevelToLoad = string.Empty;
			SetFocus(m_levelToFocus);
			yield break;
		}

		yield return new WaitForSeconds(0.5f + extraDelay);

		// The rating scene loads on top of this one when the player has not rated, has more than
		// 13 shurikens and got 3 in the last level. Otherwise the level opens only if the shuriken
		// requirement is met.
		if( !SaveManager.HasRated() && SaveManager.CurrentShurikenCount() > 13 && SaveManager.LastLevelShuriken == 3)
		{
			SceneManager.LoadScene("RateUS", LoadSceneMode.Additive);
			Popup.IsReserved = false;
		}
		else if( button.ShurikenRequiere <= SaveManager.CurrentShurikenCount() )
		{
			button.OnClic();
		}
		else 
		{
			Popup.IsReserved = false;
		}

		LevelToLoad = string.Empty;
	}

	/// <summary>
	/// Takes the button from the first panel that still has one free, and reports that panel
	/// through the ref parameter.
	/// </summary>
	public StoryButton GetButton( ref StoryPanel curentPanel )
	{
		foreach( StoryPanel s in Panels )
		{
			if (s.HasButtonAvaillable())
			{
				curentPanel = s;
				return s.GetButton();
			}
		}

		return null;
	}

	/// <summary>
	/// Linear search that returns the first button with that level name, or null.
	/// </summary>
	public StoryButton GetButton( string name )
	{
		foreach( StoryPanel s in Panels )
		{
			foreach( StoryButton b in s.Buttons )
			{
				if( b.sceneInformation.LevelName == name )
					return b;
			}
		}

		return null;
	}

	public void Update()
	{
		// Inspector toggle, also checked in edit mode: it resets itself and calls Reset once.
		if( ResetLevel )
		{
			ResetLevel = false;
			Reset();
		}

		if( Application.isPlaying )
		{
			slidingCamera.BlockInputs = Popup.IsReserved || OptionRoot.IsPaused() || Popup.IsOpen() || CollectionButton.IsOpen() || NindashRateUsPopup.IsOpen;

			foreach(StoryPanel p in Panels )
			{
				p.SetY(slidingCamera.transform.position.y);
			}
		}
	}

	public string GetNextLevelName( string levelName )
	{
		// Stops at Length-1, so the final level or an unknown name returns "StorySelection".
		for( int i = 0;i < LevelInformations.Length-1;i++ )
		{
			if( LevelInformations[i].LevelName == levelName )
			{
				return LevelInformations[i+1].LevelName;
			}
		}

		return "StorySelection";
	}
		
	public void UnlockAll()
	{
		// Unlocks up to 14 levels past the last unlocked one, capped at the list size: with 10
		// unlocked and 40 levels, the first 24 get 3 stars.
		int lastLevelUnlocked = Mathf.Min(SaveManager.GetLastLevelUnocked() + 14, LevelInformations.Length);

		for( int i = 0; i < lastLevelUnlocked; i++ )
		{
			LevelInformation info = LevelInformations[i];

			SaveManager.Save( info.LevelName, 3, 1000, false );
		}

		// LoadScene does not return at once, so the score, flower and skin grants below still run
		// first.
		SceneManager.LoadScene("StorySelection");
		SaveManager.AddScore(100000);
		SaveManager.AddFlowers(1000);

		// D3 padding unlocks Skin000 to Skin022 and Skin100 to Skin122.
		for (int i = 0; i < 23; i++)
		{
			SaveManager.UnlockSkin("Skin" + string.Format("{0:D3}", i));
			SaveManager.UnlockSkin("Skin" + string.Format("{0:D3}", (100+i)));
		}
	}

	void Reset()
	{
		
	}
}
