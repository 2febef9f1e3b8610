// The host: plays the Unity player's part. It builds the roots of each scene the game loads, steps frames,
// and reads typed commands from standard input, one a line (see README).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Cleared when the game quits or by the quit command; the loop tests it before reading each
    /// line.
    /// </summary>
    static bool running = true;

    public static void Main(string[] args)
    {
        // Lets the game's own quit stop the loop once the current command returns.
        Application.quitting += () => running = false;
        Scenes.Start(args.Length > 0 ? args[0] : "start_scene");
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces give no empty words: "drag  A/B 10 5" splits to drag, A/B, 10, 5.
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped as comments.
            if (a.Length == 0 || a[0].StartsWith("#")) continue;
            // A missing argument, a bad number or a path with no active object throws; the message
            // is printed after "! " and reading goes on.
            try { Run(a); }
            catch (Exception ex) { Console.WriteLine("! " + ex.Message); }
        }
        PlayerLoop.Reset();
    }

    static void Run(string[] a)
    {
        // Invariant culture, so "0.5" parses the same under any system locale.
        float F(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "frames": for (int i = 0; i < int.Parse(a[1]); i++) PlayerLoop.Step(); break;
            case "wait": Wait(F(1)); break;
            case "click": Console.WriteLine(Click(a[1]) ? "clicked " + a[1] : "! not clickable: " + a[1]); break;
            case "down": Pointer(a[1], (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e)); break;
            case "up": Pointer(a[1], (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e)); break;
            case "drag": Drag(a[1], F(2), F(3), true); break;
            case "hold": Drag(a[1], F(2), F(3), false); break;
            case "release": Release(a[1]); break;
            // The key must be a KeyCode member's exact name, or Enum.Parse throws and the error is
            // printed.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); PlayerLoop.Step(); break;
            case "tap": Input.Tap(new Vector3(F(1), F(2), 0)); PlayerLoop.Step(); PlayerLoop.Step(); break;
            case "swipe": Swipe(new Vector3(F(1), F(2), 0), new Vector3(F(3), F(4), 0)); break;
            case "pos": Console.WriteLine(Find(a[1]).transform.position); break;
            case "tree": Console.Write(Tree(a.Length > 1 ? a[1] : null)); break;
            case "scene": Console.WriteLine(SceneManager.GetActiveScene().name); break;
            case "quit": running = false; break;
            default: Console.WriteLine("! unknown command " + a[0]); break;
        }
    }

    /// <summary>Runs frames of 1/60 s until S seconds of frames have passed (paused game time still counts frames).</summary>
    public static void Wait(float seconds)
    {
        // The bound is recomputed each pass but stays the same: 0.5 s gives 30 frames, 0.01 s
        // rounds 0.6 up to 1, and 0.008 s rounds 0.48 down to 0.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) PlayerLoop.Step();
    }

    /// <summary>One finger: down at P, moved by D, lifted (map scrolling reads touches).</summary>
    public static void Swipe(Vector3 p, Vector3 d)
    {
        // All three phases are set before any frame runs; p = (100, 200) and d = (-50, 0) put
        // Moved and Ended at (50, 200).
        Input.SetTouch(p, TouchPhase.Began);
        Input.SetTouch(p + d, TouchPhase.Moved);
        Input.SetTouch(p + d, TouchPhase.Ended);
        for (int i = 0; i < 3; i++) PlayerLoop.Step();
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so a hidden object fails here as if it were absent.
    /// </summary>
    static GameObject Find(string path) => GameObject.Find(path) ?? throw new Exception("no active object at " + path);

    /// <summary>A tap on a Button: only if it is active, enabled and interactable.</summary>
    public static bool Click(string path)
    {
        Button b = Find(path).GetComponent<Button>();
        // Only the button's own state is checked, not whether a raycast would reach it; onClick is
        // invoked directly, outside the EventSystem.
        if (b == null || !b.isActiveAndEnabled || !b.interactable) return false;
        b.onClick.Invoke();
        return true;
    }

    static PointerEventData Event(GameObject g) => new PointerEventData(EventSystem.current) { position = g.transform.position, pressPosition = g.transform.position };

    public static void Pointer<T>(string path, Action<T, PointerEventData> call)
    {
        GameObject g = Find(path);
        PointerEventData e = Event(g);
        // Every component of type T on this object gets the same event; parents and children are
        // not searched.
        foreach (T h in g.GetComponents<T>()) call(h, e);
    }

    public static void Drag(string path, float dx, float dy, bool end)
    {
        GameObject g = Find(path);
        PointerEventData e = Event(g);
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        foreach (var h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        // One drag step: the delta is applied once, so drag handlers see the start position plus
        // (dx, dy).
        e.delta = new Vector2(dx, dy);
        e.position += e.delta;
        foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(e);
        // Release builds a new event at the object's position, so end handlers never see the
        // delta; hold leaves the drag open for a later release.
        if (end) Release(path);
    }

    public static void Release(string path)
    {
        GameObject g = Find(path);
        PointerEventData e = Event(g);
        foreach (var h in g.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
    }

    /// <summary>The active objects under PATH (every root if none), with texts, sprites and button states.</summary>
    public static string Tree(string path)
    {
        var sb = new StringBuilder();
        // With a path only that subtree is written; otherwise each root object, with its active
        // children.
        if (path != null) Write(Find(path).transform, 0, sb);
        else foreach (GameObject r in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null)) Write(r.transform, 0, sb);
        return sb.ToString();
    }

    static void Write(Transform t, int depth, StringBuilder sb)
    {
        // activeSelf is tested on each object, so an inactive object's whole subtree is left out.
        if (!t.gameObject.activeSelf) return;
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        Text text = t.GetComponent<Text>();
        if (text != null) sb.Append(" \"").Append(text.text).Append('"');
        Image img = t.GetComponent<Image>();
        if (img != null && img.sprite != null) sb.Append(" [").Append(img.sprite.name).Append(']');
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null) sb.Append(" [").Append(sr.sprite.name).Append(']');
        Button b = t.GetComponent<Button>();
        // "off" means the component is disabled or not interactable.
        if (b != null) sb.Append(b.enabled && b.interactable ? " (button)" : " (button off)");
        sb.Append('\n');
        // Children are written in sibling order, two spaces deeper at each level.
        foreach (Transform c in t) Write(c, depth + 1, sb);
    }
}
