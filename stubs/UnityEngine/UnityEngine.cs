// A plain stand-in for the Unity engine (no renderer, physics, assets or scenes): only what the
// scripts, the example and the tests call, with Host as the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Gives just the name, unlike Unity, which appends the type in brackets; the tests' Turn
        /// of Player 2 log check relies on this.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Inactive objects are found too, unlike Unity, whose FindObjectOfType skips them by
        /// default.
        /// </summary>
        public static T FindObjectOfType<T>() => Host.s_Objects.SelectMany(o => o.m_Components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Host.s_Objects.Add(this);
        }

        public void SetActive(bool _value) => activeSelf = _value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => transform.GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's components, then each child's, depth first in hierarchy order.</summary>
        public T[] GetComponentsInChildren<T>() =>
            gameObject.m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    }

    public class Transform : Component
    {
        public Vector3 position;
        internal readonly List<Transform> m_Children = new List<Transform>();

        /// <summary>
        /// Only adds the child to the new parent's list, unlike Unity, which also takes the child
        /// away from its old parent.
        /// </summary>
        public void SetParent(Transform _parent) => _parent.m_Children.Add(this);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs to the first yield now, then one step a frame after Update.</summary>
        public void StartCoroutine(IEnumerator _routine)
        {
            // The routine steps once a frame whatever it yields, unlike Unity, where a yielded
            // WaitForSeconds delays the next step.
            if (_routine.MoveNext())
                Host.s_Coroutines.Add(_routine);
        }
    }

    public class Canvas : Component { }

    /// <summary>Cells of size 1 from the world origin.</summary>
    public class Grid : Component
    {
        public Vector3Int WorldToCell(Vector3 _position) => new Vector3Int((int)MathF.Floor(_position.x), (int)MathF.Floor(_position.y), 0);
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize;
        public int pixelWidth;
        public int pixelHeight;

        public Ray ScreenPointToRay(Vector3 _screen)
        {
            float height = 2 * orthographicSize;
            float width = height * pixelWidth / pixelHeight;
            Vector3 at = transform.position;
            return new Ray(new Vector3(at.x + (_screen.x / pixelWidth - 0.5f) * width, at.y + (_screen.y / pixelHeight - 0.5f) * height, at.z), new Vector3(0, 0, 1));
        }
    }

    public record struct Ray(Vector3 origin, Vector3 direction)
    {
        public Vector3 GetPoint(float _distance) => origin + direction * _distance;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);

        public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
    }

    public record struct Vector3Int(int x, int y, int z);

    public record struct Vector2Int(int x, int y);

    /// <summary>
    /// Built from min and max in this stub, unlike Unity, whose Bounds constructor takes centre and
    /// size.
    /// </summary>
    public record struct Bounds(Vector3 min, Vector3 max);

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public enum KeyCode { Escape = 27, P = 112, Mouse0 = 323 }

    public static class Input
    {
        public static Vector3 mousePosition;
        /// <summary>The keys and mouse buttons pressed this frame, set by the host.</summary>
        public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode _key) => down.Contains(_key);

        public static bool GetMouseButtonDown(int _button) => down.Contains(KeyCode.Mouse0 + _button);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object _message) => Console.WriteLine(_message);
    }

    public static class Mathf
    {
        public static int RoundToInt(float _f) => (int)Math.Round(_f);
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int _seed) => s_Random = new System.Random(_seed);

        /// <summary>Both ends included.</summary>
        public static float Range(float _min, float _max) => _min + (_max - _min) * s_Random.Next(16777217) / 16777216f;

        public static int Range(int _min, int _max) => s_Random.Next(_min, _max);
    }

    /// <summary>The engine's loop over the objects built so far.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<IEnumerator> s_Coroutines = new List<IEnumerator>();

        /// <summary>
        /// Awake also reaches inactive objects, unlike Unity, which waits until an object is first
        /// activated.
        /// </summary>
        public static void Awake() => Send("Awake", false);

        public static void Frame(float _deltaTime, params KeyCode[] _down)
        {
            Time.deltaTime = _deltaTime;
            Input.down.Clear();
            Input.down.UnionWith(_down);
            IEnumerator[] running = s_Coroutines.ToArray();
            Send("Update", true);
            foreach (IEnumerator routine in running)
                if (!routine.MoveNext())
                    s_Coroutines.Remove(routine);
            Send("LateUpdate", true);
        }

        public static void Quit() => Send("OnApplicationQuit", true);

        /// <summary>Forgets every object and coroutine, to start afresh.</summary>
        public static void Reset()
        {
            s_Objects.Clear();
            s_Coroutines.Clear();
            Camera.main = null;
            SceneManagement.SceneManager.loadedScene = null;
        }

        static void Send(string _message, bool _activeOnly)
        {
            foreach (GameObject o in s_Objects.ToArray())
                foreach (MonoBehaviour behaviour in o.m_Components.OfType<MonoBehaviour>())
                    if (o.activeSelf || !_activeOnly)
                        behaviour.GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
