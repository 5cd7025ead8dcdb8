/*
 * Main registers the scenes, seeds Random and loads the scene named by the first argument (Dungeon
 * if there is none) before it reads any input. For each step it holds that step's keys, runs Host
 * for the given seconds and then releases them. Describe then reads the live scene by finding
 * objects by name, tag and type. Host.ClipsPlayed is shared by the run and Describe, and it is
 * emptied after each printout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Does the host's part: loads a scene, plays the keys read from standard input, one line a step
/// ("&lt;seconds&gt; [KeyCode ...]"), and prints what the screen would show after each step.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        // A fixed seed makes the same input give the same random choices on every run.
        Random.InitState(1);
        Host.LoadScene(args.Length > 0 ? args[0] : "Dungeon");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, so blank or space-only lines are skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            float seconds;
            List<KeyCode> keys = new List<KeyCode>();
            // One bad word rejects the whole line, because readable stays false once it is false.
            // Later words are still parsed but never held. Enum.IsDefined turns away numeric words
            // that name no KeyCode member, which Enum.TryParse alone would accept. For example,
            // "0.5 UpArrow Space" holds two keys for half a second.
            bool readable = float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;
            foreach (string word in words.Skip(1))
            {
                KeyCode key = KeyCode.None;
                readable = readable && Enum.TryParse(word, out key) && Enum.IsDefined(typeof(KeyCode), key);
                keys.Add(key);
            }
            if (!readable)
            {
                Console.Error.WriteLine("cannot read: " + line);
                continue;
            }

            foreach (KeyCode key in keys)
            {
                Host.Hold(key);
            }
            Host.Run(seconds);
            // Releasing every key after each run makes each line independent, so a key held across
            // steps must be named on every line.
            Host.ReleaseAll();
            Console.WriteLine(Describe());
            Host.ClipsPlayed.Clear();
        }
        return 0;
    }

    static string Describe()
    {
        List<string> parts = new List<string>();
        parts.Add(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s " + SceneManager.GetActiveScene().name);
        foreach (string name in new[] { "Player", "Player1" })
        {
            GameObject player = GameObject.Find(name);
            if (player != null)
            {
                HasHealth hp = player.GetComponent<HasHealth>();
                // Each player shown needs an ArrowKeyMovement and a HasHealth, and both Scenes
                // builders give them these.
                parts.Add(name + " " + Show(player.transform.position) + " " + player.GetComponent<ArrowKeyMovement>().direction + " " + hp.health + "/" + hp.maxHealth);
            }
        }
        GameObject ball = GameObject.Find("ball");
        if (ball != null)
        {
            parts.Add("ball " + Show(ball.transform.position));
        }

        UIController ui = Object.FindObjectsOfType<UIController>().FirstOrDefault();
        if (ui != null)
        {
            Image icon = ui.second_weapon_icon;
            // Each heart's first child is its cover, and its fillAmount is printed once per heart,
            // in child order.
            string hearts = string.Join(" ", GameObject.Find("heart_ui").transform.Cast<Transform>()
                .Select(h => h.GetChild(0).GetComponent<Image>().fillAmount.ToString(CultureInfo.InvariantCulture)));
            parts.Add("rupees " + ui.rupee_text.text + " bombs " + ui.bomb_text.text + " keys " + ui.key_text.text
                + " B " + (icon.gameObject.activeSelf && icon.sprite != null ? icon.sprite.name : "none")
                + " god " + (ui.godmode_text.gameObject.activeSelf ? "on" : "off")
                + " hearts " + hearts
                + " panel " + Math.Round(ui.GetComponent<RectTransform>().anchoredPosition.x));
        }

        Camera camera = Camera.main;
        parts.Add("camera " + Show(camera.transform.position) + (camera.GetComponent<CameraController>().transiting ? " transiting" : ""));
        parts.Add("enemies " + GameObject.FindGameObjectsWithTag("enemy").Length);
        foreach (GameObject dialogue in GameObject.FindGameObjectsWithTag("dialogue"))
        {
            parts.Add("dialogue \"" + dialogue.GetComponent<TextMesh>().text + "\"");
        }
        // Repeated clips are counted and listed in order of first play, so sword, sword, rupee
        // prints "sword x2,rupee".
        parts.Add("clips " + (Host.ClipsPlayed.Count == 0 ? "none" : string.Join(",", Host.ClipsPlayed.GroupBy(c => c)
            .Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key))));
        return string.Join(" | ", parts);
    }

    static string Show(Vector3 v)
    {
        // The 0.## format drops trailing zeros, so 39.5 prints as 39.5 and 2.0 as 2.
        return "(" + v.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
    }
}
