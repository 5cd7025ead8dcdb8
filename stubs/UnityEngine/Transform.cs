// A stand-in for the Unity engine, written for this project (not Unity's code).
// Transform and RectTransform. World position is the parent's position plus the local position;
// rotation and scale are the object's own and are not inherited.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion rot = Quaternion.identity;
        internal Vector3 scale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion rotation
        {
            get { return rot; }
            set { rot = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 up
        {
            get { return rot * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Engine.Reparent(this, newParent, worldPositionStays);
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rot = newRotation;
        }

        // Degrees about the object's own axes.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rot = rot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        // The children as they are when the loop starts.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.RemoveAll(t => ReferenceEquals(t, this));
                parentTransform = null;
            }
        }
    }

    // For UI objects: anchoredPosition is the local position's x and y.
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }
    }
}
