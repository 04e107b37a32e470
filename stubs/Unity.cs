// Заглушка движка Unity: сцена, компоненты, кадры и корутины, звук, настройки, Social
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            return (object)a == b || Dead(a) && Dead(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        static bool Dead(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component c in original.components)
            {
                copy.Attach(c.Copy());
            }
            foreach (Transform child in original.transform.children.ToList())
            {
                Instantiate(child.gameObject, copy.transform);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Player.destroys.Add(obj);
        }

        /// <summary>
        /// Works only on a GameObject here, since it casts the argument; Unity also accepts a
        /// component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Activating an object does not run Awake or Start of components added while it was
            // inactive, unlike Unity, which calls Awake when the object first becomes active.
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = activeInHierarchy ? GetComponent<T>() : null;
            foreach (Transform child in transform.children)
            {
                found ??= child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Call("Awake");
                Player.starts.Add(behaviour);
            }
        }

        public void SendMessage(string methodName, params object[] args)
        {
            // A method missing on every behaviour is skipped here, unlike Unity, whose default
            // SendMessage logs an error when no receiver is found.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, args);
            }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws.
            return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        //Мировая позиция сохраняется
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            localPosition = newParent == null ? world : world - newParent.position;
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Player.Resume(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Call(methodName));
        }

        internal object Call(string method, params object[] args)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class WaitForSeconds
    {
        internal int frames;

        public WaitForSeconds(float seconds)
        {
            // Converted to a whole number of fixed 0.02 s frames, e.g. 0.5 s is 25 frames; Unity
            // waits on scaled game time instead.
            frames = (int)Math.Round(seconds / Time.deltaTime);
        }
    }

    //Кадры: их крутят хост и тесты
    public static class Player
    {
        internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static List<Object> destroys = new List<Object>();
        internal static List<Action> later = new List<Action>();
        static List<(MonoBehaviour owner, IEnumerator routine, int wake)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static int frame;

        static bool idle => starts.Count + later.Count + routines.Count + destroys.Count == 0 && SceneManagement.SceneManager.pending < 0;

        //Новый запуск: прежних объектов нет
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToList())
            {
                Remove(g);
            }
            starts.Clear();
            destroys.Clear();
            later.Clear();
            routines.Clear();
        }

        //Кадры, пока есть чем заняться, но не дольше 10 с
        public static void Run()
        {
            // Frames advance only while Run is called, stopping once nothing is queued or after 10
            // / 0.02 = 500 frames, whereas Unity runs frames continuously.
            int end = frame + (int)(10 / Time.deltaTime);
            do
            {
                Frame();
            }
            while (!idle && frame < end);
        }

        /// <summary>
        /// A frame here runs only Start calls, queued actions, due coroutines, destroys and a
        /// pending scene load; Update, OnEnable and the other per-frame messages Unity sends are
        /// never called.
        /// </summary>
        static void Frame()
        {
            foreach (MonoBehaviour behaviour in Take(starts))
            {
                if (!behaviour.destroyed && !destroys.Contains(behaviour))
                {
                    behaviour.Call("Start");
                }
            }
            foreach (Action action in Take(later))
            {
                action();
            }
            foreach (var r in routines.Where(r => r.wake <= frame).ToList())
            {
                routines.Remove(r);
                // A coroutine stops only when its owner or its object is destroyed; Unity also
                // stops it when the object is deactivated.
                if (!r.owner.destroyed && !r.owner.gameObject.destroyed)
                {
                    Resume(r.owner, r.routine);
                }
            }
            frame++;
            foreach (Object obj in Take(destroys))
            {
                Remove(obj);
            }
            if (SceneManagement.SceneManager.pending >= 0)
            {
                SceneManagement.SceneManager.Load();
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((owner, routine, frame + (routine.Current is WaitForSeconds wait ? wait.frames : 1)));
            }
        }

        internal static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                GameObject.all.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
                g.components.ForEach(c => c.destroyed = true);
                g.transform.children.ToList().ForEach(t => Remove(t.gameObject));
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        static List<T> Take<T>(List<T> list)
        {
            List<T> taken = list.ToList();
            list.Clear();
            return taken;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float distance = delta.magnitude;
            return distance <= maxDistanceDelta ? target : current + delta * (maxDistanceDelta / distance);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here; Unity measures the real time of each frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Input
    {
        public static int touchCount;
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lines");

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(path).FullName;
            set => path = value;
        }

        public static event Action quitting;

        public static void Quit()
        {
            // Only raises quitting and stops nothing, while Unity ends the player.
            quitting?.Invoke();
        }

        //Вместо браузера телефона
        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    //Хранятся в файле рядом с сохранением
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, int> Load()
        {
            // Prefs are read from the file on every call, and SetInt writes them at once, one
            // key=value line each; Unity keeps them in memory until saved.
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip : Object
    {
    }

    //Вместо динамика
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (AudioListener.volume * volumeScale > 0)
            {
                Console.WriteLine("sound " + clip.name);
            }
        }
    }

    public class Animator : Component
    {
        public bool applyRootMotion;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.GetValueOrDefault(name);
        }

        internal override Component Copy()
        {
            Animator copy = (Animator)base.Copy();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        Color color;
        public bool isPlaying;

        public MainModule main => new MainModule { system = this };

        public void Play()
        {
            isPlaying = true;
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get => system.color;
                set => system.color = value;
            }
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active;

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action[] scenes = new Action[0]; //сборка сцен, её задаёт хост
        internal static int pending = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        internal static void Load()
        {
            foreach (GameObject g in GameObject.all.Where(g => !g.kept && g.transform.parent == null).ToList())
            {
                Player.Remove(g);
            }
            int index = pending;
            pending = -1;
            scenes[index]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
        /// <summary>
        /// A plain Action assigned directly, where Unity's Button holds a UnityEvent filled with
        /// AddListener.
        /// </summary>
        public Action onClick;
    }

    public class Text : Component
    {
        public string text;
    }
}
