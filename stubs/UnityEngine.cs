// Stand-in for the Unity engine (with its UI, EventSystems, SceneManagement and iOS parts): only the
// members that the game's scripts and the console host call. FrameLoop plays the engine's part of
// running the scripts: scenes, Start and Update, coroutines and simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The first component of T on a live object, searched in the open scene and in the kept
        /// objects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            // Unlike Unity, which skips inactive objects, this also returns components of hidden
            // objects.
            return FrameLoop.AllObjects().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here, unlike Unity, which clones any Object, and the
            // rotation argument is ignored.
            GameObject copy = ((GameObject)(Object)original).Copy(null);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys at the end of the frame and also accepts components,
            // this detaches a GameObject at once; a component makes the cast throw.
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.Detach();
            FrameLoop.kept.Remove(gameObject);
        }

        /// <summary>
        /// The object is kept when a scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // As in Unity, only root objects are kept, but here a non-root object is skipped
            // silently, and a component makes the cast throw where Unity would keep its root
            // object.
            GameObject gameObject = (GameObject)target;
            if (FrameLoop.roots.Remove(gameObject))
            {
                FrameLoop.kept.Add(gameObject);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the first step at once; the rest is resumed by the frame loop.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            FrameLoop.Resume(new FrameLoop.Coroutine { owner = this, routine = routine });
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            transform = new Transform();
            transform.gameObject = this;
            FrameLoop.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes; Unity would also call OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // The engine requires a renderer beside a TextMesh.
            if (component is TextMesh)
            {
                AddComponent<MeshRenderer>();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The object and all its descendants, hidden ones too.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Unity's overload without includeInactive would leave out the hidden objects that
            // this includes.
            return Tree().SelectMany(o => o.components).OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            // Matches the name only, unlike Unity, which also accepts a path with slashes.
            return FrameLoop.AllObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.position = transform.position;
            copy.transform.SetParent(parent, false);
            foreach (Component component in components)
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Adds to the euler angles.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored, and position keeps its value either way.
            Detach();
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                FrameLoop.roots.Add(gameObject);
            }
        }

        internal void Detach()
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                FrameLoop.roots.Remove(gameObject);
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by PERSISTENT_DATA_PATH, else a default folder; made if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Kept in prefs.json in persistentDataPath, so the values last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            // The file is rewritten on every set, whereas Unity writes prefs to disk on
            // PlayerPrefs.Save or at quit.
            File.WriteAllText(FilePath(), JsonSerializer.Serialize(prefs));
        }

        private static Dictionary<string, string> Read()
        {
            string filePath = FilePath();
            if (!File.Exists(filePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath));
        }

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "prefs.json");
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json here also writes public properties and skips private [SerializeField]
        /// fields, unlike JsonUtility, which writes serializable fields only.
        /// </summary>
        private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// The game's sounds are not shipped: an AudioClip named by the path.
        /// </summary>
        public static Object Load(string path)
        {
            // Unity returns null when nothing is at the path; here every path gives a clip.
            return new AudioClip { name = path };
        }
    }

    public class AudioSource : Component
    {
        public bool playOnAwake = true;

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("plays " + clip.name);
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// The state last crossfaded to, which the screen shows.
        /// </summary>
        public string state;

        /// <summary>
        /// The three timing arguments are ignored and the state changes at once, where Unity blends
        /// over the transition.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            state = stateName;
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color32 color;
        public string text;
    }

    /// <summary>
    /// The engine's part of running the scripts, for the host and the tests: scenes in build order,
    /// and one frame at a time, 1/30 s of simulated time each.
    /// </summary>
    public static class FrameLoop
    {
        public const float FrameTime = 1f / 30f;

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public double wakeTime;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> kept = new List<GameObject>();
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static string activeScene = string.Empty;
        internal static string pendingScene;
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static int frameCount;
        private static double time;

        /// <summary>
        /// A fresh start, as a new launch of the program: no objects, scenes or coroutines.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            kept.Clear();
            scenes.Clear();
            coroutines.Clear();
            activeScene = string.Empty;
            pendingScene = null;
        }

        public static void Register(string sceneName, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        /// <summary>
        /// The active objects and behaviours of the open scene and of the kept objects.
        /// </summary>
        public static List<MonoBehaviour> Behaviours()
        {
            return AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>
        /// A pending scene load: the objects not kept are destroyed with their coroutines, then the
        /// scene's builder makes its objects.
        /// </summary>
        public static void LoadPending()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            roots.Clear();
            coroutines.RemoveAll(c => !IsLive(c.owner.gameObject));
            activeScene = sceneName;
            scenes.First(s => s.Key == sceneName).Value();
        }

        public static void Step()
        {
            frameCount++;
            time += FrameTime;
            LoadPending();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.frame < frameCount && time >= c.wakeTime).ToList())
            {
                coroutines.Remove(coroutine);
                if (IsLive(coroutine.owner.gameObject))
                {
                    Resume(coroutine);
                }
            }
        }

        public static void Play(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Step();
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return roots.Concat(kept).SelectMany(o => o.Tree()).ToList();
        }

        internal static void Resume(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.frame = frameCount;
            coroutine.wakeTime = time + (wait == null ? 0 : wait.seconds - FrameTime / 2);
            coroutines.Add(coroutine);
        }

        private static bool IsLive(GameObject gameObject)
        {
            return gameObject != null && AllObjects().Contains(gameObject);
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }
    }
}

namespace UnityEngine.iOS
{
    public static class Device
    {
        /// <summary>
        /// How many times the review dialog was asked for.
        /// </summary>
        public static int storeReviewRequests;

        /// <summary>
        /// The platform's review dialog.
        /// </summary>
        public static bool RequestStoreReview()
        {
            storeReviewRequests++;
            Console.WriteLine("store review requested");
            // Always reports true and shows nothing, while Unity's answer depends on the device.
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name
        {
            get { return FrameLoop.activeScene; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return FrameLoop.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loads a scene that the host registered, at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (FrameLoop.scenes.Any(s => s.Key == sceneName))
            {
                FrameLoop.pendingScene = sceneName;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' is not in the build");
            }
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < FrameLoop.scenes.Count)
            {
                LoadScene(FrameLoop.scenes[sceneBuildIndex].Key);
            }
            else
            {
                Debug.LogError("Scene index " + sceneBuildIndex + " is not in the build");
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Image : Component
    {
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter;
    }

    public class EventTrigger : Component
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent
        {
            private List<Action<BaseEventData>> listeners = new List<Action<BaseEventData>>();

            public void AddListener(Action<BaseEventData> call)
            {
                listeners.Add(call);
            }

            public void Invoke(BaseEventData eventData)
            {
                foreach (Action<BaseEventData> call in listeners)
                {
                    call(eventData);
                }
            }
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
