// Stand-in for the Unity engine's AndroidJavaClass: a device stand-in that logs each call through the engine's log
// and accepts a permission request, as a user who says yes would.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string m_className;

        public AndroidJavaClass(string className) { m_className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Engine.Write($"[Android] {m_className}.{methodName}({string.Join(", ", Array.ConvertAll(args, a => a is string s ? "\"" + s + "\"" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)))})");
            // The permission dialog, accepted: the plugin sends the callback method (args 3) to the named object (args 2)
            // with the permission (args 4).
            if (methodName == "grantPermission")
            {
                GameObject.Find((string)args[2]).SendMessage((string)args[3], args[4]);
            }
        }
    }
}
