// Stand-in for the Unity engine, not a rebuild: objects, behaviours, coroutines and the frame loop,
// with only the members that the game, its example host and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Here only a null reference is false. Unity's bool conversion is also false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);

        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.Components<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method of that name, public or private, on every script of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no script has is silently skipped here. Unity's SendMessage, by default,
            // logs an error when nothing receives the message.
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Message(methodName, value);
        }

        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it calls no OnEnable or OnDisable, which Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;

        /// <summary>The engine's own work for this part in a frame (agents walk, animators play).</summary>
        internal virtual void Step() { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        static MethodInfo Method(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out var method))
            {
                _methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        /// <summary>Calls a message by name when the script has it; an exception is printed and the frame goes on.</summary>
        internal void Message(string name, object value = null)
        {
            var method = Method(GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log($"{e.InnerException.GetType().Name}: {e.InnerException.Message} in {GetType().Name}.{name}");
            }
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Method(GetType(), methodName).Invoke(this, null));

        public void StartCoroutine(IEnumerator routine) => EngineLoop.Resume(new EngineLoop.Routine { owner = this, body = routine });
    }

    public class Transform : Component
    {
        Transform _parent;
        Quaternion _localRotation = Quaternion.identity;
        public Vector3 localPosition;

        public Transform parent { get => _parent; set => SetParent(value); }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform parent)
        {
            var p = position;
            var r = rotation;
            _parent = parent;
            position = p;
            rotation = r;
        }

        public Vector3 position
        {
            get => _parent ? _parent.position + _parent.rotation * localPosition : localPosition;
            set => localPosition = _parent ? Quaternion.Inverse(_parent.rotation) * (value - _parent.position) : value;
        }

        public Quaternion rotation
        {
            get => _parent ? _parent.rotation * _localRotation : _localRotation;
            set => _localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
    }

    public class SerializeField : Attribute { }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Time is never scaled here, so real time and game time are one.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => EngineLoop.deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Unlike Unity's console, each line goes to standard output with the game time in front.
        /// </summary>
        public static void Log(object message) => Console.WriteLine($"[{Time.time:0.00}] {message}");

        public static void LogWarning(object message) => Log($"Warning: {message}");

        /// <summary>
        /// Empty here, so nothing is drawn. Unity draws the ray in the scene view for the given
        /// duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>The stand-in's own call for the host: it runs the frames of the scene.</summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame here lasts exactly 0.02 s, so FixedUpdate and Update run once each per
        /// frame. In Unity the frame length varies.
        /// </summary>
        public const float deltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> _routines = new List<Routine>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        /// <summary>Runs a coroutine up to its next yield; null waits for the next frame.</summary>
        internal static void Resume(Routine routine)
        {
            _routines.Remove(routine);
            if (!routine.body.MoveNext()) return;
            routine.wake = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : deltaTime / 2);
            _routines.Add(routine);
        }

        internal static List<T> Components<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        static void Send(string message)
        {
            foreach (var script in Components<MonoBehaviour>())
            {
                if (script.started && script.enabled && script.gameObject.activeInHierarchy) script.Message(message);
            }
        }

        public static void Frame()
        {
            foreach (var script in Components<MonoBehaviour>())
            {
                if (script.started || !script.enabled || !script.gameObject.activeInHierarchy) continue;
                script.started = true;
                script.Message("Start");
            }
            Send("FixedUpdate");
            Physics.Step();
            Send("Update");
            foreach (var routine in _routines.ToList())
            {
                // As in Unity, an inactive object's coroutines end.
                if (!routine.owner.gameObject.activeInHierarchy) _routines.Remove(routine);
                else if (Time.time >= routine.wake - 0.001f) Resume(routine);
            }
            foreach (var part in Components<Behaviour>())
            {
                if (part.enabled) part.Step();
            }
            Send("LateUpdate");
            Time.time += deltaTime;
            SceneManagement.SceneManager.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / deltaTime); i++) Frame();
        }

        internal static void Clear()
        {
            objects.Clear();
            _routines.Clear();
        }
    }
}
