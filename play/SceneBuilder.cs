using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Does the Unity player's part: there are no scene files, so each scene the game loads is built
    /// here, in code, from the game's own components, with only what a scene file would set.
    /// </summary>
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Starts the game as the player starts it on a phone whose data lives in dataPath.
        /// </summary>
        public static void Boot(string dataPath)
        {
            EngineLoop.Reset();
            // Each launch is a new process, so the game's one-time start-up guards begin unset.
            foreach (var type in new[] { typeof(Sandman), typeof(GooglePlay.Games) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(null, null);
            // Player keeps the balances in a static array, which a new process starts empty.
            foreach (var credit in (Currency[])typeof(Player).GetField("mCredits", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
                credit.Take(credit.Clone());
            Application.persistentDataPath = dataPath;
            // A new process also starts without the tournaments, messages and logs that these statics
            // keep, and reads the messages afresh from the phone's cache.
            var statics = BindingFlags.Static | BindingFlags.NonPublic;
            foreach (var field in typeof(Tournaments).GetFields(statics).Where(f => !f.IsLiteral))
                field.SetValue(null, null);
            ((List<Dictionary<string, object>>)typeof(LogListener).GetField("mLogs", statics).GetValue(null)).Clear();
            // Nor does it wait for the last launch's server answers.
            ((IDictionary)typeof(Net).GetField("mCallbacks", statics).GetValue(null)).Clear();
            typeof(Messages).GetField("mOnUpdate", statics).SetValue(null, null);
            var messages = Messages.All;
            messages.Clear();
            foreach (var message in PlayerPrefs.GetString("Messages.Cache", "[]").Parse<List<string>>().Select(Message.Unzip))
                messages[message.ID] = message;
            // The data folder stands for the phone, so it keeps the phone's own id.
            var idFile = Path.Combine(Application.persistentDataPath, "device-id");
            if (!File.Exists(idFile))
                File.WriteAllText(idFile, Guid.NewGuid().ToString("N"));
            SystemInfo.deviceUniqueIdentifier = File.ReadAllText(idFile);
            Application.version = "1.4";
            EngineLoop.SceneBuilder = Build;
            // The first scene of the build settings.
            SceneManager.LoadScene(global::Scenes.MotionComic.ToString());
            EngineLoop.Frame();
        }

        /// <summary>
        /// True once MainGame is built and GameManager has loaded the player's data. Ask it rather
        /// than the game's singletons, which would make themselves in another scene.
        /// </summary>
        public static bool InGame
        {
            get
            {
                return SceneManager.GetActiveScene().name == "MainGame" && UnityEngine.Object.FindObjectOfType<GameManager>() != null
                    && GameManager.CurrentWave != null;
            }
        }

        public static void Build(string scene)
        {
            switch (scene)
            {
                case "MotionComic": MotionComic(); break;
                case "Intro": Intro(); break;
                case "Loading": Loading(); break;
                case "MainGame": MainGame(); break;
                default: throw new ArgumentException("[SceneBuilder] No such scene: " + scene);
            }
        }

        static void MotionComic()
        {
            New<MotionComicManager>("MotionComicManager");
        }

        static void Intro()
        {
            var arash = New<ArashCutScene>("Arash", null, a =>
            {
                a.ArashAnimator = Add<Animator>(a.gameObject);
                a.Bullets = Many(5, i => Obj("Arrow" + i, a.gameObject, false));
            });
            New<IntroSceneManager>("IntroSceneManager", null, m =>
            {
                m.Director = New<CinemaDirector.Cutscene>("Director", null, c => c.Duration = 16f);
                m.Arash = arash;
                m.SkipObject = Label("Skip", m.gameObject, "رد کردن");
                Wire(Add<Button>(m.SkipObject), "IntroSceneManager.LoadNextScene", m.LoadNextScene);
                m.Tutorial = Label("Tutorial", m.gameObject, "برای حمله روی صفحه بزنید", false);
                m.loading = Label("Loading", m.gameObject, "در حال بارگذاری", false);
            });
        }

        static void Loading()
        {
            // Sandman sits on the object SharedData keeps across scene loads, so the network
            // callback pump it adds lives on in MainGame.
            var services = Obj("Services");
            Add<SharedData>(services, s => s.Server = ServerChoice.Local);
            Add<Sandman>(services);
            New<GhostMode>("GhostMode");
            var login = Obj("Login");
            var loading = Add<LoadingManager>(login, m => m.MinimumLoadTime = 1f);
            Add<DataStore>(login);
            Add<Login>(login, l => l.LoadingManager = loading);
        }

        #region Helpers

        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0f)
        {
            var go = Obj(name, parent);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// An object that shows a fixed text, as a label or a button does.
        /// </summary>
        static GameObject Label(string name, GameObject parent, string text, bool active = true)
        {
            var go = Obj(name, parent, active);
            New<Text>("Text", go).text = text;
            return go;
        }

        static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            return EngineLoop.Add(go, setup);
        }

        static T New<T>(string name, GameObject parent = null, Action<T> setup = null, bool active = true) where T : Component
        {
            return Add(Obj(name, parent, active), setup);
        }

        /// <summary>
        /// A prefab: an object tree outside the scene, which the game clones.
        /// </summary>
        static T Prefab<T>(string name, Action<T> setup = null) where T : Component
        {
            return Add(EngineLoop.NewPrefab(name), setup);
        }

        static T[] Many<T>(int count, Func<int, T> make)
        {
            return Enumerable.Range(0, count).Select(make).ToArray();
        }

        static Sprite Art(string name)
        {
            return new Sprite { name = name };
        }

        static AudioClip[] Clips(string name, int count)
        {
            return Many(count, i => new AudioClip { name = name + i });
        }

        #endregion
    }
}
