// The typed commands: what a player's taps and keys, and the physics engine, would send the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>
    /// Printed for an unknown verb, and by the catch below when a command is given too few
    /// arguments.
    /// </summary>
    const string Help = "commands: load SCENE | wait SECONDS | key KEY | hold KEY | release KEY | click PATH | send PATH METHOD [ARG]"
        + " | hover PATH on|off | move PATH X Y [ANGLE] | touch PATH OTHER [SPEED] | untouch PATH | trigger PATH OTHER"
        + " | suspend | show [PATH] | prefs | quit";

    /// Runs one command line; false when the run ends.
    public static bool Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the empty
        // pieces between repeated spaces, so "move  Car 1 2" gives the four tokens move, Car, 1,
        // 2.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without an echo, and the run goes on.
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        Console.WriteLine("> " + line.Trim());
        try
        {
            // Each verb reads its arguments by index, so a missing argument throws
            // IndexOutOfRangeException and the catch prints the help text instead of a message.
            // Most verbs then advance frames so the game can react before the next line is read.
            switch (a[0])
            {
                case "load": Application.LoadLevel(a[1]); Frames(2); break;
                case "wait": Host.Run(Num(a[1])); break;
                case "key": Host.Press(Key(a[1])); Frames(1); break;
                case "hold": Host.KeyDown(Key(a[1])); Frames(1); break;
                case "release": Host.KeyUp(Key(a[1])); Frames(1); break;
                // Press, release and then click, in that order, so a handler that tracks the
                // pressed state sees a whole tap before OnClick arrives.
                case "click":
                    GameObject b = Obj(a[1]);
                    b.SendMessage("OnPress", true);
                    b.SendMessage("OnPress", false);
                    b.SendMessage("OnClick");
                    Frames(1);
                    break;
                // The words after METHOD are joined again with single spaces, so "send Car SetName
                // big red" passes the one argument "big red", typed by Arg; with no words, null is
                // sent.
                case "send": Obj(a[1]).SendMessage(a[2], a.Length > 3 ? Arg(string.Join(" ", a.Skip(3))) : null); Frames(1); break;
                // Any word other than exactly "on" sends false.
                case "hover": Obj(a[1]).SendMessage("OnHover", a[2] == "on"); Frames(1); break;
                case "move":
                    Transform t = Obj(a[1]).transform;
                    // Only x and y are set and z is kept; the optional ANGLE is in degrees around
                    // the z axis.
                    t.position = new Vector3(Num(a[2]), Num(a[3]), t.position.z);
                    if (a.Length > 4) t.rotation = Quaternion.Euler(0, 0, Num(a[4]));
                    Frames(2); // at least one physics step sees it
                    break;
                // SPEED defaults to 0 when it is left out.
                case "touch": Touch(Obj(a[1]), Obj(a[2]), a.Length > 3 ? Num(a[3]) : 0f); Frames(1); break;
                case "untouch":
                    // Every Contact on the object first reports OnCollisionExit and is then
                    // removed at once, so its FixedUpdate sends no further OnCollisionStay.
                    foreach (Contact c in Obj(a[1]).GetComponents<Contact>()) { c.Send("OnCollisionExit"); Object.DestroyImmediate(c); }
                    Frames(2); // at least one physics step sees it
                    break;
                case "trigger": Obj(a[1]).SendMessage("OnTriggerEnter", Collider(Obj(a[2]))); Frames(1); break;
                case "suspend":
                    // Every active object is sent pause true, then all are sent pause false; the
                    // list is built again for each pass, so objects that change state during the
                    // first pass are seen as they are in the second.
                    foreach (bool pause in new[] { true, false })
                        foreach (GameObject g in Host.Objects.Where(g => g.activeInHierarchy).ToList()) g.SendMessage("OnApplicationPause", pause);
                    Frames(1);
                    break;
                case "show":
                    // With a PATH, Find is tried first, and Obj is reached only when Find returns
                    // null, which makes it throw "no object". Without a PATH, every active root
                    // object is shown.
                    IEnumerable<GameObject> roots = a.Length > 1 ? new[] { Find(a[1]) ?? Obj(a[1]) } : Host.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy);
                    foreach (GameObject g in roots.ToList())
                        if (g.activeInHierarchy) Show(g.transform, 0); else Console.WriteLine(g.name + " (inactive)");
                    break;
                case "prefs":
                    // One line per entry, split on tabs: the first field is shown as the key and
                    // the last as the value. When the file is missing, nothing is printed.
                    string file = Path.Combine(Host.DataPath, "PlayerPrefs.txt");
                    foreach (string p in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    {
                        string[] kv = p.Split('\t');
                        string v = kv[kv.Length - 1];
                        // Long values are cut: a value of 350 characters shows its first 200
                        // characters followed by "... (350 chars)".
                        Console.WriteLine("  " + kv[0] + " = " + (v.Length > 200 ? v.Substring(0, 200) + "... (" + v.Length + " chars)" : v));
                    }
                    break;
                case "quit": Host.Quit(); return false;
                default: Console.WriteLine(Help); break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            // OutOfMemoryException is not caught; every other error is printed after "!" and the
            // run continues.
            Console.WriteLine("! " + (e is IndexOutOfRangeException ? Help : e.Message));
        }
        // The run also ends when a quit was requested while the command ran, for instance during
        // its frames.
        return !Host.QuitRequested;
    }

    /// <summary>
    /// Stops early once a quit is requested.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n && !Host.QuitRequested; i++) Host.Frame(); }

    /// <summary>
    /// The invariant culture means "1.5" parses with a dot whatever the machine's locale is.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// The match is case-insensitive, so "space" gives KeyCode.Space.
    /// </summary>
    static KeyCode Key(string s) { return Enum.Parse<KeyCode>(s, true); }

    /// PATH: an object's name, or names joined with '/' (the last ones of its chain of parents); active objects
    /// first, then inactive ones of the scene (prefabs are not in the scene).
    public static GameObject Find(string path)
    {
        // The last name is checked against the object, the one before it against its parent, and
        // so on upward. "Settings/SettingsPanel" therefore matches a SettingsPanel whose parent is
        // Settings, whatever lies above Settings.
        string[] names = path.Split('/');
        Func<GameObject, bool> match = g =>
        {
            Transform t = g.transform;
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != names[i]) return false;
            return true;
        };
        // Only objects whose root object is also in Host.Objects are searched.
        var live = new HashSet<GameObject>(Host.Objects);
        var all = live.Where(g => live.Contains(g.transform.root.gameObject)).ToList();
        // The first active match wins; failing that, the first match in any state; and null when
        // nothing matches.
        return all.FirstOrDefault(g => g.activeInHierarchy && match(g)) ?? all.FirstOrDefault(match);
    }

    static GameObject Obj(string path)
    {
        GameObject g = Find(path);
        if (g == null) throw new ArgumentException("no object " + path);
        // An inactive object is still returned; only a warning is printed.
        if (!g.activeInHierarchy) Console.WriteLine("! " + path + " is inactive");
        return g;
    }

    /// ARG: an object when the path finds one, else an int, float, bool or the text
    static object Arg(string s)
    {
        // The order matters: a string that names an object wins, so "3" gives an object named 3 if
        // one exists, else the int 3. "2.5" gives a float and "true" gives a bool.
        GameObject g = Find(s);
        if (g != null) return g;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(s, out bool b)) return b;
        return s;
    }

    static Collider Collider(GameObject g)
    {
        // The ArgumentException carries the object's name and is printed by Run's catch.
        return g.GetComponent<Collider>() ?? throw new ArgumentException(g.name + " has no collider");
    }

    // a contact as the physics engine reports it: to the object and to its rigidbody's object, then every fixed step
    static void Touch(GameObject g, GameObject other, float speed)
    {
        // Both colliders are looked up before anything is added, so a missing collider leaves g
        // unchanged.
        Collider mine = Collider(g), theirs = Collider(other);
        var c = g.AddComponent<Contact>();
        // One contact point at g's position with an upward normal, and a relative velocity of
        // SPEED straight up.
        c.collision = new Collision(theirs, new Vector3(0, speed, 0), new[] { new ContactPoint(mine, theirs, g.transform.position, Vector3.up) });
        c.targets.Add(g);
        // This runs only when g has no Rigidbody of its own. It starts at g and walks up the
        // parents, adding the first object that has a Rigidbody as a second target.
        for (Transform t = g.transform; t != null && g.GetComponent<Rigidbody>() == null; t = t.parent)
            if (t.GetComponent<Rigidbody>() != null) { c.targets.Add(t.gameObject); break; }
        // Enter is sent at once; the Contact's FixedUpdate then sends Stay on each fixed step.
        c.Send("OnCollisionEnter");
    }

    /// <summary>
    /// Six lowercase hex digits, with alpha ignored: (1, 0.5, 0) gives 255, 128 (127.5 rounds to
    /// even) and 0, so "ff8000".
    /// </summary>
    static string ColorHex(Color c) { return string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(v * 255)).ToString("x2"))); }

    /// <summary>
    /// At most one decimal, with trailing zeros dropped: (2.5, 0, -1) prints as "(2.5,0,-1)".
    /// </summary>
    static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.#},{1:0.#},{2:0.#})", v.x, v.y, v.z); }

    /// <summary>
    /// Prints one line per active object, indented two spaces per level, then recurses into its
    /// children; inactive objects and everything under them print nothing.
    /// </summary>
    static void Show(Transform t, int depth)
    {
        GameObject g = t.gameObject;
        if (!g.activeInHierarchy) return;
        var parts = new List<string> { new string(' ', depth * 2) + g.name };
        if (g.tag != "Untagged") parts.Add("#" + g.tag);
        foreach (Component c in g.GetComponents<Component>())
        {
            // The suffix marks a disabled Behaviour, a widget colour other than white and a
            // non-zero widget depth. It is appended only to labels, sprites and the game's own
            // components.
            string off = (c is Behaviour bh && !bh.enabled ? " (off)" : "")
                + (c is UIWidget w && ColorHex(w.color) != "ffffff" ? " color=" + ColorHex(w.color) : "") + (c is UIWidget d && d.depth != 0 ? " depth=" + d.depth : "");
            // Only the first matching branch adds a part for a component. Label text is quoted
            // with its newlines written as \n, and fill is shown only when the sprite is a
            // UIFilledSprite.
            if (c is UILabel l) parts.Add("\"" + (l.text ?? "").Replace("\n", "\\n") + "\"" + off);
            else if (c is UISprite s) parts.Add("sprite=" + s.spriteName + (c is UIFilledSprite fs ? " fill=" + fs.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "")
                + (s.alpha < 1f ? " alpha=" + s.alpha.ToString("0.##", CultureInfo.InvariantCulture) : "") + off);
            else if (c is UISlider sl) parts.Add("slider=" + sl.sliderValue.ToString("0.##", CultureInfo.InvariantCulture));
            else if (c is UICheckbox cb) parts.Add(cb.isChecked ? "[x]" : "[ ]");
            else if (c is AudioSource au && au.clip != null) parts.Add("~" + au.clip.name + (au.isPlaying ? " playing" : " stopped"));
            else if (c is Rigidbody rb && (rb.appliedTorque != Vector3.zero || rb.appliedForce != Vector3.zero))
                parts.Add("torque=" + V(rb.appliedTorque) + " force=" + V(rb.appliedForce));
            else if (c is GameManager gm) parts.Add("state=" + (gm.State == null ? "none" : gm.State.GetType().Name) + (gm.IsPause ? " paused" : ""));
            else if (c.GetType().Assembly == W.Game && c.GetType().Name != g.name) parts.Add("<" + c.GetType().Name + ">" + off);
        }
        Console.WriteLine(string.Join(" ", parts));
        foreach (Transform child in t) Show(child, depth + 1);
    }
}

/// A contact the host keeps up: OnCollisionStay every fixed step until untouch.
class Contact : MonoBehaviour
{
    public Collision collision;
    public List<GameObject> targets = new List<GameObject>();

    public void Send(string message)
    {
        // The bool test on g skips targets that have been destroyed since the contact began.
        foreach (GameObject g in targets) if (g) g.SendMessage(message, collision);
    }

    /// <summary>
    /// Runs on each fixed step while the component exists; untouch destroys it.
    /// </summary>
    void FixedUpdate() { Send("OnCollisionStay"); }
}
