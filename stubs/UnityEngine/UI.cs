// A stand-in for the Unity engine, written for this project (not Unity's code).
// UI components: nothing is drawn; they keep the values set on them. Put them on objects made
// with a RectTransform, e.g. new GameObject("rupees", typeof(RectTransform), typeof(Text)).
using System;

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            text = ((Text)source).text;
        }
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            Image image = (Image)source;
            sprite = image.sprite;
            fillAmount = image.fillAmount;
        }
    }
}
