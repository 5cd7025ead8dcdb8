// A stand-in for the Unity engine, written for this project (not Unity's code).
// UnityEngine.Object: the base of every engine object. As in Unity, an object that has been
// destroyed compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;
        internal readonly int id = Engine.NextId();

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // True for a null reference and for an object that has been destroyed.
        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().Name + ")";
        }

        // Takes effect at the end of the frame: a GameObject goes with its children, a component alone.
        public static void Destroy(Object obj)
        {
            Engine.RequestDestroy(obj);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation, null, false);
        }

        // The clone keeps the original's local position, rotation and scale, now under parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, Vector3.zero, Quaternion.identity, parent, true);
        }

        // Every component (or GameObject) of type T on an active scene object.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.scene)
            {
                if (!go.IsLive)
                {
                    continue;
                }
                if (go is T self)
                {
                    found.Add(self);
                }
                foreach (Component c in go.components)
                {
                    if (c is T match)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
