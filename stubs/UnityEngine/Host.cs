// A stand-in for the Unity engine, written for this project (not Unity's code).
// The host's side of the engine, for the example program and the tests: scenes, prefabs, frames,
// keys and the clips that were played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Forgets every object, prefab, scene and pending load; time back to 0, keys released,
        // clips list emptied, Random reseeded to its default seed.
        public static void Reset()
        {
            Engine.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.builders[name] = build;
        }

        // Now, outside a frame: destroys the scene objects, makes name the active scene and runs its
        // builder. Components added while the builder runs are woken (Awake, OnEnable) after it.
        public static void LoadScene(string name)
        {
            if (Engine.inFrame)
            {
                throw new InvalidOperationException("Host.LoadScene cannot be called during a frame.");
            }
            Engine.LoadNow(name);
        }

        // A template: not in the scene, never updated or found; whatever is parented under it becomes
        // part of it. Instantiate it (or its children) for live scene objects.
        public static GameObject Prefab(string name)
        {
            GameObject template = new GameObject(name, false);
            template.isTemplate = true;
            Engine.templates.Add(template);
            return template;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.RunFrame();
            }
        }

        // round(seconds × 60) frames.
        public static void Run(float seconds)
        {
            Step((int)Math.Round(seconds * 60.0));
        }

        public static void Hold(KeyCode key)
        {
            Input.Hold(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Release(key);
        }

        public static void ReleaseAll()
        {
            Input.ReleaseAll();
        }

        // Names of the clips played, in order. Callers may clear it.
        public static List<string> ClipsPlayed
        {
            get { return Engine.clipsPlayed; }
        }
    }
}
