// A stand-in for the Unity engine, written for this project (not Unity's code).
// Pictures: nothing is drawn. Sprites are named objects, and renderers, animators, text meshes
// and cameras keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A named picture the host makes, e.g. new Sprite("heart_full").
    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            Renderer renderer = (Renderer)source;
            enabled = renderer.enabled;
            sortingOrder = renderer.sortingOrder;
            sortingLayerName = renderer.sortingLayerName;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            SpriteRenderer renderer = (SpriteRenderer)source;
            sprite = renderer.sprite;
            color = renderer.color;
            flipX = renderer.flipX;
            flipY = renderer.flipY;
        }
    }

    // Keeps the parameters set on it; nothing is animated.
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            speed = ((Animator)source).speed;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            text = ((TextMesh)source).text;
        }
    }

    public sealed class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.scene)
                {
                    if (go.IsLive && go.tag == "MainCamera")
                    {
                        foreach (Component c in go.components)
                        {
                            if (c is Camera camera && camera.enabled)
                            {
                                return camera;
                            }
                        }
                    }
                }
                return null;
            }
        }
    }
}
