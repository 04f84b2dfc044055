/*
 * Runs the game from typed commands instead of a real engine loop. Main points the HSController
 * score URLs at a local ScoreServer, registers the scenes, loads the build index given as the
 * first argument, steps one frame and prints the screen. After that, each non-blank line from
 * standard input goes to Do, which turns it into simulated mouse or key input and runs frames, and
 * the screen is printed again. Find resolves slash paths to objects for both Do and the "type"
 * command. The loop ends at end of input or once Engine.quit is set.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host program: does the engine's part. It registers the scenes, runs the frames, takes the
/// player's mouse and keys as typed lines and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var server = new ScoreServer();
        HSController.addScoreURL = server.url + "addscore.php?";
        HSController.highscoreURL = server.url + "display.php?";
        Scenes.Register();
        // The optional argument is a build index from Scenes.Register. For example, 4 loads
        // "Level1", since Level(i) goes to index 4 + 2 * i.
        Engine.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        // One frame runs before the first print, so every loaded behaviour has had Start before
        // the screen is read.
        Engine.Step();
        Console.WriteLine(Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            try { Do(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("?? " + e.Message); }
            Console.WriteLine(Screen());
        }
        server.Stop();
    }

    public static void Run(float seconds)
    {
        // Steps until the elapsed frame time reaches seconds. The 1e-4 margin absorbs float drift,
        // so Run(0.2f) gives exactly ten 0.02 s frames rather than sometimes eleven.
        for (float t = 0; t < seconds - 1e-4f; t += Engine.step) Engine.Step();
    }

    /// <summary>Object names from a root joined by '/'; a number picks a child by its index.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // When several roots share a name, the one latest in the root list wins.
        var g = Engine.Roots.LastOrDefault(r => r.name == names[0]) ?? throw new ArgumentException("no object " + names[0]);
        foreach (var n in names.Skip(1))
        {
            var children = Enumerable.Range(0, g.transform.childCount).Select(g.transform.GetChild);
            // A numeric segment is always read as a child index, so "Timeline/3" is the fourth
            // slot even if a child is named "3". An index out of range throws
            // ArgumentOutOfRangeException, which is an ArgumentException and so is reported by
            // Main.
            g = (int.TryParse(n, out var i) ? g.transform.GetChild(i) : children.FirstOrDefault(c => c.name == n))?.gameObject ?? throw new ArgumentException("no object " + n + " in " + path);
        }
        return g;
    }

    static void Press(string button, Vector3 at)
    {
        // One frame runs with the button held and a second after release, so the press and the
        // release land in separate frames.
        Input.mousePosition = at;
        Input.Press(button);
        Engine.Step();
        Input.Release(button);
        Engine.Step();
    }

    public static void Do(string line)
    {
        // The line is split into at most three words, so "type" keeps spaces in its text. For
        // example, "type Canvas/Winmenu/name Ann Lee" gives words[2] = "Ann Lee". A missing word
        // raises IndexOutOfRangeException, which Main reports.
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Mouse positions are taken directly from transform positions, since Scenes places UI
        // elements in screen coordinates.
        Vector3 At(string path) => Find(path).transform.position;
        switch (words[0])
        {
            case "click": Press("mouse0", At(words[1])); break;
            case "rclick": Press("mouse1", At(words[1])); break;
            case "drag":
                // The target is resolved before the button goes down, so a bad path fails without
                // leaving mouse0 held.
                var to = At(words[2]);
                Input.mousePosition = At(words[1]);
                Input.Press("mouse0");
                Engine.Step();
                Input.mousePosition = to;
                // The mouse stays on the target for ten frames while the button is held.
                Run(0.2f);
                Input.Release("mouse0");
                Engine.Step();
                break;
            case "hover": Input.mousePosition = At(words[1]); break;
            // Keys are pressed at whatever position the mouse already has.
            case "key": Press(words[1], Input.mousePosition); break;
            case "type": Find(words[1]).GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : ""; break;
            case "wait": Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            default: throw new ArgumentException("commands: click, rclick, drag, hover, key, type, wait");
        }
        // Every command ends with one more frame before the screen is printed.
        Engine.Step();
    }

    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Math.Floor is used instead of an int cast so that negative positions round down. For
    /// example, x = -0.5 gives cell -1, not 0.
    /// </summary>
    static Vector3Int Cell(GameObject g) => new Vector3Int((int)Math.Floor(g.transform.position.x), (int)Math.Floor(g.transform.position.y), 0);

    /// <summary>The scene, the level's map with the initial of each sprite, the texts, and the cards in each row of images.</summary>
    public static string Screen()
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        var lines = new System.Collections.Generic.List<string> { $"== scene {scene.buildIndex} {scene.name}" };
        var objects = Engine.Objects();
        var sprites = objects.Where(g => g.GetComponent<SpriteRenderer>() is SpriteRenderer s && s.enabled && s.sprite != null).ToList();
        if (world.theWorld != null)
        {
            var w = world.theWorld;
            var b = w.myWorld.cellBounds;
            // Rows are printed from yMax - 1 down to yMin, so the top of the map comes first.
            for (int y = b.yMax - 1; y >= b.yMin; y--)
                lines.Add(new string(Enumerable.Range(b.xMin, b.xMax - b.xMin).Select(x =>
                {
                    var cell = new Vector3Int(x, y, 0);
                    // A visible sprite in the cell wins and shows the first letter of its sprite
                    // name, e.g. 'l' for "luna". Otherwise the cell shows '#' for a wall tile, '='
                    // for a semisolid tile, and '.' for anything else, including invisible and
                    // foes-only tiles. If several sprites share a cell, the last in object order
                    // is shown.
                    var s = sprites.LastOrDefault(g => Cell(g) == cell);
                    return s != null ? s.GetComponent<SpriteRenderer>().sprite.name[0] : w.myWorld.GetTile(cell) != null ? '#' : w.semisolid.GetTile(cell) != null ? '=' : '.';
                }).ToArray()));
            lines.AddRange(sprites.Select(g => $"{Path(g)} ({Cell(g).x},{Cell(g).y})"));
        }
        foreach (var g in objects)
        {
            // Takes the first text found among UGUI text, world-space TMP text and TextMesh. An
            // input field overrides it with its text in brackets.
            var text = g.GetComponent<TextMeshProUGUI>()?.text ?? g.GetComponent<TextMeshPro>()?.text ?? g.GetComponent<TextMesh>()?.text;
            if (g.GetComponent<TMP_InputField>() is TMP_InputField f) text = "[" + f.text + "]";
            if (!string.IsNullOrEmpty(text)) lines.Add(Path(g) + ": " + text.TrimEnd('\n').Replace("\n", " | "));
            // Lists the names of active children that show an image sprite. Examples are the
            // inventory cards or the timeline slots, printed as one row per parent.
            var cards = Enumerable.Range(0, g.transform.childCount).Select(g.transform.GetChild).Where(c => c.gameObject.activeSelf && c.GetComponent<Image>()?.sprite != null).ToList();
            if (cards.Count > 0) lines.Add(Path(g) + ": " + string.Join(" ", cards.Select(c => c.name)));
        }
        return string.Join("\n", lines);
    }
}
