// The host: plays the engine's part. Registers the scenes, loads the splash, runs the frame loop and
// turns typed commands into the player's taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static string FeedAddress { get; private set; }

    public static void Main(string[] args)
    {
        string save = "save", feed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") save = args[i + 1];
            else if (args[i] == "--feed") feed = args[i + 1];
        }
        Start(save, feed);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            if (!Execute(line)) break;
    }

    public static void Start(string saveFolder, string feedAddress = null)
    {
        Engine.Reset();
        FeedAddress = feedAddress;
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Application.internetReachability = feedAddress == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        SceneManager.RegisterScene(0, MenuScenes.Splash);
        SceneManager.RegisterScene(1, MenuScenes.Menu);
        SceneManager.RegisterScene(2, LevelScenes.Level);
        SceneManager.RegisterScene(3, LevelScenes.Level);
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Runs one typed command; false ends the run.</summary>
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        Console.WriteLine("> " + line.Trim());
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "press": Press(arg, words.Length > 2 ? int.Parse(words[2]) : (int?)null); break;
            case "slider": Find(arg)?.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture); break;
            case "scroll":
                Input.SetAxis("Mouse ScrollWheel", float.Parse(arg, CultureInfo.InvariantCulture));
                Engine.Frame();
                Input.SetAxis("Mouse ScrollWheel", 0);
                break;
            case "pause": Engine.ApplicationPause(true); break;
            case "resume": Engine.ApplicationPause(false); break;
            case "wait":
                int frames = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / Engine.FrameStep);
                for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame();
                break;
            case "show": Console.Write(Screen()); break;
            case "tap": LocalNotification.Tap(int.Parse(arg), words[2]); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return !Application.quitRequested;
    }

    /// <summary>An active object by name, or by the end of its path (Parent/Child).</summary>
    public static GameObject Find(string path)
    {
        var found = AllActive().FirstOrDefault(go => Matches(go, path));
        if (found == null) Console.WriteLine("no active object " + path);
        return found;
    }

    public static IEnumerable<GameObject> AllActive() => Engine.Roots.SelectMany(r => Tree(r.transform)).Where(go => go.activeInHierarchy).ToList();

    static IEnumerable<GameObject> Tree(Transform t) =>
        new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Tree));

    /// <summary>A button object's onClick, as a tap does; else a public handler of a live script.</summary>
    static void Press(string target, int? value)
    {
        var button = value == null ? AllActive().Where(go => Matches(go, target)).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null) : null;
        if (button != null)
        {
            bool blocked = !button.interactable;
            for (var t = button.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.interactable) blocked = true;
            if (blocked) Console.WriteLine(target + " is not interactable");
            else button.onClick.Invoke();
            return;
        }
        var parts = target.Split('.');
        string method = parts[parts.Length - 1];
        foreach (var script in AllActive().SelectMany(go => go.GetComponents<MonoBehaviour>()))
        {
            if (parts.Length > 1 && script.GetType().Name != parts[0]) continue;
            var m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (value == null ? 0 : 1));
            if (m == null) continue;
            Engine.Call(script, method, value == null ? new object[0] : new object[] { value.Value });
            return;
        }
        Console.WriteLine("nothing to press: " + target);
    }

    public static bool Matches(GameObject go, string path)
    {
        var t = go.transform;
        var parts = path.Split('/');
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.gameObject.name != parts[i]) return false;
        return true;
    }

    /// <summary>The active objects with their texts and states (UI under each canvas, and what the game shows).</summary>
    public static string Screen()
    {
        var lines = new List<string>();
        foreach (var root in Engine.Roots.Where(r => r.activeInHierarchy)) lines.AddRange(Lines(root, 0, root.name == "Canvas"));
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    static List<string> Lines(GameObject go, int depth, bool ui)
    {
        var children = go.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf)
            .SelectMany(c => Lines(c.gameObject, depth + 1, ui)).ToList();
        string details = Details(go);
        if (!ui && details.Length == 0 && children.Count == 0) return children;
        children.Insert(0, new string(' ', depth * 2) + go.name + details);
        return children;
    }

    static string Details(GameObject go)
    {
        var d = new List<string>();
        if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) d.Add("\"" + text.text + "\"");
        if (go.GetComponent<Button>() is Button b) d.Add(b.interactable ? "button" : "button disabled");
        if (go.GetComponent<Image>() is Image img)
        {
            if (!img.enabled) d.Add("hidden");
            if (img.sprite != null) d.Add("sprite " + img.sprite.name);
            if (img.fillAmount < 1) d.Add("fill " + img.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        if (go.GetComponent<CanvasGroup>() is CanvasGroup g)
        {
            if (g.alpha < 1) d.Add("alpha " + g.alpha.ToString("0.0", CultureInfo.InvariantCulture));
            if (!g.interactable) d.Add("not interactable");
        }
        if (go.GetComponent<Slider>() is Slider s) d.Add("value " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
        if (go.GetComponent<TargetScript>() is TargetScript target) d.Add("health " + target.health + " at " + go.transform.position);
        if (go.GetComponent<PlayerHealth>() is PlayerHealth player) d.Add("health " + player.CurrentPlayerHealth + " at " + go.transform.position);
        if (go.GetComponent<GunScript>() != null) d.Add("gun in hand");
        if (go.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying && audio.enabled) d.Add("playing " + audio.clip?.name);
        return d.Count == 0 ? "" : " [" + string.Join(", ", d) + "]";
    }
}
