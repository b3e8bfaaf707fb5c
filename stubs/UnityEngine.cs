// Stand-in for the Unity engine, which can't be had here: an in-memory scene of GameObjects and an IMGUI
// drawn as text lines, with only the members that ModConcealRole, its start and its tests call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        // A deep copy of a GameObject, with its components and children.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, and any other Object gives a
            // NullReferenceException; Unity also clones a component's whole object and returns the
            // copy's component.
            var source = original as GameObject;
            return source.Copy(source.name + "(Clone)") as T;
        }

        public static void Destroy(Object obj)
        {
            // The object leaves the scene at once, where Unity removes it at the end of the frame,
            // and only a GameObject is accepted, where Unity also destroys a single component.
            var gameObject = (GameObject)obj;
            foreach (var child in gameObject.transform.children.ToList())
                Destroy(child.gameObject);
            gameObject.transform.SetParent(null, true);
            GameObject.scene.Remove(gameObject);
        }

        // No scene is ever loaded here, so every object stays already.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return GameObject.scene.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
    }

    public class GameObject : Object
    {
        // Every object that exists.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;

        // As Unity, refuses to create off the engine's main thread: the host's threads here, never the thread pool,
        // where an await without a synchronization context resumes.
        public GameObject(string name)
        {
            if (Thread.CurrentThread.IsThreadPoolThread)
                throw new System.InvalidOperationException("Internal_CreateGameObject can only be called from the main thread.");
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only an exact name matches, where Unity also takes a path such as "a/b".
        /// </summary>
        public static GameObject Find(string name) => FindObjectsOfType<GameObject>(false).FirstOrDefault(g => g.name == name);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal GameObject Copy(string name)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            foreach (var component in components.Skip(1))
                copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children)
                child.gameObject.Copy(child.name).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            // This is a shallow copy: fields that point at objects of the source, such as a
            // Button's onClick, stay shared, where Unity points references inside the cloned
            // hierarchy at their clones.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public int GetChildCount() => childCount;

        public Transform GetChild(int index) => children[index];

        // A child by name, or by a path of names such as "Back/Word".
        public Transform Find(string n) => n.Split('/').Aggregate(this, (t, part) => t?.children.FirstOrDefault(c => c.name == part));

        // There are no world positions here, so worldPositionStays changes nothing.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    /// <summary>
    /// Unlike Unity, where RectTransform is a Transform, this is a plain component beside the
    /// object's Transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot;
        public Vector3 localScale;
        public Vector3 localPosition;
    }

    public class MonoBehaviour : Component
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class GUIStyle
    {
        public string name;
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle { name = "box" };
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static Color contentColor { get; set; } = Color.white;

        // One frame as Unity runs it: OnGUI of every active MonoBehaviour, once to take a click on the control
        // labelled so, if any, and once to repaint; returns what the repaint drew.
        public static List<string> DrawFrame(string click)
        {
            GUILayout.clicked = click;
            for (int pass = 0; pass < 2; pass++)
            {
                GUILayout.drawn.Clear();
                foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>(false))
                    behaviour.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
                GUILayout.clicked = null;
            }
            return GUILayout.drawn;
        }
    }

    public static class GUILayout
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static string clicked;

        public static void BeginArea(Rect screenRect, GUIStyle style) => drawn.Add($"[{style.name} at {screenRect.x},{screenRect.y}]");

        public static bool Toggle(bool value, string text)
        {
            if (text == clicked)
                value = !value;
            drawn.Add($"[{(value ? "x" : " ")}] {text} {GUI.contentColor}");
            return value;
        }

        public static void EndArea()
        {
        }
    }

    /// <summary>
    /// systemCopyBuffer only keeps a string in memory, where Unity reads and writes the operating
    /// system's clipboard.
    /// </summary>
    public static class GUIUtility
    {
        // The system clipboard.
        public static string systemCopyBuffer { get; set; } = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
