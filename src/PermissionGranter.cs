/*
 * Asks the Android plugin to request a permission, allowing only those in PermissionSet. The
 * callback is passed as the GameObject's name and the delegate's method name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PermissionGranter
{
    public const  string RecordAudio = "android.permission.RECORD_AUDIO";

    private static readonly HashSet<string> PermissionSet = new HashSet<string>
    {
        RecordAudio
    };

    public static void GrantPermission(GameObject callbackGameObject, Action<string> callbackMethod, string permission, string title, string message)
    {
        // Any other permission string throws NotSupportedException before the plugin is reached.
        if (!PermissionSet.Contains(permission))
            throw new NotSupportedException(permission);

        var jc = new AndroidJavaClass("com.pelnerix.android.plugin.PermissionGranter");
        jc.CallStatic("grantPermission", title, message, callbackGameObject.name, callbackMethod.Method.Name, permission);
    }
}
