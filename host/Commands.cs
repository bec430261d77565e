// The start, continued: the typed commands and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Scene
{
    /// <summary>
    /// Set only by the "quit" command; Program stops reading input once it is true.
    /// </summary>
    public bool Quit { get; private set; }

    /// <summary>
    /// Runs one typed command and returns what it prints.
    /// </summary>
    public string Command(string line)
    {
        // Only the first space splits, so "type Name some text" keeps "Name some text" whole as
        // rest; a blank line trims to "", which matches the empty case below.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        string output = string.Empty;
        switch (words[0].ToLowerInvariant())
        {
            // Only a first word of exactly "#" is a comment, so "# note" is skipped but "#note"
            // falls to unknown command.
            case "": case "#": return string.Empty;
            case "click":
                // Find throws ArgumentException when the path matches no object or several, and
                // Program prints that as an error; a false Click still steps a frame below.
                if (!Engine.Click(Find(rest).GetComponent<Button>())) output = "not clickable: " + rest;
                break;
            case "toggle":
                if (!Engine.ClickToggle(Find(rest).GetComponent<Toggle>())) output = "not clickable: " + rest;
                break;
            case "type":
                var parts = rest.Split(' ', 2);
                // The first word after "type" is the object path and everything after it is the
                // text; with no text, an empty string is typed.
                Engine.TypeText(Find(parts[0]).GetComponent<InputField>(), parts.Length > 1 ? parts[1] : string.Empty);
                break;
            case "down": case "drag": case "up": case "tap":
                Pointer(words[0].ToLowerInvariant(), rest);
                break;
            case "key":
                // Names are matched ignoring case; an unknown key name throws ArgumentException,
                // which Program catches.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "wait":
                // Runs the given seconds itself and returns early, so no extra Engine.Step
                // follows; a bad number throws FormatException.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return string.Empty;
            case "pause":
                Engine.SendApplicationPause(true);
                break;
            case "resume":
                Engine.SendApplicationPause(false);
                break;
            case "quit":
                Engine.SendApplicationQuit();
                Quit = true;
                return string.Empty;
            case "show":
                // Returns before Engine.Step, so looking at the screen never advances the game.
                return Show();
            default:
                return "unknown command: " + line;
        }
        // Reached only by click, toggle, type, pointer, key, pause and resume, which each get one
        // frame; wait, quit, show, blank and unknown lines return before it.
        Engine.Step();
        return output;
    }

    void Pointer(string kind, string position)
    {
        // Expects world coordinates "x y"; a missing y makes xy[1] throw IndexOutOfRangeException,
        // which Program catches.
        var xy = position.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        // PointerEventData wants screen pixels, so the world point goes through the main camera
        // first.
        var screen = Camera.main.WorldToScreenPoint(new Vector3(xy[0], xy[1], 0));
        var data = new PointerEventData(null) { pointerId = 0, position = new Vector2(screen.x, screen.y) };
        var input = Get<InputHandler>();
        // A tap sends down and then up with the same data, with no drag between them.
        if (kind == "down" || kind == "tap") input.OnPointerDown(data);
        if (kind == "drag") input.OnDrag(data);
        if (kind == "up" || kind == "tap") input.OnPointerUp(data);
    }

    /// <summary>
    /// The object whose path is PATH or ends with /PATH.
    /// </summary>
    public GameObject Find(string path)
    {
        // A path matches as a whole or as a suffix after a slash, so "shop_Btn" finds
        // "Canvas/Main/shop_Btn" but "hop_Btn" does not.
        var found = Engine.AllObjects.Where(o => { var p = PathOf(o); return p == path || p.EndsWith("/" + path); }).ToList();
        if (found.Count == 1) return found[0];
        // A name shared by many objects, such as a button's "Text", lists every match, so the
        // caller must give more of the path.
        throw new ArgumentException(found.Count == 0 ? "no object " + path : "several objects " + path + ": " + string.Join(", ", found.Select(PathOf)));
    }

    public static string PathOf(GameObject go)
    {
        var names = new List<string>();
        // Inserting at the front while walking up to the root yields root-first names, as in
        // "Canvas/Main/shop_Btn".
        for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    static bool Visible(Component c)
    {
        if (!c.gameObject.activeInHierarchy) return false;
        // Checks the component's own object and each ancestor, so a CanvasGroup at alpha 0 or a
        // disabled Canvas anywhere above hides it.
        for (var t = c.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return false;
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }

    /// <summary>
    /// The visible panels under the canvas, each visible Text with its path, then the world objects with their positions.
    /// </summary>
    public string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("screen: " + ui.whichGuiIsOpen);
        // Only direct children of the canvas count as panels, such as the GUI roots and
        // TutorialHole.
        sb.AppendLine("panels: " + string.Join(", ", Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i)).Where(Visible).Select(t => t.name)));
        foreach (var text in Engine.AllObjects.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && Visible(t) && !string.IsNullOrEmpty(t.text)))
        {
            // The \r is removed first, so "\r\n" turns into a single " | " and each text stays on
            // one output line.
            sb.AppendLine("text " + PathOf(text.gameObject) + ": " + text.text.Replace("\r", string.Empty).Replace("\n", " | "));
        }
        // A cell holding both a machine and a present prints both lines.
        foreach (var cell in GridController.grid.Values)
        {
            if (cell.currentMachine != null)
                sb.AppendLine("machine " + cell.id + " level " + cell.currentMachine.GetIntID() + " at " + Where(cell.currentMachine.transform));
            if (cell.currentPresent != null)
                sb.AppendLine("present " + cell.id + " level " + cell.currentPresent.GetIntID() + " at " + Where(cell.currentPresent.transform));
        }
        foreach (var truck in Engine.AllObjects.Select(o => o.GetComponent<Truck>()).Where(t => t != null && t.gameObject.activeInHierarchy))
        {
            sb.AppendLine("truck " + truck.name + " at " + Where(truck.transform));
        }
        var gift = Get<ExtraGiftManager>().extraGiftGameObject;
        if (gift.activeInHierarchy) sb.AppendLine("gift at " + Where(gift.transform));
        return sb.ToString();
    }

    static string Where(Transform t)
    {
        // The invariant culture keeps a dot as the decimal mark, so (3, 7.5) prints as "(3.00,
        // 7.50)" on any locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", t.position.x, t.position.y);
    }
}
