using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace PhonePlayer
{
    /// <summary>
    /// Does what the engine's player does on a phone: builds the first scene from the scene
    /// table, runs the frames, and turns typed commands into the player's touches, clicks and
    /// application events. Used by Program and, in-process, by the tests.
    /// </summary>
    public class GamePlayer
    {
        public const string FirstScene = "Splash";

        private readonly PlayerSettings m_settings;
        private Vector3 m_pointer;

        public GamePlayer(PlayerSettings settings)
        {
            m_settings = settings;
        }

        public PlayerSettings Settings
        {
            get { return m_settings; }
        }

        /// <summary>
        /// Builds the first scene and runs the frames of its load.
        /// </summary>
        public void Start()
        {
            Engine.Reset();
            ResetStatics();
            Directory.CreateDirectory(m_settings.DataFolder);
            Engine.DataPath = Path.GetFullPath(m_settings.DataFolder);
            Engine.Language = m_settings.Language;
            Engine.SceneBuilder = name => SceneTable.Build(name, this);
            Engine.PrefabProvider = PrefabTable.Load;
            UnityEngine.Random.InitState(m_settings.Seed);
            Web.Redirect = Redirect;
            SceneManager.LoadScene(m_settings.FirstScene);
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Where a request of the code goes: an address on this machine as it is; any other, the
        /// cross-promotion data (a .json) to its setting and other files (its images) beside it.
        /// </summary>
        private string Redirect(string url)
        {
            Uri uri = new Uri(url);
            if (uri.IsLoopback)
            {
                return url;
            }
            Uri data = new Uri(m_settings.CrossPromoUrl);
            return uri.AbsolutePath.EndsWith(".json") ? data.AbsoluteUri : new Uri(data, uri.Segments[uri.Segments.Length - 1]).AbsoluteUri;
        }

        /// <summary>
        /// Runs one typed command; returns false once the player has quit.
        /// </summary>
        public bool Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words, 1));
                    break;
                case "click":
                    Click(string.Join(" ", words, 1, words.Length - 1));
                    break;
                case "tap":
                    Pointer(words, true);
                    Pointer(words, false);
                    break;
                case "press":
                case "move":
                    Pointer(words, true);
                    break;
                case "release":
                    Pointer(null, false);
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(words[1], true, out key))
                    {
                        Console.WriteLine("no key named " + words[1]);
                        break;
                    }
                    Engine.SetKey(key, words[2] == "down");
                    Engine.Frame();
                    break;
                case "dump":
                    Console.Write(Dump());
                    break;
                case "pause":
                    Engine.ApplicationPause(true);
                    Engine.Frame();
                    break;
                case "resume":
                    Engine.ApplicationPause(false);
                    Engine.Frame();
                    break;
                case "quit":
                    Engine.ApplicationQuit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Presses the active Button or Toggle named NAME (or whose path ends with NAME), unless a
        /// Canvas above it is switched off, then runs a frame.
        /// </summary>
        public void Click(string name)
        {
            Selectable target = null;
            foreach (Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>())
            {
                if ((selectable is Button || selectable is Toggle) && Matches(selectable.transform, name) && !Hidden(selectable.transform))
                {
                    target = selectable;
                }
            }
            if (target == null)
            {
                Console.WriteLine("no active button named " + name);
            }
            else if (!target.IsInteractable())
            {
                Console.WriteLine(name + " is not interactable");
            }
            else
            {
                try
                {
                    if (target is Button)
                    {
                        ((Button)target).onClick.Invoke();
                    }
                    else
                    {
                        ((Toggle)target).isOn = !((Toggle)target).isOn;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Engine.Frame();
        }

        /// <summary>
        /// True when the object's own Canvas or one above it is switched off: none of it is on the screen.
        /// </summary>
        private static bool Hidden(Transform transform)
        {
            for (; transform != null; transform = transform.parent)
            {
                Canvas canvas = transform.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return true;
                }
            }
            return false;
        }

        private void Pointer(string[] words, bool down)
        {
            if (words != null)
            {
                m_pointer = new Vector3(Number(words, 1), Number(words, 2), 0f);
            }
            Engine.SetPointer(m_pointer, down);
            Engine.Frame();
        }

        /// <summary>
        /// The loaded scenes and their active objects, one a line, with each Text's text, each
        /// Toggle's state and the Buttons that can't be pressed.
        /// </summary>
        public string Dump()
        {
            StringBuilder text = new StringBuilder();
            List<string> scenes = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                scenes.Add(SceneManager.GetSceneAt(i).name);
            }
            text.AppendLine("scenes: " + string.Join(", ", scenes) + " (active: " + SceneManager.GetActiveScene().name + ")");
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (root.parent == null)
                {
                    DumpObject(root, 0, text);
                }
            }
            return text.ToString();
        }

        private static void DumpObject(Transform transform, int depth, StringBuilder text)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).Append(transform.name);
            if (depth == 0)
            {
                text.Append(" (" + transform.gameObject.scene.name + ")");
            }
            Text label = transform.GetComponent<Text>();
            if (label != null && label.enabled)
            {
                text.Append(" \"" + label.text + "\"");
            }
            Canvas canvas = transform.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                text.Append(" [hidden]");
            }
            Toggle toggle = transform.GetComponent<Toggle>();
            if (toggle != null)
            {
                text.Append(toggle.isOn ? " [on]" : " [off]");
            }
            Selectable selectable = transform.GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                text.Append(" [disabled]");
            }
            text.AppendLine();
            for (int i = 0; i < transform.childCount; i++)
            {
                DumpObject(transform.GetChild(i), depth + 1, text);
            }
        }

        /// <summary>
        /// A start is a new process on the phone: the game's static fields go back to their
        /// initial values.
        /// </summary>
        private static unsafe void ResetStatics()
        {
            foreach (Type type in typeof(SaveManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                if (type.TypeInitializer != null)
                {
                    ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
                }
            }
        }

        private static bool Matches(Transform transform, string path)
        {
            string[] parts = path.Split('/');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (transform == null || transform.name != parts[i])
                {
                    return false;
                }
                transform = transform.parent;
            }
            return true;
        }

        private static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }
    }
}
