// Stand-in for the Unity engine, which cannot run here: plain objects, components, math and media
// holders with only what the game's scripts and the example call. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        /// <summary>
        /// On a component, the setter stores into a field that the getter never reads, so the
        /// GameObject keeps its old name; in Unity, setting a component's name renames its
        /// GameObject.
        /// </summary>
        public string name { get => this is Component c ? c.gameObject.name : _name; set => _name = value; }
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // As in Unity, a destroyed object compares equal to null.
        static bool Gone(Object o) => o is null || !o.Alive;
        public static implicit operator bool(Object o) => !Gone(o);
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);

        /// <summary>
        /// The rotation argument is ignored in this stub; Unity applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position);

        /// <summary>
        /// Only a GameObject is destroyed here; given a component or an asset this does nothing,
        /// while Unity removes the component or frees the asset.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Destroy(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static T[] FindObjectsOfType<T>() =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab, active = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Deactivate(this);
            active = value;
            if (value && activeInHierarchy) Engine.Activate(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, live;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Alive => !destroyed && gameObject is not null && !gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = copy.live = false;
            return copy;
        }

        internal virtual void Cloned() { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 position;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime => Engine.Step;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.Pressed.Contains(key);
    }

    public static class Application
    {
        // The host reads this flag and ends the program.
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;

        // PERSISTENT_DATA_PATH points the save folder elsewhere.
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is { Length: > 0 } path ? path :
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ice");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        // Unity compares vectors approximately.
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        /// <summary>
        /// Equals goes through the approximate ==, whereas Unity's Vector2.Equals compares both
        /// coordinates exactly.
        /// </summary>
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    // SetTrigger records the trigger. Events stand in for the clips' animation events: a method
    // name tied to a trigger (or to "" for the clip that plays when the object becomes active) is
    // called on the object's components a frame later.
    public sealed class Animator : Behaviour
    {
        public List<string> Triggers = new List<string>();
        public Dictionary<string, string> Events = new Dictionary<string, string>();

        public void SetTrigger(string trigger)
        {
            Triggers.Add(trigger);
            if (Triggers.Count > 16) Triggers.RemoveAt(0);
            if (Events.TryGetValue(trigger, out var method)) Engine.QueueEvent(this, method);
        }

        void OnEnable()
        {
            if (Events.TryGetValue("", out var method)) Engine.QueueEvent(this, method);
        }

        internal override void Cloned() => Triggers = new List<string>();
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    // Heard records, in order, the clips that every source played: a muted source plays silently.
    public sealed class AudioSource : Behaviour
    {
        public static readonly List<string> Heard = new List<string>();
        public bool mute;
        public AudioClip clip;

        public void Play() => Hear(clip);
        /// <summary>
        /// Stop has an empty body here; in Unity it halts the clip that is playing.
        /// </summary>
        public void Stop() { }
        public void PlayOneShot(AudioClip oneShot) => Hear(oneShot);

        void Hear(AudioClip heard)
        {
            if (!mute && heard != null) Heard.Add(heard.name);
        }
    }

    // Missing art is a blank placeholder that has only a name. Unity gives scripts no way to make
    // one with new; this constructor is for the host, which loads the art.
    public sealed class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class MeshRenderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
