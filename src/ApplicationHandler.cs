/*
 * Keeps one persistent handler that starts the Facebook SDK and ties local notifications to the
 * app's focus. Pausing or quitting has NotificationManager calculate and push notifications, and
 * resuming cancels them.
 */
using Facebook.Unity;
using UnityEngine;

public class ApplicationHandler : MonoBehaviour {
    
    public static ApplicationHandler Instance;

    void Awake()
    {
        // Avoid double instance
        if (Instance != null)
        {
            // Later copies are removed at once, so only the first one initialises Facebook.
            DestroyImmediate(gameObject, true);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            
            InitFacebook();
        }
    }

    private void InitFacebook()
    {
        if (!FB.IsInitialized)
        {
            // InitCallback runs when initialisation ends and signals app activation only if it
            // succeeded.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    void OnHideUnity(bool isunityshown)
    {
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            UnityEngine.Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnPause();
        }
        else
        {
            OnUnPause();
        }
    }

    private static void OnPause()
    {
        NotificationManager.CalculateAndPushNotifications();
    }

    private void OnUnPause()
    {
        NotificationManager.CancelNotifications();
    }
    
    void OnApplicationQuit()
    {
        NotificationManager.CalculateAndPushNotifications();
    }
}
