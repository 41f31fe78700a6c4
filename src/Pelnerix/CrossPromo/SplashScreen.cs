/*
 * Shows a full-screen promotional image for one of several apps listed in a remote JSON config, at
 * most once per configured number of days. Awake sizes the image, loads saved state from
 * PlayerPrefs and starts the config download. The coroutine then builds a lookup by app name,
 * settles which app is current and runs the display check. That check either destroys the object
 * or downloads the picture, enables the Canvas, saves state and optionally pauses time. The config
 * hash, the last display date and the rotation of already shown apps decide when and what is
 * shown, and OnClose and OnClick restore time and destroy the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Pelnerix.CrossPromo
{
    public class SplashScreen : MonoBehaviour
    {
        #region Static Members

        /// <summary>
        /// Value of IntervalDays that turns the splash screen off; it is also the default when the
        /// remote JSON gives no interval.
        /// </summary>
        internal const int DISPLAY_DISABLED = -1;
        /// <summary>
        /// PlayerPrefs key holding SplashScreenLocalData as JsonUtility JSON.
        /// </summary>
        private const string CROSSPROMO_SPLASHSCREEN_LOCAL_DATA = "CrossPromo_SplashScreen_Local_Data";
        private const string DataUrl = "https://cdn.example/games/mobile_games/cross_promo/nindash.json";

        #endregion

        #region Fields and Properties

        /// <summary>
        /// When true, Time.timeScale is set to 0 while the image is shown, and the saved scale is
        /// restored on close.
        /// </summary>
        public bool PauseGameOnDisplay = true;

        public RawImage SplashImage;

        /// <summary>
        /// Target sizes in landscape; UpdateRawImageSize swaps x and y for portrait screens.
        /// </summary>
        private readonly Vector2 SPLASHSCREEN_SIZE_43 = new Vector2(1600, 1200);

        private readonly Vector2 SPLASHSCREEN_SIZE_169 = new Vector2(1920, 1080);

        // remote data
        private SplashScreenRemoteData _remoteData;
        /// <summary>
        /// Entry of the current app, set once the config has loaded; OnClick reads its store link.
        /// </summary>
        private SplashScreenGameRemoteData _currentGameData;

        // local data
        private float _timeScaleBeforePause;
        /// <summary>
        /// Loaded in Awake before the download starts, because the coroutine reads it.
        /// </summary>
        private SplashScreenLocalData _localData;

        #endregion

        #region Methods (Unity)

        private void Awake()
        {
            _remoteData = null;

            // Must run before any display, since DisplaySplashScreen sizes its texture from the
            // sizeDelta set here.
            UpdateRawImageSize();
            GetLocalSettings();
            StartCoroutine(DowloadConfiguration());
        }

        private IEnumerator DowloadConfiguration()
        {
            var w = new WWW(DataUrl);
            yield return w;
                
            // A failed download ends the coroutine here, before any display check runs.
            if(w.error != null) 
            {
                Debug.Log("Error .. " + w.error);
                w.Dispose();
                yield break;
            }
                
            Debug.Log("Found ... ==>" + w.text + "<==");
            var remoteDataJson = w.text;
            w.Dispose();
            if (string.IsNullOrEmpty(remoteDataJson))
                remoteDataJson = string.Empty;
            _remoteData = JsonConvert.DeserializeObject<SplashScreenRemoteData>(remoteDataJson);

            // Fills GameRemoteDatas so an app can be looked up by AppName.
            _remoteData.ComputeGamesData();

            // A saved pick that the new config no longer lists is replaced with a random app not
            // yet shown.
            if (!_remoteData.GameRemoteDatas.ContainsKey(_localData.CurrentGame))
                _localData.CurrentGame = PickNewRandomGame();

            _currentGameData = _remoteData.GameRemoteDatas[_localData.CurrentGame];

            DisplaySplashScreenAfterRequirementsCheck();
        }
        
        

        private void GetLocalSettings()
        {
            var defaultLocalData = new SplashScreenLocalData
            {
                LastDisplayDate = DateTime.MinValue.ToString(SplashScreenLocalData.DISPLAY_DATE_FORMAT),
            };
            // With no saved entry the default JSON is used; its minimum last display date makes
            // any interval count as elapsed.
            var localData = PlayerPrefs.GetString(CROSSPROMO_SPLASHSCREEN_LOCAL_DATA, JsonUtility.ToJson(defaultLocalData));

            _localData = JsonUtility.FromJson<SplashScreenLocalData>(localData);
        }

        #endregion

        #region Methods (UI onClick)

        /// <summary>
        ///     A method for closing (destroying) this prefab.
        /// </summary>
        public void OnClose()
        {
            CloseSplashScreen(PauseGameOnDisplay);
        }

        /// <summary>
        ///     A method for the splash screen to redirect to the store page of the promoted app
        ///     and then close it.
        /// </summary>
        public void OnClick()
        {
            // Opens the store page of the app that was shown, for the device's platform, then closes.
            Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? _currentGameData.IOSStoreUrl : _currentGameData.AndroidStoreUrl);
            CloseSplashScreen(PauseGameOnDisplay);
        }

        #endregion

        #region Misc

        /// <summary>
        /// Take screenSize in consideration to set the texture size
        /// If screen can display square, use square picture, else use rectangle (16/9) picture
        /// </summary>
        private void UpdateRawImageSize()
        {
            Vector2 imageSize;

            // Ratio of the long side to the short, so it is at least 1 in either orientation;
            // 1920x1080 gives about 1.78 and picks 16:9, while 2048x1536 gives about 1.33 and
            // picks 4:3.
            float screenAspectRatio = Screen.width >= Screen.height ? (float) Screen.width/Screen.height : (float) Screen.height/Screen.width;

            // Portrait screens get the swapped size, for example 1080 by 1920 for a tall 16:9
            // phone.
            if (Screen.height > Screen.width)
            {
                if(screenAspectRatio >= 1.77f)
                    imageSize = new Vector2(SPLASHSCREEN_SIZE_169.y, SPLASHSCREEN_SIZE_169.x);
                else
                    imageSize = new Vector2(SPLASHSCREEN_SIZE_43.y, SPLASHSCREEN_SIZE_43.x);
            }
            else
            {
                if(screenAspectRatio >= 1.77f)
                    imageSize = SPLASHSCREEN_SIZE_169;
                else
                    imageSize = SPLASHSCREEN_SIZE_43;
            }


            SplashImage.rectTransform.sizeDelta = imageSize;
        }

        /// <summary>
        /// Called without an argument when closing before display, so the time scale, which was
        /// never changed, is left alone.
        /// </summary>
        private void CloseSplashScreen(bool hasPausedGame = false)
        {
            if (hasPausedGame)
                Time.timeScale = _timeScaleBeforePause;
            Destroy(gameObject);
        }

        private void DisplaySplashScreenAfterRequirementsCheck()
        {
            // A config with IntervalDays of -1 removes the object at once.
            if (_remoteData.IntervalDays == DISPLAY_DISABLED)
            {
                CloseSplashScreen();
                return;
            }

            // A changed config hash shows the splash at once, without waiting out the interval; a
            // first run also lands here because no hash is saved yet.
            if (_localData.RemoteDataHash != _remoteData.Hash)
            {
                StartCoroutine(DisplaySplashScreen());
            }
            else
            {
                DateTime lastDisplayUTCDate;
                // The stored date is parsed back from DISPLAY_DATE_FORMAT text; if parsing fails,
                // this throws inside the coroutine.
                if (!DateTime.TryParse(_localData.LastDisplayDate, out lastDisplayUTCDate))
                {
                    throw new Exception("[CrossPromo] Failed to parse last display date from PlayerPrefs");
                }

                var intervalLeft = DateTime.UtcNow - lastDisplayUTCDate;
                // Example: with IntervalDays 3 and a last display 2.5 days ago, 2.5 is less than
                // 3, so the log reports 0.5 days left and the object is destroyed.
                if (intervalLeft.TotalDays >= _remoteData.IntervalDays)
                {
                    StartCoroutine(DisplaySplashScreen());
                }
                else
                {
                    Debug.Log("[CrossPromo] Already displayed, still " + (_remoteData.IntervalDays - intervalLeft.TotalDays) + " days to wait");
                    CloseSplashScreen();
                }
            }
        }

        private IEnumerator DisplaySplashScreen()
        {
            // Retrieve the splash screen data
            string imagePath = _currentGameData.SplashScreenUrl;
            byte[] imageData;
            // Only https links are fetched; anything else throws and the splash is not shown.
            if (!String.IsNullOrEmpty(imagePath) && imagePath.StartsWith("https://"))
            {
                UnityWebRequest www = UnityWebRequest.Get(imagePath);
                yield return www.Send();
                imageData = www.downloadHandler.data;
                www.Dispose();
            }
            else
            {
                throw new Exception("[CrossPromo] Invalid URL " + imagePath + " for splash screen");
            }

            // Generate an sRGB texture (filling the image container)
            Texture2D texture = new Texture2D((int) SplashImage.rectTransform.sizeDelta.x,
                                              (int) SplashImage.rectTransform.sizeDelta.y,
                                              TextureFormat.RGB24, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            // LoadImage decodes PNG or JPG bytes and resizes the texture to the image's own size,
            // so the size passed above is only a starting value; it returns false when the bytes
            // can't be decoded.
            var imageIsLoaded = texture.LoadImage(imageData);
            if (!imageIsLoaded)
            {
                throw new Exception("[CrossPromo] Failed to load image into texture");
            }
            SplashImage.texture = texture;
            Debug.Log("[CrossPromo] image path :" + texture.width);

            // Display the whole splash screen
            var canvas = GetComponent<Canvas>();
            if (!canvas)
            {
                throw new Exception("[CrossPromo] Failed to display splash screen (no Canvas found)");
            }
            // The splash becomes visible by enabling the Canvas on this object, which happens only
            // after the texture is set.
            canvas.enabled = true;

            // Save last display date
            _localData.LastDisplayDate = DateTime.UtcNow.ToString(SplashScreenLocalData.DISPLAY_DATE_FORMAT);
            _localData.DisplayedGames.Add(_localData.CurrentGame);
            _localData.CurrentGame = PickNewRandomGame();
            _localData.RemoteDataHash = _remoteData.Hash;
            
            PlayerPrefs.SetString(CROSSPROMO_SPLASHSCREEN_LOCAL_DATA, JsonUtility.ToJson(_localData));
            PlayerPrefs.Save();

            // Handle pause
            if (PauseGameOnDisplay)
            {
                // The previous scale is kept before setting 0, so that CloseSplashScreen(true) can
                // restore it.
                _timeScaleBeforePause = Time.timeScale;
                Time.timeScale = 0;
            }
        }

        private string PickNewRandomGame()
        {
            // Once every app has been shown, the rotation starts over. Example: with 3 apps and 2
            // shown, only one candidate remains and Range(0, 1) always picks it.
            if (_localData.DisplayedGames.Count >= _remoteData.Apps.Count)
                _localData.DisplayedGames.Clear();

            var remoteDatas = _remoteData.Apps.FindAll(s => !_localData.DisplayedGames.Contains(s.AppName)).ToList();
            // Integer Range excludes its upper bound, so the index falls inside the candidate
            // list.
            var randomPick = UnityEngine.Random.Range(0, remoteDatas.Count);
            return remoteDatas[randomPick].AppName;
        }

        #endregion
    }

    /// <summary>
    /// One app entry from the remote JSON, filled by Newtonsoft.Json through its public fields;
    /// serializable, so that the config's Hash covers it.
    /// </summary>
    [Serializable]
    internal class SplashScreenGameRemoteData
    {
        public string AppName;

        public string SplashScreenUrlSquare;

        public string SplashScreenUrlWide;

        public string AndroidStoreUrl;

        public string IOSStoreUrl;
        
        /// <summary>
        /// Uses the same ratio test as UpdateRawImageSize: at least 1.77 gives the wide image,
        /// otherwise the square one.
        /// </summary>
        public string SplashScreenUrl
        {
            get
            {
                var screenAspectRatio = Screen.width >= Screen.height ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;
                return screenAspectRatio >= 1.77f ? SplashScreenUrlWide : SplashScreenUrlSquare;
            }
        }
    }

    internal class SplashScreenRemoteData
    {
        public List<SplashScreenGameRemoteData> Apps;

        private string _hash;

        /// <summary>
        /// Stays -1, which disables the display, when the JSON has no IntervalDays.
        /// </summary>
        public int IntervalDays = SplashScreen.DISPLAY_DISABLED;

        /// <summary>
        /// Built from Apps by ComputeGamesData rather than read from the JSON.
        /// </summary>
        public Dictionary<string, SplashScreenGameRemoteData> GameRemoteDatas = new Dictionary<string, SplashScreenGameRemoteData>();

        /// <summary>
        /// Uppercase hex MD5 of this object's JsonUtility JSON, where 16 bytes give 32 characters;
        /// it is computed on first read and cached in _hash, so later field changes don't alter it.
        /// </summary>
        public string Hash
        {
            get
            {
                if (String.IsNullOrEmpty(_hash))
                {
                    using (var md5 = System.Security.Cryptography.MD5.Create())
                    {
                        var inputBytes = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
                        var hashBytes = md5.ComputeHash(inputBytes);

                        var sb = new System.Text.StringBuilder();
                        for (int i = 0; i < hashBytes.Length; i++)
                        {
                            sb.Append(hashBytes[i].ToString("X2"));
                        }
                        _hash = sb.ToString();
                    }
                }
                return _hash;
            }
        }

        public void ComputeGamesData()
        {
            // Dictionary.Add throws on a repeated AppName, so names must be unique in the config.
            Apps.ForEach(s => GameRemoteDatas.Add(s.AppName, s));
        }
    }

    /// <summary>
    /// Local data tells which splash box should be pop first :
    ///    - if remote id changed since last time we got remote data
    ///    - display interval since last display is over
    /// </summary>
    internal class SplashScreenLocalData
    {
        /// <summary>
        /// Used both to write LastDisplayDate and, through DateTime.TryParse, to read it back.
        /// </summary>
        public const string DISPLAY_DATE_FORMAT = "yyyy.MM.dd HH:mm:ss";

        /// <summary>
        /// Hash of the config at the last display; a mismatch forces a display.
        /// </summary>
        public string RemoteDataHash;

        /// <summary>
        /// UTC last display
        /// </summary>
        public string LastDisplayDate;

        /// <summary>
        /// App to show next; it is picked at each display and kept across launches.
        /// </summary>
        public string CurrentGame;

        /// <summary>
        /// Apps already shown in the current rotation; the list is cleared once it covers all apps.
        /// </summary>
        public List<string> DisplayedGames = new List<string>();

    }
}
