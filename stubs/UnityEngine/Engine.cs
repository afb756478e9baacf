// Stand-in for the Unity engine's core: objects, components and behaviours, and the frame loop that
// runs them (Awake, Start, Update, coroutines, Destroy at the frame's end, scene loads). The host
// plays the engine's part through Engine: it registers scenes, presses keys and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static World _world;

        internal static World World => _world ??= new World();

        /// <summary>Scene builders by name, as SceneManager.LoadScene finds them.</summary>
        public static Dictionary<string, Action> Scenes => World.Scenes;

        public static bool QuitRequested => World.QuitRequested;

        /// <summary>Presses the key (KeyCode.Mouse0 for a touch) in the next frame.</summary>
        public static void Press(KeyCode key) => World.Pending.Add(key);

        public static void Frame(float deltaTime)
        {
            var world = World;
            Time.deltaTime = deltaTime;
            world.Time += deltaTime;
            world.FrameCount++;
            world.Down = world.Pending;
            world.Pending = new HashSet<KeyCode>();

            // Only Awake, Start and Update are sent to behaviours in this stub; Unity also sends
            // messages such as OnEnable, OnDisable, LateUpdate and OnDestroy.
            var running = world.Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in running.Where(b => !b.Started))
            {
                if (IsRunning(behaviour))
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }

            foreach (var behaviour in running.Where(b => b.Started))
            {
                if (IsRunning(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }

            Resume(r => !r.EndOfFrame && world.FrameCount >= r.Frame && world.Time >= r.Time - 0.0001f);
            Resume(r => r.EndOfFrame);

            DestroyPending();
            if (world.SceneToLoad != null)
            {
                var name = world.SceneToLoad;
                world.SceneToLoad = null;
                foreach (var root in world.Objects.Where(o => o.transform.parent == null && !o.Kept).ToList())
                {
                    DestroyNow(root);
                }

                world.Building = new List<MonoBehaviour>();
                world.Scenes[name]();
                var built = world.Building;
                world.Building = null;
                foreach (var behaviour in built.Where(b => b.gameObject.activeInHierarchy))
                {
                    Awake(behaviour);
                }

                DestroyPending();
            }
        }

        private static bool IsRunning(MonoBehaviour behaviour) =>
            behaviour.enabled && !behaviour.gameObject.Destroyed && behaviour.gameObject.activeInHierarchy;

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (World.Building != null)
            {
                World.Building.Add(behaviour);
            }
            else if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Call(behaviour, "Awake");
            }
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log("Exception in " + type.Name + "." + message + ": " + e.InnerException);
                    }

                    return;
                }
            }
        }

        internal static void Start(Routine routine)
        {
            World.Routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log("Exception in coroutine: " + e);
                more = false;
            }

            if (!more)
            {
                World.Routines.Remove(routine);
                return;
            }

            var current = routine.Body.Current;
            routine.EndOfFrame = current is WaitForEndOfFrame;
            routine.Frame = World.FrameCount + 1;
            // Any other yielded value, a WWW included, resumes in the next frame here, while Unity
            // holds the coroutine until the WWW is done.
            routine.Time = current is WaitForSeconds wait ? World.Time + wait.Seconds : 0;
        }

        private static void Resume(Func<Routine, bool> due)
        {
            foreach (var routine in World.Routines.ToList())
            {
                var owner = routine.Owner.gameObject;
                if (owner.Destroyed || !owner.activeInHierarchy)
                {
                    World.Routines.Remove(routine);
                }
                else if (due(routine))
                {
                    Step(routine);
                }
            }
        }

        internal static void Destroy(GameObject gameObject) => World.ToDestroy.Add(gameObject);

        private static void DestroyPending()
        {
            var pending = World.ToDestroy;
            World.ToDestroy = new List<GameObject>();
            pending.ForEach(DestroyNow);
        }

        private static void DestroyNow(GameObject gameObject)
        {
            foreach (var child in gameObject.transform.Children.ToList())
            {
                DestroyNow(child.gameObject);
            }

            gameObject.Destroyed = true;
            gameObject.transform.parent = null;
            World.Objects.Remove(gameObject);
        }
    }

    internal class World
    {
        public Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public List<GameObject> Objects = new List<GameObject>();
        public List<GameObject> ToDestroy = new List<GameObject>();
        public List<Routine> Routines = new List<Routine>();
        public List<MonoBehaviour> Building;
        public HashSet<KeyCode> Pending = new HashSet<KeyCode>();
        public HashSet<KeyCode> Down = new HashSet<KeyCode>();
        public string SceneToLoad;
        public bool QuitRequested;
        public float Time;
        public int FrameCount;
    }

    internal class Routine
    {
        public MonoBehaviour Owner;
        public IEnumerator Body;
        public bool EndOfFrame;
        public int Frame;
        public float Time;
    }

    public class Object
    {
        public string name;

        /// <summary>A GameObject goes at the frame's end; other objects hold nothing to free.</summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing in this stub, while Unity removes that component
            // at the frame's end.
            if (obj is GameObject gameObject)
            {
                Engine.Destroy(gameObject);
            }
        }

        /// <summary>Given a component, keeps the component's whole object.</summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).Kept = true;

        /// <summary>Copies the object with its components; each copied Renderer gets its own material.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.activeSelf = original.activeSelf;
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            // Child objects are not copied in this stub, while Unity's Instantiate copies the
            // whole hierarchy under the original.
            foreach (var component in original.Components.Where(c => !(c is Transform)))
            {
                copy.Components.Add(component.CopyTo(copy));
            }

            copy.AwakeAll();
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Kept;
        internal bool Destroyed;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Components.Add(transform);
            Engine.World.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Engine.Awake(behaviour);
            }

            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            AwakeAll();
        }

        internal void AwakeAll()
        {
            if (!activeInHierarchy)
            {
                return;
            }

            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Awake(behaviour);
            }

            foreach (var child in transform.Children.ToList())
            {
                child.gameObject.AwakeAll();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            // MemberwiseClone copies fields shallowly, so a copied field that refers to the
            // original or its components still points there; Unity's Instantiate redirects such
            // references to the copy.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        /// <summary>Runs to the first yield at once; stops with this behaviour's object.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Start(new Routine { Owner = this, Body = routine });

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CopyTo(owner);
            copy.Awoken = false;
            copy.Started = false;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the frame's end, destroys every object not kept and builds the scene.</summary>
        public static void LoadScene(string sceneName) => Engine.World.SceneToLoad = sceneName;
    }
}
