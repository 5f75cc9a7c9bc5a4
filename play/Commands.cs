using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Runs the typed commands a player's actions stand for, and prints what they change.
    /// </summary>
    public static class Commands
    {
        static Dictionary<string, string> mTexts = new Dictionary<string, string>();
        static string mScene = "";

        /// <summary>
        /// Runs one command line; false once the game quits.
        /// </summary>
        public static bool Run(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return true;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "tap":
                    Tap(words.Skip(1).ToArray());
                    break;
                case "hold":
                    EngineInput.Hold(ScreenCenter, true);
                    Wait(Number(words[1]));
                    EngineInput.Hold(ScreenCenter, false);
                    EngineLoop.Frame();
                    break;
                case "click":
                    Click(words[1], words.Skip(2).ToArray());
                    EngineLoop.Frame();
                    break;
                case "back":
                    EngineInput.Key(KeyCode.Escape);
                    EngineLoop.Frame();
                    break;
                case "focus":
                    bool on = words.Length > 1 && words[1] == "on";
                    // Android: focus goes before pause on leaving, and after it on return.
                    if (on)
                    {
                        EngineLoop.Pause(false);
                        EngineLoop.Focus(true);
                    }
                    else
                    {
                        EngineLoop.Focus(false);
                        EngineLoop.Pause(true);
                    }
                    EngineLoop.Frame();
                    break;
                case "show":
                    Show();
                    return true;
                case "quit":
                    // The player closes the app: it leaves the screen, then the system ends it.
                    if (!EngineLoop.QuitRequested)
                    {
                        EngineLoop.Focus(false);
                        EngineLoop.Pause(true);
                    }
                    EngineLoop.Quit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return true;
            }
            if (EngineLoop.QuitRequested)
            {
                Console.WriteLine("the game quit");
                return false;
            }
            PrintChanges();
            return true;
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Plays that much game time. Answers from the server come in real time, so the frames are
        /// spread over up to two real seconds.
        /// </summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / EngineLoop.Step - 1e-4);
            double budget = Math.Min(seconds, 2f) * 1000;
            var watch = Stopwatch.StartNew();
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame();
                double ahead = budget * (i + 1) / frames - watch.Elapsed.TotalMilliseconds;
                if (ahead >= 1)
                    Thread.Sleep((int)ahead);
            }
        }

        static Vector2 ScreenCenter
        {
            get { return new Vector2(Screen.width / 2f, Screen.height / 2f); }
        }

        /// <summary>
        /// tap [N] [Object]: N taps on the field, or on the object's place on the screen.
        /// </summary>
        static void Tap(string[] words)
        {
            int count = 1;
            string target = null;
            foreach (var word in words)
            {
                int n;
                if (int.TryParse(word, out n))
                    count = n;
                else
                    target = word;
            }
            for (int i = 0; i < count; i++)
            {
                Vector2 position = ScreenCenter;
                if (target != null)
                {
                    var go = FindObject(target);
                    if (go == null || Camera.main == null)
                    {
                        Console.WriteLine("no " + target + " on the screen");
                        return;
                    }
                    var collider = go.GetComponentInChildren<Collider>();
                    var place = collider != null ? collider.transform.position : go.transform.position;
                    position = Camera.main.WorldToScreenPoint(place);
                }
                EngineInput.Tap(position);
                // A tap begins in one frame and ends in the next.
                EngineLoop.Frame();
                EngineLoop.Frame();
            }
        }

        /// <summary>
        /// An active object of that name, or the object of an active component of that type.
        /// </summary>
        static GameObject FindObject(string name)
        {
            return EngineLoop.AllObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name)
                ?? Components(name).Select(c => c.gameObject).FirstOrDefault(go => go.activeInHierarchy);
        }

        /// <summary>
        /// The live components of the type named, those the game can find first.
        /// </summary>
        static List<Component> Components(string typeName)
        {
            var all = EngineLoop.AllObjects.Where(go => go.transform.parent == null).SelectMany(go => go.GetComponentsInChildren<Component>(true))
                .Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName).ToList();
            var found = new HashSet<UnityEngine.Object>(UnityEngine.Object.FindObjectsOfType(typeof(Component)));
            return all.Where(found.Contains).Concat(all.Where(c => !found.Contains(c))).ToList();
        }

        /// <summary>
        /// click Type[#i].Method [args]: what a button's onClick does.
        /// </summary>
        static void Click(string target, string[] args)
        {
            // A scene button that does this is pressed, so its other listeners (the tutorial's) hear it.
            Button button;
            if (SceneBuilder.Buttons.TryGetValue(string.Join(" ", new[] { target }.Concat(args)), out button) && button != null)
            {
                button.onClick.Invoke();
                return;
            }
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1));
                typeName = typeName.Substring(0, hash);
            }
            var components = Components(typeName);
            if (index >= components.Count)
            {
                Console.WriteLine("no " + typeName + (hash >= 0 ? " #" + index : ""));
                return;
            }
            var component = components[index];
            // click Type.onClick presses the button on that object, whose listener the code added.
            if (methodName == "onClick" && component.GetComponent<Button>() != null)
            {
                component.GetComponent<Button>().onClick.Invoke();
                return;
            }
            var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length >= args.Length
                    && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (method == null)
            {
                Console.WriteLine("no " + typeName + "." + methodName + " taking " + args.Length + " arguments");
                return;
            }
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length ? Argument(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                var result = method.Invoke(method.IsStatic ? null : component, values);
                if (method.ReturnType != typeof(void))
                    Console.WriteLine("= " + result);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// An argument that names a component type passes that component; others are parsed.
        /// </summary>
        static object Argument(string word, Type type)
        {
            var component = Components(word).FirstOrDefault(c => type.IsInstanceOfType(c));
            if (component != null)
                return component;
            if (type.IsEnum)
                return Enum.Parse(type, word);
            return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The object's path; among siblings of one name (clones of a prefab) #i tells them apart.
        /// </summary>
        static string PathOf(Transform t)
        {
            if (t.parent == null)
                return t.name;
            var twins = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).Where(c => c.name == t.name).ToList();
            return PathOf(t.parent) + "/" + t.name + (twins.Count > 1 ? "#" + twins.IndexOf(t) : "");
        }

        public static Dictionary<string, string> ActiveTexts()
        {
            var texts = new Dictionary<string, string>();
            foreach (var go in EngineLoop.AllObjects.Where(go => go.activeInHierarchy && go.transform.parent == null))
                foreach (var text in go.GetComponentsInChildren<Text>(false))
                    if (!string.IsNullOrEmpty(text.text))
                        texts[PathOf(text.transform)] = text.text;
            return texts;
        }

        static IEnumerable<string> OpenWindows()
        {
            var windows = UnityEngine.Object.FindObjectsOfType<UIWindow>().Select(w => w.name);
            var ui = UnityEngine.Object.FindObjectOfType<UIManager>();
            if (ui == null)
                return windows;
            return ui.Windows.Where(w => w.activeSelf).Select(w => w.name).Concat(windows);
        }

        /// <summary>
        /// The text of every active Text, by object path, and the open windows.
        /// </summary>
        public static void Show()
        {
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var text in ActiveTexts().OrderBy(t => t.Key, StringComparer.Ordinal))
                Console.WriteLine("  " + text.Key + ": " + text.Value);
            Console.WriteLine("windows: " + string.Join(", ", OpenWindows()));
        }

        /// <summary>
        /// The scene, and the texts that are new, changed or gone (-) since the last command.
        /// </summary>
        static void PrintChanges()
        {
            var scene = SceneManager.GetActiveScene().name;
            if (scene != mScene)
            {
                Console.WriteLine("scene " + scene);
                mScene = scene;
                mTexts.Clear();
            }
            var texts = ActiveTexts();
            foreach (var text in texts.OrderBy(t => t.Key, StringComparer.Ordinal))
            {
                string old;
                if (!mTexts.TryGetValue(text.Key, out old) || old != text.Value)
                    Console.WriteLine("  " + text.Key + ": " + text.Value);
            }
            foreach (var gone in mTexts.Keys.Where(k => !texts.ContainsKey(k)).OrderBy(k => k, StringComparer.Ordinal))
                Console.WriteLine("  " + gone + ": -");
            mTexts = texts;
        }
    }
}
