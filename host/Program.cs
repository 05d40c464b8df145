// The start: what the Unity player does here. Loads scene "Boot", then reads commands from standard
// input, one a line: wait <seconds>, key <KeyCode> [seconds], click <name or path> [seconds],
// drag <name> <dx> <dy> <seconds>, type <name> <text or option>, show, quit.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        string dataPath = FindGameFolder();
        string save = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "001_LitJson");
        Directory.CreateDirectory(save);
        // The game's own assembly holds the components the view files name.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CGameManager).TypeHandle);
        Engine.Reset(dataPath, save);
        Engine.LoadScene("Boot");
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (w[0] == "quit") break;
            try { Command(line.Trim(), w); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException) { Console.WriteLine(Usage); }
        }
        Engine.Quit();
    }

    const string Usage = "commands: wait <seconds> | key <KeyCode> [seconds] | click <name> [seconds] | drag <name> <dx> <dy> <seconds> | type <name> <text> | show | quit";

    static void Command(string line, string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(float.Parse(w[1])); break;
            case "key":
                if (Enum.TryParse(w[1], out KeyCode key)) Engine.Key(key, w.Length > 2 ? float.Parse(w[2]) : 0);
                else Console.WriteLine("no key " + w[1]);
                break;
            case "click":
                // A name may hold spaces; a number after it is how long the pointer is held.
                string name = line.Substring(6);
                int space = name.LastIndexOf(' ');
                float held = 0;
                if (space > 0 && float.TryParse(name.Substring(space + 1), out held)) name = name.Substring(0, space);
                if (!Engine.Click(name, held)) Console.WriteLine("nothing active named " + name);
                Engine.Step();
                break;
            case "drag":
                string[] d = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (!Engine.Drag(d[1], new Vector2(float.Parse(d[2]), float.Parse(d[3])), float.Parse(d[4]))) Console.WriteLine("nothing active named " + d[1]);
                Engine.Step();
                break;
            case "type":
                if (w.Length < 3 || !Engine.Type(w[1], w[2])) Console.WriteLine("no input field or option " + (w.Length > 1 ? w[1] : ""));
                Engine.Step();
                break;
            case "show": Show(); break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static string FindGameFolder()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Game", "Resources"))) return Path.Combine(d.FullName, "Game");
        throw new DirectoryNotFoundException("Game/Resources not found above " + Directory.GetCurrentDirectory());
    }

    /// <summary>The active screens with their texts, then the scene's game objects with their positions.</summary>
    static void Show()
    {
        var sb = new StringBuilder();
        GameObject canvas = GameObject.Find("UICanvas");
        sb.AppendLine("screens:");
        if (canvas != null && canvas.transform.childCount > 0)
            foreach (Transform screen in canvas.transform.GetChild(0))
                if (screen.gameObject.activeInHierarchy) ShowScreen(screen, sb);
        foreach (GameObject root in Engine.Roots.ToArray())
            foreach (AudioSource a in root.GetComponentsInChildren<AudioSource>())
                if (a.clip != null) sb.AppendLine("sound: " + a.clip.name + (a.isPlaying ? " (playing)" : ""));
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name + ":");
        foreach (GameObject root in Engine.Roots.ToArray())
            if (root.activeInHierarchy && root != canvas) Objects(root.transform, sb, 1);
        Console.Write(sb.ToString());
    }

    static void ShowScreen(Transform screen, StringBuilder sb)
    {
        sb.AppendLine("  [" + screen.name + "]");
        string top = Engine.PathOf(screen.gameObject) + "/";
        foreach (Component c in screen.GetComponentsInChildren<Component>())
        {
            string path = Engine.PathOf(c.gameObject).Substring(top.Length - 1).TrimStart('/');
            switch (c)
            {
                case Text t when t.text != "": sb.AppendLine($"    {path}: \"{t.text}\""); break;
                case InputField f: sb.AppendLine($"    {path}: input \"{f.text}\""); break;
                case Slider s: sb.AppendLine($"    {path}: slider {s.value:0.##}"); break;
                case Image i when i.sprite != null: sb.AppendLine($"    {path}: image {i.sprite.name}" + (i.fillAmount < 1 ? $" fill {i.fillAmount:0.##}" : "")); break;
                case Button _: sb.AppendLine($"    {path}: button"); break;
            }
        }
    }

    /// <summary>The names of the game's own components on the object.</summary>
    static string[] Own(Transform t) => t.GetComponents<Component>().Where(c => c.GetType().Namespace == null).Select(c => c.GetType().Name).ToArray();

    /// <summary>Objects holding the game's own components, each with what it shows below it (owner: the nearest such object above).</summary>
    static void Objects(Transform t, StringBuilder sb, int depth, Transform owner = null)
    {
        string[] own = Own(t);
        // Plain children (markers, nodes) are named in braces after their object.
        string[] plain = t.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.childCount == 0 && Own(c).Length == 0).Select(c => c.name).ToArray();
        string hp = t.GetComponent<Charater>() is Charater c ? $" hp {c.hp_}" : "";
        if (own.Length > 0)
        {
            sb.AppendLine($"{new string(' ', depth * 2)}{t.name} [{string.Join(", ", own)}]{hp} at {t.localPosition}" + (plain.Length > 0 ? " {" + string.Join(", ", plain) + "}" : ""));
            owner = t;
        }
        else if (owner != null)
        {
            // The picture a sprite shows (a question, an answer) and a text (a floating number) under the owner.
            string at = $"{new string(' ', depth * 2)}{Engine.PathOf(t.gameObject).Substring(Engine.PathOf(owner.gameObject).Length + 1)}: ";
            if (t.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.sprite != null) sb.AppendLine(at + "sprite " + r.sprite.name);
            if (t.GetComponent<Text>() is Text x && x.text != "") sb.AppendLine(at + $"\"{x.text}\"");
        }
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Objects(child, sb, own.Length > 0 ? depth + 1 : depth, owner);
    }
}
