// The start: does Unity's part for the game in src/ and nothing of the game's. It registers the project's
// settings, assets and scenes (World.cs), boots the first scene and runs frames of 0.02 s as the typed
// commands on standard input ask (see README). Usage: dotnet run --project host [SAVE_FOLDER]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    const float Step = 0.02f;

    /// <summary>
    /// Order matters: World.Register must add the scenes before Engine.Boot, and one frame runs
    /// after boot so the first scene is live before any command is read. Main always returns 0.
    /// </summary>
    static int Main(string[] args)
    {
        // Invariant culture makes float parsing and printed numbers use '.' whatever the machine
        // locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // The save folder is the first argument, or "save" under the working directory, and is
        // made absolute before any game code reads it.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Screen.width = 720;
        Screen.height = 1280;
        World.Register();
        Engine.Boot();
        Engine.Frame(Step);
        string line;
        // The loop ends at end of input, or once Engine.Quitting is true, which is checked before
        // each read.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped with no echo and no frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Each command has its own catch, so a failing command prints its exception and the
            // next line is still read. Empty entries are dropped, so repeated spaces make no empty
            // arguments.
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        }
        return 0;
    }

    static void Frame() => Engine.Frame(Step);
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Coordinates are fractions of the 720×1280 screen: "0.5 0.25" gives pixel (360, 320).
    /// </summary>
    static void Mouse(string x, string y) => Input.mousePosition = new Vector3(F(x) * Screen.width, F(y) * Screen.height, 0);

    static void Run(string[] c)
    {
        string rest = string.Join(" ", c.Skip(1));
        // Commands that break out of the switch get one trailing frame; those that return run
        // their own frames or none.
        switch (c[0])
        {
            case "wait":
                // The 1e-4 slack stops float drift from adding a frame: "wait 0.1" runs at t = 0,
                // 0.02, 0.04, 0.06 and 0.08, five frames in all. It also stops early if the game
                // quits.
                for (float t = 0; t < F(c[1]) - 1e-4f && !Engine.Quitting; t += Step) Frame();
                return;
            case "click":
                Find(c[1]).SendMessage("OnClick");
                break;
            case "down": case "move": case "up":
                Mouse(c[1], c[2]);
                if (c[0] != "move") Input.SetMouseButton(0, c[0] == "down");
                break;
            case "flick":
                Mouse(c[1], c[2]); Input.SetMouseButton(0, true); Frame();
                // The button is held while y moves in five equal steps from c[2] to c[3] with x
                // fixed, one frame each. "flick 0.5 0.1 0.6" visits y 0.2, 0.3, 0.4, 0.5 and 0.6,
                // and the trailing frame sees the release.
                for (int i = 1; i <= 5; i++) { Mouse(c[1], (F(c[2]) + (F(c[3]) - F(c[2])) * i / 5).ToString(CultureInfo.InvariantCulture)); Frame(); }
                Input.SetMouseButton(0, false);
                break;
            case "key":
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), c[1], true));
                break;
            case "pause":
                Engine.ApplicationPause(true); Frame(); Engine.ApplicationPause(false);
                break;
            case "gui":
                // A last token counts as the number passed to GUI.Press only when at least two
                // words follow the command: "gui Next 2" presses "Next" with 2, but "gui 3"
                // presses the label "3" with 1.
                bool counted = c.Length > 2 && int.TryParse(c[c.Length - 1], out _);
                int n = counted ? int.Parse(c[c.Length - 1]) : 1;
                string label = counted ? string.Join(" ", c.Skip(1).Take(c.Length - 2)) : rest;
                GUI.Press(label, n); Frame();
                // A press still pending after the frame is cleared with Press(null) and reported
                // as unmatched.
                if (GUI.Pressing) { GUI.Press(null); Console.WriteLine("no IMGUI button " + label); }
                return;
            case "slide":
                GameObject go = Find(c[1]);
                UIScrollView view = go.GetComponent<UIScrollView>();
                // On a scroll view the value goes to its horizontal scroll bar, otherwise to the
                // object's own UIProgressBar. The matching onDragFinished then runs as if a drag
                // had ended.
                UIProgressBar bar = view != null ? view.horizontalScrollBar : go.GetComponent<UIProgressBar>();
                bar.value = F(c[2]);
                if (view != null) view.onDragFinished?.Invoke(); else bar.onDragFinished?.Invoke();
                break;
            case "call":
                Call(Find(c[1]), c[2], c[3], c.Skip(4).ToArray());
                break;
            case "show":
                Show(c.Length > 1 ? Find(c[1]).transform : null);
                return;
            case "quit":
                // Main's loop checks this flag before reading the next line, so nothing after quit
                // runs.
                Engine.Quitting = true;
                return;
            default:
                Console.WriteLine("unknown command " + c[0]);
                return;
        }
        Frame();
    }

    /// <summary>The active object at the path; where siblings share a name, the active one is taken.</summary>
    static GameObject Find(string path)
    {
        // Roots are tried in Engine.Roots order and the first full match wins. No match throws
        // ArgumentException naming the path.
        string[] names = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        Transform found = Engine.Roots.Select(r => Find(r.transform, names, 0)).FirstOrDefault(t => t != null);
        if (found == null) throw new ArgumentException("no active object " + path);
        return found.gameObject;
    }

    /// <summary>
    /// Depth-first: a node must match its segment and be active in the hierarchy, or its whole
    /// branch is skipped and the next sibling is tried.
    /// </summary>
    static Transform Find(Transform t, string[] names, int i)
    {
        if (t.name != names[i] || !t.gameObject.activeInHierarchy) return null;
        if (i == names.Length - 1) return t;
        for (int c = 0; c < t.childCount; c++)
            if (Find(t.GetChild(c), names, i + 1) is Transform found) return found;
        return null;
    }

    static void Call(GameObject go, string component, string method, string[] args)
    {
        // The component is matched by simple type name, and the method by name and parameter
        // count, taking the first found. If either lookup finds nothing, First throws.
        MonoBehaviour target = go.GetComponents<MonoBehaviour>().First(m => m.GetType().Name == component);
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == method && x.GetParameters().Length == args.Length);
        // Each string argument is converted to its parameter type with invariant culture, so "1.5"
        // works for a float.
        object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result = m.Invoke(m.IsStatic ? null : target, values);
        if (m.ReturnType != typeof(void)) Console.WriteLine(result);
    }

    static void Show(Transform root)
    {
        foreach (GameObject go in root == null ? Engine.Roots.ToArray() : new[] { root.gameObject }) Show(go.transform, go.name);
        foreach (string gui in GUI.Lines) Console.WriteLine("gui: " + gui);
    }

    static void Show(Transform t, string path)
    {
        // Inactive objects are left out, along with everything under them.
        if (!t.gameObject.activeInHierarchy) return;
        string info = "";
        if (t.GetComponent<UILabel>() is UILabel label) info += " label=\"" + label.text + "\"";
        if (t.GetComponent<UISprite>() is UISprite sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) info += " sprite=" + sprite.spriteName;
        NumberAtlas number = t.GetComponent<NumberAtlas>();
        // A NumberAtlas replaces any label or sprite info with its number, and the loop below then
        // skips its digit children.
        if (number != null) info = " number=" + number.Number;
        if (t.GetComponent<UIEventListener>() is UIEventListener listener && listener.onClick != null) info += " [click]";
        // Nodes with nothing to report are printed only as leaves, but their children are still
        // walked.
        if (info.Length > 0 || t.childCount == 0) Console.WriteLine(path + info);
        for (int i = 0; number == null && i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
    }
}
