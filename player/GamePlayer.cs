// Stands in for the Unity player: runs scenes frame by frame and feeds them typed input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns text commands into simulated input for the engine, one command per Run call, and prints
/// the active object tree as text for the show command.
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// Destination for command results and error messages; when it is null, the Out property writes
    /// to standard output instead.
    /// </summary>
    private readonly TextWriter output;

    /// <summary>
    /// The engine is reset and SceneBuilder.Build is registered before LoadScene(0), so that scene
    /// 0 is built from the code tables in SceneBuilder.
    /// </summary>
    public GamePlayer(TextWriter output = null)
    {
        this.output = output;
        Engine.Reset();
        Engine.SceneBuilder = SceneBuilder.Build;
        Engine.LoadScene(0);
        Engine.Frame(); // the first frame runs Start, as before any input on screen
    }

    private TextWriter Out
    {
        get { return output ?? Console.Out; }
    }

    public void Run(string line)
    {
        // Words are split on spaces with empty entries removed, so repeated spaces are harmless. A
        // blank line or a line whose first word starts with # does nothing.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#"))
            return;
        switch (a[0])
        {
            case "click":
                // Active prints why the button can't be used and returns null, and the command
                // then stops without advancing a frame. A click with no path throws on a[1], and
                // Main prints the exception and keeps reading.
                var button = Active<Button>(a[1]);
                if (button == null)
                    return;
                Engine.Starts();
                button.onClick.Invoke();
                Frames(1);
                break;
            case "slide":
                var slider = Active<Slider>(a[1]);
                if (slider == null)
                    return;
                Engine.Starts();
                // Number parses with the invariant culture, so "slide path 0.5" reads the same
                // under any system locale.
                slider.value = Number(a[2]);
                Frames(1);
                break;
            case "key":
                Input.SetKeyDown(Enum.Parse<KeyCode>(a[1]));
                Frames(1);
                break;
            case "touch":
                // Each finger takes four numbers: x, y, dx and dy. Integer division drops a
                // trailing incomplete group. For example, "touch 10 20 1 0 50 60 -1 0" has 9
                // words, so (9-1)/4 = 2 touches with fingerIds 0 and 1.
                var touches = new Touch[(a.Length - 1) / 4];
                for (int i = 0; i < touches.Length; i++)
                {
                    touches[i].fingerId = i;
                    touches[i].position = new Vector2(Number(a[i * 4 + 1]), Number(a[i * 4 + 2]));
                    touches[i].deltaPosition = new Vector2(Number(a[i * 4 + 3]), Number(a[i * 4 + 4]));
                }
                Input.SetTouches(touches);
                Frames(1);
                break;
            case "screen":
                Screen.SetResolution(int.Parse(a[1]), int.Parse(a[2]), false);
                Frames(1);
                break;
            case "wait":
                // Seconds are converted at 30 frames per second and rounded. For example, "wait 2"
                // runs 60 frames and "wait 0.5" runs 15.
                Frames((int)Math.Round(Number(a[1]) * 30));
                break;
            case "show":
                Out.Write(Show(a.Length > 1 ? a[1] : null));
                break;
            default:
                Out.WriteLine("unknown command: " + line);
                break;
        }
    }

    // A newly loaded scene gets its first frame (Start) before any more input, as on screen.
    private void Frames(int count)
    {
        // Stops early once a quit has been requested, so no frames run after Application.Quit.
        // Roots[0] must exist, and every scene in SceneBuilder has at least two roots.
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            GameObject first = Engine.Roots[0];
            Engine.Frame();
            if (!ReferenceEquals(first, Engine.Roots[0]))
                Engine.Frame();
        }
    }

    /// <summary>
    /// The checks run in order (path found, active in hierarchy, has the component), and only the
    /// first failure is printed.
    /// </summary>
    private T Active<T>(string path) where T : Component
    {
        GameObject go = Find(path);
        if (go == null)
            Out.WriteLine("unknown path: " + path);
        else if (!go.activeInHierarchy)
            Out.WriteLine("inactive: " + path);
        else if (go.GetComponent<T>() == null)
            Out.WriteLine("no " + typeof(T).Name + ": " + path);
        else
            return go.GetComponent<T>();
        return null;
    }

    /// <summary>
    /// The first segment matches a root by exact name, and the first match wins. Each later segment
    /// descends one level through Transform.Find, and a missing step anywhere gives null. For
    /// example, "GameManager/pnlTab1/btnBuild0" goes from the root to the panel and then to the
    /// button.
    /// </summary>
    public GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject go = Engine.Roots.FirstOrDefault(x => x.name == parts[0]);
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            Transform child = go.transform.Find(parts[i]);
            go = child == null ? null : child.gameObject;
        }
        return go;
    }

    // One line per object active in the hierarchy: its path and what is set on it.
    public string Show(string path = null)
    {
        var text = new StringBuilder();
        if (path == null)
        {
            foreach (GameObject root in Engine.Roots)
                Describe(root, root.name, text);
        }
        else if (Find(path) == null)
            text.AppendLine("unknown path: " + path);
        else if (!Find(path).activeInHierarchy)
            text.AppendLine("inactive: " + path);
        else
            Describe(Find(path), path, text);
        return text.ToString();
    }

    /// <summary>
    /// An inactive object prints nothing, and neither do any of its descendants. The other lines
    /// list only values that differ from their defaults.
    /// </summary>
    private static void Describe(GameObject go, string path, StringBuilder text)
    {
        if (!go.activeInHierarchy)
            return;
        text.Append(path);
        var label = go.GetComponent<Text>();
        if (label != null && !string.IsNullOrEmpty(label.text))
            text.Append(" text=\"" + label.text.Replace("\n", "\\n") + "\"");
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null)
            text.Append(" sprite=" + image.sprite.name);
        if (image != null && image.fillAmount != 1)
            text.Append(" fill=" + Format(image.fillAmount));
        var slider = go.GetComponent<Slider>();
        if (slider != null)
            text.Append(" value=" + Format(slider.value));
        Transform t = go.transform;
        Append(text, "pos", "0,0,0", t.localPosition.x, t.localPosition.y, t.localPosition.z);
        Append(text, "scale", "1,1,1", t.localScale.x, t.localScale.y, t.localScale.z);
        // Rotation uses world euler angles, while position and scale are local.
        Append(text, "rot", "0,0,0", t.eulerAngles.x, t.eulerAngles.y, t.eulerAngles.z);
        var camera = go.GetComponent<Camera>();
        if (camera != null)
        {
            // The rect is always printed, because a null default never equals the joined text.
            Append(text, "rect", null, camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height);
            text.Append(camera.orthographic ? " size=" + Format(camera.orthographicSize) : " fov=" + Format(camera.fieldOfView));
        }
        var animator = go.GetComponent<Animator>();
        if (animator != null && animator.integers.Count > 0)
            text.Append(" anim=" + string.Join(",", animator.integers.Select(x => x.Key + ":" + x.Value)));
        if (animator != null && animator.triggers.Count > 0)
            text.Append(" trigger=" + animator.triggers.Last());
        var renderer = go.GetComponent<MeshRenderer>();
        if (renderer != null)
            Append(text, "offset", null, renderer.material.mainTextureOffset.x, renderer.material.mainTextureOffset.y);
        text.AppendLine();
        // Each child's path extends the parent's with "/", so a printed path can be passed back to
        // Find or to click.
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject child = t.GetChild(i).gameObject;
            Describe(child, path + "/" + child.name, text);
        }
    }

    /// <summary>
    /// Defaults are compared after formatting. For example, a position of (0, 0.0004, 0) formats to
    /// "0,0,0" and is left out.
    /// </summary>
    private static void Append(StringBuilder text, string name, string unset, params float[] values)
    {
        string value = string.Join(",", values.Select(Format));
        if (value != unset)
            text.Append(" " + name + "=" + value);
    }

    private static string Format(float value)
    {
        // Rounds to three decimals, and adding 0f turns -0 into +0, so "-0" never appears. The
        // "0.###" pattern drops trailing zeros: 1.23456 prints "1.235", 2.5 prints "2.5", and
        // -0.0001 prints "0".
        return ((float)Math.Round(value, 3) + 0f).ToString("0.###", CultureInfo.InvariantCulture);
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
