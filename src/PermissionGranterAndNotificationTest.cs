/*
 * Test screen that turns every notification setting on at start and wires buttons to request the
 * microphone permission, push reminders and cancel them. Each step is reported in StatusText.
 */
using UnityEngine;
using UnityEngine.UI;

public class PermissionGranterAndNotificationTest : MonoBehaviour
{

    public Text StatusText;

	// Use this for initialization
	void Start () {

	    NotificationManager.PushAllowed = true;
	    NotificationManager.NotificationEnabled = true;
	    NotificationManager.SoundEnabled = true;
	    NotificationManager.VibrationEnabled = true;
	}

    public void GrantAudioPermission()
    {
        // OnYes is passed by its method name, together with this GameObject's name.
        PermissionGranter.GrantPermission(gameObject, OnYes, PermissionGranter.RecordAudio, "We need Audio", " Please accept, we don't want to spy your conversations or ... other things !");
    }

    public void PushNotif()
    {
        NotificationManager.CalculateAndPushNotifications();
        StatusText.text = "Notif Pushed";
    }

    public void CancelNotif()
    {
        StatusText.text = "Cancel notif ";
        NotificationManager.CancelNotifications();
    }

    void OnYes(string permission)
    {
        StatusText.text = "Permission granted !\n" + permission;
    }
}
