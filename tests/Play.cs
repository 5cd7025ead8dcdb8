using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes and plays them: hold keys, step frames, read the objects.
/// </summary>
static class Play
{
    public static void Load(string scene)
    {
        Host.Reset();
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Step();
    }

    public static void Keys(float seconds, params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Host.Hold(key);
        }
        Host.Run(seconds);
        Host.ReleaseAll();
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // Puts an object somewhere, as if it had walked there.
    public static void Put(string name, float x, float y)
    {
        GameObject.Find(name).transform.position = new Vector3(x, y);
        Host.Step();
    }

    public static int Count(string name)
    {
        return Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);
    }

    // Something tagged "enemy" with 10 health and nothing else.
    public static HasHealth Dummy(float x, float y)
    {
        GameObject dummy = new GameObject("dummy");
        dummy.tag = "enemy";
        dummy.transform.position = new Vector3(x, y);
        dummy.AddComponent<SpriteRenderer>();
        HasHealth hp = dummy.AddComponent<HasHealth>();
        hp.health = 10;
        hp.maxHealth = 10;
        return hp;
    }

    // Puts the player in a room and waits out the camera and the room's spawn.
    public static void Enter(float x, float y)
    {
        Put("Player", x, y);
        Host.Run(2.5f);
    }

    // A child of a named object, active or not.
    public static GameObject Child(string parent, string name)
    {
        foreach (Transform child in GameObject.Find(parent).transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
