using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The stand-in player: does the engine's part for the game's scripts. It registers the scenes,
/// loads scene 0, runs frames, feeds the commands' input and prints the screen.
/// </summary>
public class GamePlayer
{
    public GamePlayer(string url)
    {
        Engine.Reset();
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        if (!string.IsNullOrEmpty(seed))
            UnityEngine.Random.InitState(int.Parse(seed));
        Scenes.Register(url);
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command (type, send, drag, tap, wait) and returns the screen after it.
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "type":
                InputField field = Find(words[1]).GetComponent<InputField>();
                Engine.Frame(() => field.text = words.Length > 2 ? words[2] : "");
                Engine.Frame();
                break;
            case "send":
                GameObject target = Find(words[1]);
                // As the engine, a button that is not interactable or not shown takes no click.
                Button button = target.GetComponent<Button>();
                if (button != null && (!button.interactable || !target.activeInHierarchy))
                    return words[1] + (target.activeInHierarchy ? " is disabled\n" : " is hidden\n") + Screen();
                Engine.Frame(Send(target, words[2].Split(' ', 2)));
                Engine.Frame();
                break;
            case "drag":
                Vector3[] points = line.Trim().Split(' ').Skip(1).Select(Point).ToArray();
                foreach (Vector3 p in points)
                {
                    Input.SetMouse(true, p);
                    Engine.Frame();
                }
                Input.SetMouse(false, points[points.Length - 1]);
                Engine.Frame();
                break;
            case "tap":
                Input.SetMouse(true, Point(words[1]));
                Engine.Frame();
                Input.SetMouse(false, Point(words[1]));
                Engine.Frame();
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        return Screen();
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
            Engine.Frame();
    }

    static Vector3 Point(string xy)
    {
        string[] v = xy.Split(',');
        return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), 0);
    }

    /// <summary>
    /// The object of that name, an active one first.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject[] found = Engine.SceneObjects.Where(o => o.name == name).ToArray();
        GameObject go = found.FirstOrDefault(o => o.activeInHierarchy) ?? found.FirstOrDefault();
        if (go == null)
            throw new ArgumentException("no object " + name);
        return go;
    }

    /// <summary>
    /// What a button, slider, toggle or dropdown does: calls that public method on a component of
    /// the object (or on the object, as SetActive), else of its nearest parent that has it, the
    /// argument converted to its parameter type.
    /// </summary>
    static Action Send(GameObject go, string[] call)
    {
        // Overloads taking a string come last, so "3" calls LoadLevel(int).
        var methods = go.GetComponents<Component>().Append<object>(go).SelectMany(c => c.GetType().GetMethods().Select(m => (c, m)))
            .Where(x => x.m.Name == call[0] && x.m.GetParameters().Length == call.Length - 1)
            .OrderBy(x => call.Length > 1 && x.m.GetParameters()[0].ParameterType == typeof(string));
        foreach (var (c, m) in methods)
        {
            object[] args = new object[call.Length - 1];
            try
            {
                if (call.Length > 1)
                    args[0] = Convert.ChangeType(call[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                continue;
            }
            return () => m.Invoke(c, args);
        }
        // A button's click calls a method of its canvas: the parents are looked up next.
        if (go.transform.parent != null)
            return Send(go.transform.parent.gameObject, call);
        throw new ArgumentException("no method " + call[0] + " on " + go.name);
    }

    /// <summary>
    /// The scene name, each active text and input field, the playing music, the effects heard,
    /// the shown editor cells and the board.
    /// </summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
        foreach (GameObject go in Engine.SceneObjects.Where(o => o.activeInHierarchy))
        {
            string root = go.transform.root.tag;
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && root != "Cube" && root != "Transfer")
                sb.Append("  ").Append(go.name).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
            InputField field = go.GetComponent<InputField>();
            if (field != null)
                sb.Append("  ").Append(go.name).Append(" [").Append(field.text).Append("]\n");
        }
        if (AudioManager.am)
        {
            foreach (AudioSource music in AudioManager.am.musics.Where(m => m.isPlaying))
                sb.Append("music: ").Append(music.name).Append(" volume ").Append(music.volume.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
            // An effect's blank clip ends once it has been heard.
            foreach (AudioSource effect in AudioManager.am.effects.Where(e => e.isPlaying))
            {
                sb.Append("effect: ").Append(effect.name).Append(" volume ").Append(effect.volume.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
                effect.Stop();
            }
        }
        // The level editor's panel, while shown: its shown cells by grid row, each its sprite's name.
        GameObject editor = Engine.SceneObjects.FirstOrDefault(o => o.name == "cubesEditorPanel" && o.activeInHierarchy);
        if (editor != null)
        {
            Transform t = editor.transform;
            var cells = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf)
                .Select(c => c.GetComponent<Image>().sprite?.name ?? "none");
            foreach (string[] row in cells.Chunk(editor.GetComponent<GridLayoutGroup>().constraintCount))
                sb.Append("editor  ").Append(string.Join("  ", row)).Append('\n');
        }
        var board = new[] { "Cube", "Block", "Drop" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .Concat(Engine.SceneObjects.Where(o => o.GetComponent<CubeEmptyScript>() != null))
            .GroupBy(o => (float)Math.Round(o.transform.position.y, 2)).OrderByDescending(g => g.Key);
        foreach (var row in board)
        {
            sb.Append("board");
            foreach (GameObject o in row.OrderBy(o => o.transform.position.x))
                sb.Append("  ").Append(Cell(o));
            sb.Append('\n');
        }
        return sb.ToString();
    }

    static string Cell(GameObject o)
    {
        Vector3 p = o.transform.position;
        string at = p.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + p.y.ToString("0.##", CultureInfo.InvariantCulture) + " ";
        if (o.CompareTag("Drop"))
            return at + "drop";
        if (o.CompareTag("Block"))
            return at + "block" + o.GetComponent<BlockScript>().layers;
        CubeScript cube = o.GetComponent<CubeScript>();
        if (cube == null)
            return at + "empty";
        return at + (cube.value > 0 ? cube.value.ToString() : cube.signal) + (o.transform.childCount > 0 && o.transform.GetChild(o.transform.childCount - 1).CompareTag("Indestructible") ? "*" : "");
    }
}
