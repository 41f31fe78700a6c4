using UnityEngine;

namespace PhonePlayer
{
    /// <summary>
    /// The prefabs that Resources.Load names, built once each as assets of the stand-in engine.
    /// </summary>
    public static class PrefabTable
    {
        public static Object Load(string path)
        {
            return null;
        }
    }
}
