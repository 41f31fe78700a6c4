/*
 * Builds a bare test screen: a main camera, a TranslationBase tagged LocalisationPrefab, and a
 * canvas holding a status label and three buttons.
 */
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The developers' test screen for the microphone permission and the notifications.
        /// </summary>
        private static void BuildNotificationTest(GamePlayer player)
        {
            MainCamera();
            Add<TranslationBase>(Obj("TranslationBase", null, "LocalisationPrefab")).Encyclopedias = Translations();
            Transform canvas = Add<Canvas>(Ui("Canvas", null)).transform;
            PermissionGranterAndNotificationTest test = Add<PermissionGranterAndNotificationTest>(Ui("NotificationTest", canvas));
            test.StatusText = Label("StatusText", test.transform);
            // Each button calls a method of the same test component, so StatusText is the only
            // other field set here.
            Press("GrantAudioButton", test.transform, test.GrantAudioPermission);
            Press("PushNotifButton", test.transform, test.PushNotif);
            Press("CancelNotifButton", test.transform, test.CancelNotif);
        }
    }
}
