// Stands in for the Unity player (the host program): starts the game's GameManager, runs frames, feeds input from
// standard input and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Game.Fruits;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        EngineLoop.Reset();
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out var seed)) UnityEngine.Random.InitState(seed);
        new GameObject("GameManager").AddComponent<Fruit.Server.GameManager>();
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null && !Run(line.Trim()))
        {
        }
    }

    // Runs one command; true on quit.
    public static bool Run(string line)
    {
        var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return false;
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit": return true;
            case "wait": EngineLoop.Run(Number(arg)); break;
            case "click": Click(arg); break;
            case "down": case "move": case "up":
                var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var pos = xy.Length == 2 ? new Vector3(Number(xy[0]), Number(xy[1]), 0) : Input.mousePosition;
                Input.SetMouse(pos, parts[0] != "up");
                EngineLoop.Step();
                break;
            case "screen": Console.Write(Screen()); break;
            case "active": Console.WriteLine($"active {arg}: {(Find(arg)?.activeInHierarchy == true ? "yes" : "no")}"); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
        return false;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Pointer down, up and click on an active object, as a touch on a button does.
    static void Click(string path)
    {
        var go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("click: no active object " + path);
            return;
        }
        var data = new PointerEventData(null);
        // A real touch goes through the EventSystem, which raycasts to the topmost object and
        // passes each event up to the first parent that has a handler; here the named object's own
        // handlers are called directly, so anything covering it and any handlers on its parents
        // are missed.
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        EngineLoop.Step();
    }

    // GameObject.Find, plus path segments "Name#N": the Nth (from 1) child of that name.
    static GameObject Find(string path)
    {
        if (!path.Contains('#')) return GameObject.Find(path);
        var parts = path.Split('/');
        var t = GameObject.Find(parts[0])?.transform;
        foreach (var part in parts.Skip(1))
        {
            var name = part.Split('#');
            int n = name.Length > 1 ? int.Parse(name[1]) : 1;
            // Unlike GameObject.Find, which returns only active objects, this walk over child
            // transforms can return an inactive child, so callers check activeInHierarchy
            // themselves.
            t = t?.Cast<Transform>().Where(c => c.name == name[0]).Skip(n - 1).FirstOrDefault();
        }
        return t?.gameObject;
    }

    // The active pages with their texts, buttons and images, then the fruits on the board and the hint hand.
    public static string Screen()
    {
        var sb = new StringBuilder();
        var root = GameObject.Find("UIRoot");
        if (root != null)
            foreach (Transform canvas in root.transform)
                foreach (Transform page in canvas)
                    if (page.gameObject.activeInHierarchy)
                    {
                        sb.AppendLine("page " + canvas.name + "/" + page.name);
                        Describe(page, page.name, sb);
                    }
        var board = GameObject.Find("Game/ItemPanrt");
        var camera = Camera.main;
        if (board != null && camera != null)
            foreach (var fruit in board.GetComponentsInChildren<FruitsItem>())
            {
                var p = camera.WorldToScreenPoint(fruit.transform.position);
                sb.AppendLine(FormattableString.Invariant($"fruit {DateMessage.GetFruitSpriteName((int)fruit.mFruitType)} {p.x:0} {p.y:0}"));
            }
        var hint = GameObject.Find("Game/TipText");
        if (hint != null && hint.activeInHierarchy && camera != null)
        {
            var p = camera.WorldToScreenPoint(hint.transform.position);
            sb.AppendLine(FormattableString.Invariant($"hint {p.x:0} {p.y:0}"));
        }
        return sb.AppendLine("end of screen").ToString();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf) continue;
            var p = path + "/" + child.name;
            var text = child.GetComponent<Text>()?.text ?? child.GetComponent<TMPro.TMP_Text>()?.text;
            if (text != null) sb.AppendLine($"  text {p}: {text.Replace("\n", "\\n")}");
            var button = child.GetComponent<Button>();
            if (button != null) sb.AppendLine($"  button {p}" + (button.interactable ? "" : " (off)"));
            var image = child.GetComponent<Image>();
            if (image != null && image.sprite != null) sb.AppendLine($"  image {p}: {image.sprite.name}");
            Describe(child, p, sb);
        }
    }
}
