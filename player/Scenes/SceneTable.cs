using System;
using System.Collections.Generic;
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
        private static readonly Dictionary<string, Action<GamePlayer>> s_scenes = new Dictionary<string, Action<GamePlayer>>
        {
            { "Splash", BuildSplash },
            { "SelectMode", BuildSelectMode },
        };

        public static bool Build(string name, GamePlayer player)
        {
            Action<GamePlayer> build;
            if (!s_scenes.TryGetValue(name, out build))
            {
                return false;
            }
            build(player);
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

        private static Toggle Switch(string name, Transform parent, UnityAction<bool> onChange)
        {
            Toggle toggle = Add<Toggle>(Picture(name, parent).gameObject);
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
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
