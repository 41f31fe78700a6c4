using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PhonePlayer
{
    /// <summary>
    /// Builds each scene that the code loads, by name, with the objects, tags, names and
    /// inspector fields that the code looks up and blank placeholder art; one file a scene.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// Builds scene NAME with the method BuildNAME of this class; every "NiveauNNNN" level,
        /// "_boss" ones too, with BuildLevel. False for a name the table doesn't hold.
        /// </summary>
        public static bool Build(string name, GamePlayer player)
        {
            string method = Regex.IsMatch(name, "^Niveau[0-9]{4}") ? "BuildLevel" : "Build" + name;
            MethodInfo build = typeof(SceneTable).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            if (build == null)
            {
                return false;
            }
            build.Invoke(null, new object[] { player });
            return true;
        }

        private static GameObject Obj(string name, Transform parent = null, string tag = null)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        private static GameObject Ui(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        private static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        private static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(Ui(name, parent));
            label.text = text;
            return label;
        }

        /// <summary>
        /// A TranslatedText whose text, as set in the editor, is the key it translates at Start.
        /// </summary>
        private static TranslatedText Translated(string name, Transform parent, string key)
        {
            TranslatedText label = Add<TranslatedText>(Ui(name, parent));
            typeof(Text).GetField("m_Text", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(label, key);
            return label;
        }

        private static Image Picture(string name, Transform parent)
        {
            Image image = Add<Image>(Ui(name, parent));
            image.sprite = Sprite(name);
            return image;
        }

        private static Button Press(string name, Transform parent, UnityAction onClick)
        {
            Image image = Picture(name, parent);
            Button button = Add<Button>(image.gameObject);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>
        /// A button that loads a scene through LoadSceneAds, fading FADER in first.
        /// </summary>
        private static LoadSceneAds LoadButton(string name, Transform parent, GameObject fader)
        {
            Button button = Press(name, parent, null);
            LoadSceneAds load = Add<LoadSceneAds>(button.gameObject);
            load.Fader = fader;
            button.onClick.AddListener(load.OnClic);
            return load;
        }

        private static Sprite Sprite(string name)
        {
            return Resources.Load<Sprite>("Sprites/" + name);
        }

        private static Camera MainCamera(Transform parent = null)
        {
            Camera camera = Add<Camera>(Obj("Main Camera", parent, "MainCamera"));
            camera.transform.position = new Vector3(0f, 0f, -10f);
            return camera;
        }
    }
}
