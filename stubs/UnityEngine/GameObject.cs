// A stand-in for the Unity engine, written for this project (not Unity's code).
// GameObject: a named, tagged holder of components with a Transform, which can be switched on and
// off and looked up by name or tag among the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        // A template (a prefab the host built): not in the scene, never updated; clones of it are.
        internal bool isTemplate;

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        // Passing typeof(RectTransform) gives the object a RectTransform instead of a Transform.
        public GameObject(string name, params Type[] components)
        {
            Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0);
            Engine.scene.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        // An object the engine registers itself (clones and templates).
        internal GameObject(string name, bool rect)
        {
            Init(name, rect);
        }

        private void Init(string objectName, bool rect)
        {
            name = objectName;
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.owner = this;
            transformComponent.awakened = true;
            components.Add(transformComponent);
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transformComponent.parentTransform;
                return activeFlag && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Active in a live scene: the only state in which an object gets messages and physics.
        internal bool IsLive
        {
            get { return !destroyed && !isTemplate && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            var before = Engine.Snapshot(this);
            activeFlag = value;
            Engine.ApplyChanges(before);
        }

        public bool CompareTag(string tagName)
        {
            return tag == tagName;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // On an active scene object the new component is woken at once (Awake, then OnEnable),
        // except while a scene builder runs: then it is woken after the builder returns.
        public Component AddComponent(Type type)
        {
            if (destroyed)
            {
                throw new InvalidOperationException("Cannot add a component to a destroyed GameObject.");
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transformComponent is RectTransform))
                {
                    UseRectTransform();
                }
                return transformComponent;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("Cannot add a component of type " + type.Name + ".");
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (IsLive && !Engine.building)
            {
                Engine.Wake(component);
            }
            return component;
        }

        // Swaps the Transform for a RectTransform that keeps its place, values and children.
        private void UseRectTransform()
        {
            Transform old = transformComponent;
            RectTransform rect = new RectTransform();
            rect.owner = this;
            rect.awakened = true;
            rect.localPos = old.localPos;
            rect.rot = old.rot;
            rect.scale = old.scale;
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.FindIndex(t => ReferenceEquals(t, old))] = rect;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            components[0] = rect;
            transformComponent = rect;
            old.destroyed = true;
        }

        // The first active scene object with this name. "a/b" means b whose parent is a; a leading
        // "/" means the path starts at a root object.
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            foreach (GameObject go in Engine.scene)
            {
                if (go.IsLive && MatchesPath(go, parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject go, string[] parts, bool rooted)
        {
            Transform t = go.transformComponent;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parentTransform;
            }
            return !rooted || t == null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.scene)
            {
                if (go.IsLive && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
