// A stand-in for the Unity engine, written for this project (not Unity's code).
// Sound: nothing is heard. Every clip played is recorded by name in Host.ClipsPlayed, and an
// AudioSource keeps time while it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A named clip the host makes, e.g. new AudioClip("sword"). It lasts length seconds (1 by default).
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> playing = new List<AudioSource>();
        private bool isOn;
        private bool listed;

        public AudioClip clip { get; set; }

        // Seconds into the clip while it plays.
        public float time { get; set; }

        public bool isPlaying
        {
            get { return isOn; }
        }

        // Starts the clip from the beginning; does nothing without a clip or on a disabled source.
        public void Play()
        {
            if (IsNull(clip) || !enabled || !gameObject.IsLive)
            {
                return;
            }
            Engine.clipsPlayed.Add(clip.name);
            isOn = true;
            time = 0f;
            if (!listed)
            {
                listed = true;
                playing.Add(this);
            }
        }

        public void Stop()
        {
            isOn = false;
            time = 0f;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (!IsNull(clip))
            {
                Engine.clipsPlayed.Add(clip.name);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            PlayClipAtPoint(clip, position);
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            clip = ((AudioSource)source).clip;
        }

        // Once a frame: playing sources move on and stop at the end of their clip.
        internal static void Advance(float dt)
        {
            foreach (AudioSource source in playing)
            {
                if (source.isOn && !source.destroyed)
                {
                    source.time += dt;
                    if (IsNull(source.clip) || source.time >= source.clip.length)
                    {
                        source.Stop();
                    }
                }
                else
                {
                    source.isOn = false;
                }
                source.listed = source.isOn;
            }
            playing.RemoveAll(s => !s.listed);
        }

        internal static void StopAll()
        {
            foreach (AudioSource source in playing)
            {
                source.isOn = false;
                source.listed = false;
            }
            playing.Clear();
        }
    }
}
