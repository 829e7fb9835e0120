// The start: does the engine's part for the game's scripts in a console. It registers the scene list and the
// prefabs (what Unity loads from the editor's files), loads scene 0 and runs frames, reading one command per line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Run(Console.In);
        return 0;
    }

    /// <summary>Starts the game from scene 0 and runs the commands until `quit` or the end of the input.</summary>
    public static void Run(TextReader input)
    {
        Boot();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Command(line)) break;
        }
        if (!Engine.QuitRequested) Engine.Quit();
    }

    /// <summary>Registers what the editor's files would hold, loads scene 0 and runs its first frame.</summary>
    public static void Boot()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Runs one command; false once the game quits.</summary>
    public static bool Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1].Trim() : "";
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(arg)); break;
            case "wait": Engine.Seconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "click": if (Click(arg)) Engine.Frame(); else Console.WriteLine("no active, interactable button or toggle named " + arg); break;
            case "hold": Hold(arg); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Engine.Frames(2); break;
            case "tap":
                string[] xy = arg.Split(' ');
                Input.Tap(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
                Engine.Frames(2);
                break;
            case "swipe":
                float[] s = Array.ConvertAll(arg.Split(' '), v => float.Parse(v, CultureInfo.InvariantCulture));
                Input.Swipe(new Vector2(s[0], s[1]), new Vector2(s[2], s[3]));
                Engine.Frames(3);
                break;
            case "background": Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); break;
            case "foreground": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); Engine.Frame(); break;
            case "show": Console.Write(Show(arg)); break;
            case "quit": Engine.Quit(); return false;
            default: Console.WriteLine("unknown command: " + w[0] + " (frames N, wait S, click NAME [N], hold NAME S, key NAME, tap X Y, swipe X1 Y1 X2 Y2, background, foreground, show [NAME], quit)"); break;
        }
        return true;
    }

    /// <summary>Presses the active, interactable button or toggle whose GameObject is named so (the Nth of that name), as a tap on it would.</summary>
    public static bool Click(string name)
    {
        string[] nth = name.Split(' ');
        int skip = nth.Length == 2 ? int.Parse(nth[1]) - 1 : 0;
        name = nth[0];
        foreach (SceneData s in Engine.LoadedScenes.ToList())
            foreach (GameObject root in Engine.Roots(s).ToList())
                foreach (Selectable b in root.GetComponentsInChildren<Selectable>())
                {
                    if (b.gameObject.name != name || !b.IsActive() || !b.IsInteractable() || skip-- > 0) continue;
                    PointerEventData e = new PointerEventData(null) { position = b.transform.position };
                    foreach (IPointerDownHandler h in b.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
                    foreach (IPointerUpHandler h in b.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
                    if (b is Button) ((Button)b).OnPointerClick(e);
                    else if (b is Toggle) ((Toggle)b).OnPointerClick(e);
                    return true;
                }
        return false;
    }

    /// <summary>Holds a finger on the active object named so for S seconds, as a press there would: its pointer-down handlers,
    /// the frames, then its pointer-up handlers.</summary>
    static void Hold(string arg)
    {
        string[] w = arg.Split(' ');
        GameObject held = GameObject.Find(w[0]);
        if (held == null) { Console.WriteLine("no active object named " + w[0]); return; }
        PointerEventData e = new PointerEventData(null) { position = held.transform.position };
        ExecuteEvents.Execute(held, e, ExecuteEvents.pointerDownHandler);
        Engine.Seconds(float.Parse(w[1], CultureInfo.InvariantCulture));
        ExecuteEvents.Execute(held, e, ExecuteEvents.pointerUpHandler);
    }

    /// <summary>The active objects of the loaded scenes as a tree, with the text of each label, the material of a picture, the sounds that play and where the runner is (in place of the screen).</summary>
    public static string Show(string name)
    {
        StringBuilder b = new StringBuilder();
        foreach (SceneData s in Engine.LoadedScenes.ToList())
        {
            GameObject[] roots = Engine.Roots(s).Where(g => g.activeSelf).ToArray();
            if (roots.Length == 0) continue;
            if (name.Length == 0) b.AppendLine("scene " + s.name);
            foreach (GameObject g in roots) Tree(g, name.Length == 0 ? 1 : 0, name, b);
        }
        return b.ToString();
    }

    static void Tree(GameObject g, int depth, string only, StringBuilder b)
    {
        bool print = only.Length == 0 || g.name == only;
        if (print)
        {
            b.Append(new string(' ', depth * 2)).Append(g.name).Append(Describe(g)).AppendLine();
            only = "";
        }
        foreach (Transform child in g.transform)
            if (child.gameObject.activeSelf) Tree(child.gameObject, print ? depth + 1 : depth, only, b);
    }

    static string Describe(GameObject g)
    {
        StringBuilder d = new StringBuilder();
        Text text = g.GetComponent<Text>();
        if (text != null && text.enabled) d.Append(": \"").Append(text.text).Append('"');
        TMPro.TextMeshProUGUI tmp = g.GetComponent<TMPro.TextMeshProUGUI>();
        if (tmp != null && tmp.enabled) d.Append(": \"").Append(tmp.text).Append('"');
        Selectable sel = g.GetComponent<Selectable>();
        if (sel is Toggle) d.Append(" [toggle ").Append(((Toggle)sel).isOn ? "on" : "off").Append(']');
        else if (sel is Button) d.Append(" [button]");
        if (sel != null && !sel.interactable) d.Append(" (disabled)");
        Image image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null && image.sprite.name.Length > 0) d.Append(" <").Append(image.sprite.name).Append('>');
        if (image != null && image.enabled && image.material != null) d.Append(" [").Append(image.material.name).Append(']');
        AudioSource sound = g.GetComponent<AudioSource>();
        if (sound != null && sound.isPlaying) d.Append(" (playing)");
        if (g.GetComponent<CharacterController>() != null) d.Append(" at ").Append(g.transform.position.ToString("F1"));
        return d.ToString().Replace("\n", "\\n");
    }
}
