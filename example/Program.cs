// The host's part: starts the game in scene 0, runs a frame for each line of typed input, clicks
// buttons and shows the screen as text. Run with: dotnet run --project example [-- --data DIR]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") Application.persistentDataPath = args[i + 1];
        Scenes.Register();
        Host.LoadScene(0);
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null) Run(line);
        Host.Quit();
        return 0;
    }

    /// <summary>
    /// One line of input: `click NAME`, `show`, or what is held for a frame (`*N` for N frames).
    /// </summary>
    public static void Run(string line)
    {
        int comment = line.IndexOf('#');
        if (comment >= 0)
        {
            line = line.Substring(0, comment);
            if (line.Trim().Length == 0) return;
        }
        line = line.Trim();
        if (line.StartsWith("click "))
        {
            if (!Click(line.Substring(6).Trim())) Console.WriteLine("no button " + line.Substring(6).Trim());
            return;
        }
        if (line == "show")
        {
            Console.Write(Show());
            return;
        }
        var keys = new List<string>();
        var axes = new Dictionary<string, float>();
        int frames = 1;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = word.IndexOf('=');
            if (word.StartsWith("*") && int.TryParse(word.Substring(1), out int n)) frames = n;
            else if (equals > 0) axes[word.Substring(0, equals).Replace('_', ' ')] =
                float.Parse(word.Substring(equals + 1), CultureInfo.InvariantCulture);
            else keys.Add(word.Replace('_', ' '));
        }
        for (int i = 0; i < frames && !Host.quitRequested; i++)
        {
            Host.SetInput(keys, axes);
            Host.Frame();
        }
    }

    /// <summary>Clicks the active button of that name; false when there is none.</summary>
    public static bool Click(string name)
    {
        foreach (GameObject g in Host.ActiveObjects())
        {
            Button button = g.GetComponent<Button>();
            if (g.name == name && button != null && button.enabled)
            {
                // Unity's event system logs what a click's listener throws, and the game goes on.
                try { button.onClick.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The screen as text: the scene, the texts, the images with sprites, the camera and what its
    /// forward ray hits first within 10 units.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder("scene " + Host.scene + "\n");
        GameObject camera = null;
        foreach (GameObject g in Host.ActiveObjects())
        {
            foreach (TMP_Text text in g.GetComponents<TMP_Text>())
                if (text.enabled) screen.Append(g.name + ": " + text.text.Replace("\n", " | ") + "\n");
            foreach (Image image in g.GetComponents<Image>())
                if (image.enabled && image.sprite != null) screen.Append(g.name + ": [" + image.sprite.name + "]\n");
            if (g.name == "Camera") camera = g;
        }
        if (camera != null)
        {
            Transform eye = camera.transform;
            screen.Append("camera: " + eye.position + "\n");
            if (Physics.Raycast(eye.position, eye.forward, out RaycastHit hit, 10, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide))
            {
                Block block = hit.transform.GetComponentInParent<Block>();
                screen.Append(block != null
                    ? "looking at: " + block.typeName + " at " + block.transform.position + "\n"
                    : "looking at: " + hit.transform.gameObject.name + " at " + hit.transform.position + "\n");
            }
            else screen.Append("looking at: nothing\n");
        }
        return screen.ToString();
    }
}
