// Stand-in for the Unity player loop: the host's side of the engine. The host fills Scenes (like
// Build Settings), calls Start, then advances frames. Life-cycle methods are called by reflection
// as Unity does; an exception in one of them is logged to Errors and standard error, and the game
// goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        // One frame is one fixed step of game time.
        public const float Step = 0.02f;
        public static readonly List<Action> Scenes = new List<Action>();
        public static readonly List<string> Errors = new List<string>();
        internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame, tick;
            public float until;
            public bool stopped;
            public readonly Coroutine handle = new Coroutine();
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Animator animator, string method, int frame)> events = new List<(Animator, string, int)>();
        static readonly List<(int index, AsyncOperation operation)> loads = new List<(int, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> building;
        static int frame, tick;

        internal static IEnumerable<GameObject> Objects => objects;

        // Destroys everything and forgets the scenes, so that a new game can start in this process.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Destroy(go);
            foreach (var list in new IList[] { objects, routines, events, loads, Scenes, Errors }) list.Clear();
            Pressed.Clear();
            AudioSource.Heard.Clear();
            DOTween.tweens.Clear();
            frame = 0;
            Time.time = 0;
            Application.quitRequested = false;
        }

        // The launch: scene 0 is built at once.
        public static void Start() => Build(0);

        // A key held down for the next frame.
        public static void PressKey(KeyCode key) => Pressed.Add(key);

        // A prefab: an object outside every scene, to be instantiated.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { prefab = true };
            objects.Remove(go);
            building?.Remove(go);
            return go;
        }

        // Nothing moves or waits but the routines that check every fixed step.
        public static bool Still => loads.Count == 0 && events.Count == 0 && DOTween.tweens.Count == 0 &&
                                    routines.All(r => r.wait is WaitForFixedUpdate);

        public static void RunUntilStill(int limit = 3000)
        {
            for (int i = 0, quiet = 0; i < limit && quiet < 5 && !Application.quitRequested; i++)
            {
                Frame();
                quiet = Still ? quiet + 1 : 0;
            }
        }

        // WaitForFixedUpdate routines, tweens, Start and Update, the routines that wait for null, a
        // time, a routine or a load, the animation events, then WaitForEndOfFrame routines.
        public static void Frame()
        {
            frame++;
            // Game time is the frame count times Step, so it grows exactly 0.02 s per frame
            // whatever the wall clock does; Unity's Time.time follows real frame durations.
            Time.time = frame * Step;
            // A requested scene is built whole at the start of the next frame, and its progress
            // jumps straight to 1. Unity loads over several frames and reports progress in
            // between.
            foreach (var (index, operation) in loads.ToArray())
            {
                loads.RemoveAt(0);
                Build(index);
                operation.progress = 1;
                operation.isDone = true;
            }
            // WaitForFixedUpdate routines resume exactly once per frame here. In Unity, fixed
            // steps run zero or more times per frame depending on elapsed time.
            Resume(r => r.wait is WaitForFixedUpdate && r.frame < frame);
            DOTween.Update(Step);
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray();
            foreach (var c in live.Where(c => c.live && !c.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            // The loop calls only Start and Update; unlike Unity, it never calls FixedUpdate or
            // LateUpdate.
            foreach (var c in live.Where(c => c.live && c.started)) Call(c, "Update");
            Resume(r => r.frame < frame && r.wait switch
            {
                WaitForFixedUpdate or WaitForEndOfFrame => false,
                WaitForSeconds => Time.time >= r.until - 0.001f,
                Coroutine inner => inner.done,
                AsyncOperation operation => operation.isDone,
                _ => true
            });
            // An event queued during a frame is sent on the following frame, to every component on
            // the animator's object. Unity sends an animation event when the clip reaches the
            // event's time.
            foreach (var due in events.Where(e => e.frame < frame).ToArray())
            {
                events.Remove(due);
                if (due.animator.gameObject.activeInHierarchy)
                    foreach (var c in due.animator.gameObject.components.ToArray()) Call(c, due.method);
            }
            Resume(r => r.wait is WaitForEndOfFrame && r.tick < tick);
            Pressed.Clear();
        }

        internal static void QueueEvent(Animator animator, string method) => events.Add((animator, method, frame));

        internal static AsyncOperation RequestScene(int index)
        {
            if (index < 0 || index >= Scenes.Count)
                throw new ArgumentOutOfRangeException(nameof(index), $"scene {index} is not in the build");
            var operation = new AsyncOperation();
            loads.Add((index, operation));
            return operation;
        }

        static void Build(int index)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.kept) Destroy(go);
            building = new List<GameObject>();
            try
            {
                Scenes[index]();
            }
            finally
            {
                var built = building;
                building = null;
                foreach (var go in built.Where(go => go.transform.parent == null)) Activate(go);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        internal static void Added(Component c)
        {
            if (building == null && !c.gameObject.prefab && c.gameObject.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c)
        {
            c.live = true;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (building != null || go.prefab || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray().Where(c => !c.live)) Enable(c);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        // OnDisable, and the routines of the object and its children stop, as in Unity.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray().Where(c => c.live))
            {
                c.live = false;
                Call(c, "OnDisable");
                foreach (var r in routines.Where(r => r.owner == (object)c)) r.stopped = true;
                routines.RemoveAll(r => r.stopped);
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            Deactivate(go);
            go.transform.parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        // Instantiate: the object, its components and its children, with references among them
        // pointed at the copies; it wakes once it is whole.
        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool own = building == null;
            if (own) building = new List<GameObject>();
            var copy = Copy(source, map);
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(c) is Object value && map.TryGetValue(value, out var mapped)) field.SetValue(c, mapped);
            if (own)
            {
                building = null;
                Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name + "(Clone)") { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.position = source.transform.position;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var copy = c.Copy();
                copy.gameObject = go;
                copy.Cloned();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
            return routine.handle;
        }

        static void Advance(Routine routine)
        {
            bool more = false;
            Invoke(() => more = routine.body.MoveNext());
            if (!more || routine.stopped)
            {
                routine.stopped = routine.handle.done = true;
                routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current;
            routine.frame = frame;
            routine.tick = tick;
            if (routine.wait is WaitForSeconds wait) routine.until = Time.time + wait.seconds;
        }

        static void Resume(Func<Routine, bool> ready)
        {
            tick++;
            foreach (var routine in routines.ToArray())
                if (!routine.stopped && ready(routine)) Advance(routine);
        }

        static void Call(Component c, string name)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            if (method != null) Invoke(() => method.Invoke(c, null));
        }

        // Runs a callback as the engine runs its own: an exception is logged and the game goes on.
        public static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
                Errors.Add(error.ToString());
                Console.Error.WriteLine(error);
            }
        }
    }
}
