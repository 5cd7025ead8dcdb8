// A stand-in for the Unity engine, written for this project (not Unity's code).
// The core: the scene, the frame loop, messages found by name, waking and disabling objects,
// coroutines, destruction, cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Each frame here advances the clock by exactly 1/60 s, so Now (frame / 60) and
        /// WaitForSeconds follow frame counts. In Unity, frame time varies with the real frame
        /// rate.
        /// </summary>
        internal const float FrameTime = 1f / 60f;

        // Scene objects in creation order; templates (prefabs) apart.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> templates = new List<GameObject>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> clipsPlayed = new List<string>();
        internal static string activeScene = "";
        internal static string pendingScene;
        // The current frame while one runs, else the next one to run.
        internal static int frame;
        internal static bool inFrame;
        // True while a scene builder runs: new components are woken only after it returns.
        internal static bool building;

        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly HashSet<string> reported = new HashSet<string>();
        private static int lastId;

        internal static int NextId()
        {
            return ++lastId;
        }

        internal static double Now
        {
            get { return frame / 60.0; }
        }

        // ---- The frame ----

        internal static void RunFrame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("A frame cannot be stepped from inside a frame.");
            }
            inFrame = true;
            try
            {
                RunStarts();
                // Physics is stepped by one call per frame here, just before Update. Unity steps
                // it on its fixed timestep, 0.02 s by default, which can mean zero or several
                // steps in one frame.
                PhysicsWorld.Simulate();
                PhysicsWorld.SendMessages();
                RunUpdates();
                RunCoroutines();
                AudioSource.Advance(FrameTime);
                FlushDestroy();
                if (pendingScene != null)
                {
                    string next = pendingScene;
                    pendingScene = null;
                    LoadNow(next);
                }
            }
            finally
            {
                inFrame = false;
                frame++;
            }
        }

        // Start, once, for every enabled behaviour on a live object that has not had it; again for
        // behaviours that those Starts bring to life.
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in scene.ToArray())
                {
                    if (!go.IsLive)
                    {
                        continue;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.started && mb.awakened && mb.enabled && !mb.destroyed && go.IsLive)
                        {
                            mb.started = true;
                            any = true;
                            Send(mb, "Start");
                        }
                    }
                }
            }
        }

        private static void RunUpdates()
        {
            List<MonoBehaviour> due = new List<MonoBehaviour>();
            foreach (GameObject go in scene)
            {
                if (!go.IsLive)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb && mb.started && mb.enabled)
                    {
                        due.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in due)
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.IsLive)
                {
                    Send(mb, "Update");
                }
            }
        }

        // ---- Messages ----

        // The method on the most-derived class that declares it, private ones included. With an
        // argument, a parameterless method of the name is taken too.
        private static MethodInfo FindMessage(Type type, string name, int arity)
        {
            var key = (type, name, arity);
            if (messages.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType)
            {
                MethodInfo parameterless = null;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == arity)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0)
                    {
                        parameterless = m;
                    }
                }
                found = found ?? parameterless;
            }
            messages[key] = found;
            return found;
        }

        internal static void Send(Component target, string message)
        {
            Send(target, message, null, 0);
        }

        private static void Send(Component target, string message, object argument, int arity)
        {
            MethodInfo method = FindMessage(target.GetType(), message, arity);
            if (method == null)
            {
                return;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
            object result;
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(target, message, e.InnerException ?? e);
                return;
            }
            catch (ArgumentException e)
            {
                Report(target, message, e);
                return;
            }
            // A message written as a coroutine (IEnumerator Start()) runs as one.
            if (result is IEnumerator routine && target is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine);
            }
        }

        // A physics message goes to every script on the object, enabled or not.
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive)
                {
                    return;
                }
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Send(c, message, argument, 1);
                }
            }
        }

        // As Unity does, an exception in a script is reported (on standard error, once per kind of
        // failure) and the frame goes on.
        internal static void Report(Object source, string where, Exception e)
        {
            string origin = ((object)source == null ? "" : source.GetType().Name + ".") + where;
            // Here an exception is printed only the first time the same script, message, exception
            // type and text occur; Unity logs every occurrence.
            if (reported.Add(origin + ": " + e.GetType().Name + ": " + e.Message))
            {
                Console.Error.WriteLine("[UnityEngine] exception in " + origin + " (frame " + frame + "): " + e);
            }
        }

        internal static void Warn(string text)
        {
            if (reported.Add(text))
            {
                Console.Error.WriteLine("[UnityEngine] " + text);
            }
        }

        // ---- Waking and disabling ----

        internal static List<(GameObject go, bool live)> Snapshot(GameObject root)
        {
            List<(GameObject, bool)> list = new List<(GameObject, bool)>();
            Collect(root.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<(GameObject, bool)> list)
        {
            list.Add((t.gameObject, t.gameObject.IsLive));
            foreach (Transform child in t.children)
            {
                Collect(child, list);
            }
        }

        // After a change to activity, parenting or template status: wakes what came alive and
        // disables what stopped being live.
        internal static void ApplyChanges(List<(GameObject go, bool live)> before)
        {
            foreach (var (go, wasLive) in before)
            {
                bool live = go.IsLive;
                if (wasLive && !live)
                {
                    Deactivate(go);
                }
                else if (!wasLive && live)
                {
                    Activate(go);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            // Unity runs Awake and OnEnable inside AddComponent, before the caller can set any
            // field. Here, while a scene builder runs, both wait until LoadNow activates
            // everything after the builder returns, so fields the builder set are already in
            // place.
            if (building)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive)
                {
                    return;
                }
                Wake(c);
            }
        }

        // Awake once, then OnEnable if the behaviour is enabled.
        internal static void Wake(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awakened)
            {
                c.awakened = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enableCalled && !c.destroyed && c.gameObject.IsLive)
            {
                b.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
            }
            if (c is AudioSource source)
            {
                source.Stop();
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is AudioSource source && !b.enabled)
            {
                source.Stop();
            }
            if (building || b.destroyed || (object)b.gameObject == null || !b.gameObject.IsLive)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Reparent(Transform child, Transform parent, bool keepWorldPosition)
        {
            for (Transform p = parent; p != null; p = p.parentTransform)
            {
                if (ReferenceEquals(p, child))
                {
                    throw new InvalidOperationException("A transform cannot be parented under itself or its children.");
                }
            }
            var before = Snapshot(child.gameObject);
            Vector3 world = child.position;
            child.Detach();
            if (parent != null)
            {
                child.parentTransform = parent;
                parent.children.Add(child);
            }
            if (keepWorldPosition)
            {
                child.position = world;
            }
            // Parented under a template, an object becomes part of it (and the other way round).
            if (parent != null && parent.gameObject.isTemplate != child.gameObject.isTemplate)
            {
                bool template = parent.gameObject.isTemplate;
                foreach (var (go, _) in before)
                {
                    go.isTemplate = template;
                    scene.RemoveAll(g => ReferenceEquals(g, go));
                    templates.RemoveAll(g => ReferenceEquals(g, go));
                    (template ? templates : scene).Add(go);
                }
            }
            ApplyChanges(before);
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!IsLive(owner))
            {
                Warn("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive.");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                }
            }
        }

        private static bool IsLive(MonoBehaviour owner)
        {
            return !owner.destroyed && owner.gameObject.IsLive;
        }

        // Runs the routine to its next yield and notes what it waits for.
        private static void Advance(Coroutine c)
        {
            while (true)
            {
                // Between frames (host code), frame is the frame still to come: leave it free.
                c.lastFrame = inFrame ? frame : -1;
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(c.owner, "coroutine", e);
                    more = false;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object yielded = c.routine.Current;
                if (yielded is WaitForSeconds wait)
                {
                    c.wait = Coroutine.Wait.Time;
                    c.resumeAt = Now + wait.seconds;
                    return;
                }
                if (yielded is Coroutine inner)
                {
                    if (inner.done)
                    {
                        continue;
                    }
                    c.wait = Coroutine.Wait.Routine;
                    inner.waiters.Add(c);
                    return;
                }
                // Anything else yielded, null included, resumes at the next frame's coroutine pass
                // here. Unity instead resumes WaitForEndOfFrame late in the same frame, and
                // WaitForFixedUpdate after a physics step.
                c.wait = Coroutine.Wait.Frame;
                return;
            }
        }

        // A routine that ends resumes, at once, the routines that yielded it.
        private static void Finish(Coroutine c)
        {
            c.done = true;
            List<Coroutine> waiters = c.waiters;
            c.waiters = new List<Coroutine>();
            foreach (Coroutine w in waiters)
            {
                if (!w.done && w.wait == Coroutine.Wait.Routine && IsLive(w.owner))
                {
                    Advance(w);
                }
            }
        }

        // After Update: routines not already run this frame whose wait is over.
        private static void RunCoroutines()
        {
            double now = Now;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame == frame)
                {
                    continue;
                }
                if (!IsLive(c.owner))
                {
                    c.done = true;
                    continue;
                }
                if (c.wait == Coroutine.Wait.Frame || (c.wait == Coroutine.Wait.Time && now >= c.resumeAt - 1e-4))
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Destruction ----

        internal static void RequestDestroy(Object obj)
        {
            if (!Object.IsNull(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void FlushDestroy()
        {
            for (int round = 0; pendingDestroy.Count > 0 && round < 100; round++)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            scene.RemoveAll(go => go.destroyed);
            templates.RemoveAll(go => go.destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var subtree = Snapshot(go);
                foreach (var (g, live) in subtree)
                {
                    if (live)
                    {
                        Deactivate(g);
                    }
                }
                go.transform.Detach();
                foreach (var (g, _) in subtree)
                {
                    MarkDestroyed(g);
                }
            }
            else if (obj is Transform)
            {
                Warn("Destroying the Transform of '" + obj.name + "' is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c.gameObject.IsLive)
                {
                    Disable(c);
                }
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// No OnDestroy message is sent here, either through DestroyNow or Teardown. Unity calls
        /// OnDestroy on the behaviours of a destroyed object that has been active.
        /// </summary>
        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
            }
        }

        // ---- Cloning ----

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation, Transform parent, bool underParent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(GameObject from, GameObject to)> pairs = new List<(GameObject, GameObject)>();
            GameObject root = CopyTree(source, map, pairs);
            root.name = source.name + "(Clone)";

            Func<Object, Object> remap = o => map.TryGetValue(o, out Object counterpart) ? counterpart : o;
            foreach (var (from, to) in pairs)
            {
                for (int i = 1; i < from.components.Count; i++)
                {
                    to.components[i].CopyFrom(from.components[i], remap);
                }
            }

            Transform rootTransform = root.transform;
            if (underParent)
            {
                if (parent != null)
                {
                    rootTransform.parentTransform = parent;
                    parent.children.Add(rootTransform);
                }
            }
            else
            {
                rootTransform.localPos = position;
                rootTransform.rot = rotation;
            }

            bool template = underParent && parent != null && parent.gameObject.isTemplate;
            foreach (var (_, to) in pairs)
            {
                to.isTemplate = template;
                (template ? templates : scene).Add(to);
            }
            if (!template && !building)
            {
                foreach (var (_, to) in pairs)
                {
                    if (to.IsLive)
                    {
                        Activate(to);
                    }
                }
            }
            return original is GameObject ? root : map[original];
        }

        // Fresh objects and components in the shape of the original, not yet registered or woken.
        private static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map, List<(GameObject, GameObject)> pairs)
        {
            GameObject to = new GameObject(from.name, from.transform is RectTransform);
            to.tag = from.tag;
            to.layer = from.layer;
            to.activeFlag = from.activeFlag;
            Transform fromTransform = from.transform;
            Transform toTransform = to.transform;
            toTransform.localPos = fromTransform.localPos;
            toTransform.rot = fromTransform.rot;
            toTransform.scale = fromTransform.scale;
            map[from] = to;
            map[fromTransform] = toTransform;
            foreach (Component c in from.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = to;
                to.components.Add(copy);
                map[c] = copy;
            }
            pairs.Add((from, to));
            foreach (Transform child in fromTransform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = toTransform;
                toTransform.children.Add(childCopy.transform);
            }
            return to;
        }

        // Copies the public fields a scene would keep: value types, strings, engine objects, and
        // arrays or List<> of those. Other fields keep the fresh values.
        internal static void CopyFields(Component from, Component to, Func<Object, Object> remap)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    // Only public fields without [NonSerialized] are copied here. Unity's
                    // Instantiate also copies private fields marked [SerializeField] and fields
                    // holding [Serializable] classes, which here keep the values of a fresh
                    // instance.
                    bool kept = field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false);
                    if (kept && !field.IsInitOnly && Copyable(field.FieldType))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), remap));
                    }
                }
            }
        }

        private static bool Copyable(Type type, bool element = false)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (element)
            {
                return false;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Copyable(type.GetElementType(), true);
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                && Copyable(type.GetGenericArguments()[0], true);
        }

        private static object CopyValue(object value, Func<Object, Object> remap)
        {
            if (value is Object o)
            {
                return remap(o);
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), remap), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, remap));
                }
                return copy;
            }
            return value;
        }

        // ---- Scenes ----

        internal static void LoadNow(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("No scene named '" + name + "' is registered.");
            }
            Teardown();
            activeScene = name;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in scene.ToArray())
            {
                if (go.IsLive)
                {
                    Activate(go);
                }
            }
        }

        // Every scene object gets OnDisable and is destroyed; routines, contacts and sounds end.
        private static void Teardown()
        {
            for (int round = 0; scene.Count > 0 && round < 10; round++)
            {
                GameObject[] all = scene.ToArray();
                foreach (GameObject go in all)
                {
                    if (go.IsLive)
                    {
                        Deactivate(go);
                    }
                }
                foreach (GameObject go in all)
                {
                    MarkDestroyed(go);
                }
                scene.RemoveAll(go => go.destroyed);
            }
            pendingDestroy.Clear();
            coroutines.Clear();
            PhysicsWorld.Clear();
            AudioSource.StopAll();
        }

        internal static void Reset()
        {
            coroutines.Clear();
            foreach (GameObject go in scene)
            {
                MarkDestroyed(go);
            }
            foreach (GameObject go in templates)
            {
                MarkDestroyed(go);
            }
            scene.Clear();
            templates.Clear();
            pendingDestroy.Clear();
            builders.Clear();
            clipsPlayed.Clear();
            reported.Clear();
            activeScene = "";
            pendingScene = null;
            frame = 0;
            inFrame = false;
            building = false;
            Input.Clear();
            Random.InitState(Random.DefaultSeed);
            PhysicsWorld.Clear();
            AudioSource.StopAll();
            LayerMask.Clear();
        }
    }
}
