// A stand-in for the Unity engine, written for this game: objects, components, the frame loop,
// scene loading and quitting. Unity itself is not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class SerializeField : Attribute
    {
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        readonly GameObject parent;

        // The parent stands in for Unity's transform hierarchy. A new object joins the scene being built.
        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        /// <summary>
        /// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
        /// object's components.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Awake is not called here, whereas in Unity AddComponent wakes a new MonoBehaviour at
        /// once on an active object; this stub wakes every component in Load after the builder
        /// returns.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine up to its first yield now; the frame loop resumes it later.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { routine = routine });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Members).Invoke(this, null));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    // The player loop: builds a scene through the host's builder, wakes it and runs its frames.
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static int activeScene;
        internal static int sceneToLoad = -1;
        internal static bool quitting;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static int frame;

        public static Action<int> sceneBuilder;
        public static bool running { get; private set; }

        internal class Routine
        {
            public IEnumerator routine;
            public int frame;
            public float wakeAt;
        }

        public static void Load(int index)
        {
            objects = new List<GameObject>();
            routines.Clear();
            started.Clear();
            activeScene = index;
            sceneToLoad = -1;
            quitting = false;
            running = true;
            sceneBuilder(index);
            // Awake reaches components on inactive objects too, unlike Unity, which wakes a
            // component only once its object is active.
            Call("Awake");
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frame++;
            foreach (Component component in Components().Where(c => c.gameObject.activeInHierarchy))
            {
                if (started.Add(component))
                {
                    Call(component, "Start");
                }
                Call(component, "Update");
            }
            Input.lastKeys = new HashSet<KeyCode>(Input.heldKeys);
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.frame < frame && Time.time >= routine.wakeAt)
                {
                    Resume(routine);
                }
            }
            if (quitting)
            {
                Call("OnApplicationQuit");
                Call("OnDestroy");
                running = false;
                // What was not saved is gone, as when the process ends.
                PlayerPrefs.loadedFrom = null;
            }
            else if (sceneToLoad >= 0)
            {
                Call("OnDestroy");
                Load(sceneToLoad);
            }
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.routine.MoveNext())
            {
                routine.frame = frame;
                routine.wakeAt = Time.time + (routine.routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
                routines.Add(routine);
            }
        }

        static List<Component> Components() => objects.SelectMany(o => o.components).ToList();

        static void Call(string method)
        {
            Components().ForEach(c => Call(c, method));
        }

        static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, Members, Type.EmptyTypes)?.Invoke(component, null);
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bomb");

        public static void Quit()
        {
            Engine.quitting = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scene is destroyed and built again at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
