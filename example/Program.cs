// The start: loads the main scene as Unity would, then plays the game from typed commands, one a
// line on standard input. Each command but wait and look is followed by one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;

public static class Program
{
    public const string Help = "commands: wait S | key F1..F6 | press X Y | drag X Y | release | click NAME | type NAME TEXT | contact A B | notify N | look [NAME] | quit";

    public static void Main(string[] args)
    {
        Console.WriteLine(Help);
        Scenes.Start();
        // Stands in for the store's version check, which the scripts leave to the outside.
        int update = Array.IndexOf(args, "--update");
        if (update >= 0)
        {
            Menu_InitWaitForPlay.showPopUpUpdateDescription = update + 1 < args.Length ? args[update + 1] : "A new version is out";
            Menu_InitWaitForPlay.ShowPopUpUpdate = true;
        }
        string line;
        while (!Host.Quitted && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Host.LogException(e);
            }
        }
        if (!Host.Quitted)
            Run("quit");
    }

    /// <summary>
    /// Run takes one command line, does it, and for every command except wait, look and unknown
    /// words, ends by running exactly one Host.Frame.
    /// </summary>
    public static void Run(string line)
    {
        // Splitting drops empty entries, so runs of spaces count as one; a blank line or one whose
        // first word starts with # does nothing and runs no frame.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        // rest is everything after the first word with its inner spaces kept, so "click Play Game"
        // gives the name "Play Game", which a single word could not hold.
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (words[0])
        {
            // wait, look and the unknown-word case return early, so only the commands that break
            // out of the switch reach the frame below.
            case "wait":
                Host.Wait(Number(words[1]));
                return;
            case "look":
                Console.Write(Look(rest));
                return;
            case "quit":
                Application.Quit();
                break;
            case "key":
                // The key name is parsed without regard to case, so "key f3" gives KeyCode.F3; a
                // name that is not a KeyCode throws, and Main logs it and reads on.
                Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "press":
            case "drag":
                // press and drag make the same call: a drag is a press at a new point while the
                // finger is still down, with the movement seen on the next frame.
                Input.SetFinger(new Vector2(Number(words[1]), Number(words[2])), true);
                break;
            case "release":
                // The finger lifts at the last position Input reports, so a release never moves
                // it.
                Input.SetFinger(Input.mousePosition, false);
                break;
            case "click":
                Click(rest);
                break;
            case "type":
                // The text is rest with the field name cut off the front, so "type Field 12 3"
                // sets "12 3" on the object named Field.
                Type(words[1], rest.Substring(words[1].Length).Trim());
                break;
            case "contact":
                // Both objects are looked up first, so a missing one prints a message for each
                // name and no contact is made.
                GameObject a = Find(words[1]), b = Find(words[2]);
                if (a && b)
                    Host.Contact(a, b);
                break;
            case "notify":
                // N must parse as an int; it is passed on as the id of a clicked notification.
                Manager.Instance.RaiseNotificationClicked(int.Parse(words[1]));
                break;
            default:
                Console.WriteLine(Help);
                return;
        }
        Host.Frame();
    }

    /// <summary>
    /// The invariant culture makes "0.5" read the same on any machine locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>An active object by name, else by tag (so "Ball" is the ball whatever its skin).</summary>
    static GameObject Find(string name)
    {
        // An active object whose name matches exactly wins over one found by tag.
        GameObject g = Host.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name) ?? GameObject.FindWithTag(name);
        if (!g)
            Console.WriteLine("[host] no active " + name);
        return g;
    }

    /// <summary>A button or toggle by name or label. Raycast filters on it and on what lies over it are
    /// asked first; a valid one takes the click.</summary>
    static void Click(string name)
    {
        // LastOrDefault picks the last match in Host.Objects, and a match on either the object's
        // name or the text of its first child Text counts.
        GameObject target = Host.Objects.LastOrDefault(o => o.activeInHierarchy && (o.GetComponent<Button>() || o.GetComponent<Toggle>())
            && (o.name == name || (o.GetComponentInChildren<Text>() && o.GetComponentInChildren<Text>().text == name)));
        if (!target)
        {
            Console.WriteLine("[host] nothing to click named " + name);
            return;
        }
        // The point tested is the centre of the main camera's screen, not the button's own
        // rectangle. Every ICanvasRaycastFilter on the target and its children is asked, and the
        // first to answer true is reported and keeps the click from being delivered.
        Vector2 point = new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2);
        foreach (ICanvasRaycastFilter filter in target.GetComponentsInChildren<ICanvasRaycastFilter>())
            if (filter.IsRaycastLocationValid(point, Camera.main))
            {
                Console.WriteLine("[host] the click on " + name + " was taken by " + ((Component)filter).name);
                return;
            }
        Toggle toggle = target.GetComponent<Toggle>();
        Button button = target.GetComponent<Button>();
        // A toggle is checked first and flips whether or not it is interactable; only a button
        // needs interactable to fire onClick.
        if (toggle)
            toggle.isOn = !toggle.isOn;
        else if (button.interactable)
            button.onClick.Invoke();
        else
            Console.WriteLine("[host] " + name + " is not interactable");
    }

    static void Type(string name, string text)
    {
        GameObject target = Find(name);
        // A name that is not found (Find has already said so) or an object with no InputField
        // leaves the command with no effect.
        InputField field = target ? target.GetComponent<InputField>() : null;
        if (!field)
            return;
        // The text is set before onEndEdit is raised with the same string, so listeners that read
        // field.text or take the argument see the same value.
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    /// <summary>What a screen would show: each active object under NAME (all if none), with its
    /// position, scale, text and FSM state.</summary>
    public static string Look(string name)
    {
        var text = new StringBuilder();
        // The walk starts from active root objects only; an empty name shows every object,
        // otherwise only the named one and what lies under it.
        foreach (GameObject g in Host.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null))
            Describe(g.transform, "", name.Length == 0, name, text);
        return text.ToString();
    }

    static void Describe(Transform t, string path, bool show, string name, StringBuilder text)
    {
        // The path joins names with slashes, for example "Canvas/Win/Score".
        path += (path.Length > 0 ? "/" : "") + t.gameObject.name;
        // Once show is true it is passed down, so all active descendants of a matching object are
        // printed; inactive children and their subtrees are skipped.
        show |= t.gameObject.name == name;
        if (show)
        {
            text.Append(path).Append(" pos=").Append(t.position).Append(" scale=").Append(t.localScale);
            Text uiText = t.GetComponent<Text>();
            TMP_Text tmp = t.GetComponent<TMP_Text>();
            PlayMakerFSM fsm = t.GetComponent<PlayMakerFSM>();
            if (uiText)
                text.Append(" text=\"").Append(uiText.text).Append('"');
            // A disabled TMP text is left out; an object with both a Text and an enabled TMP text
            // prints two text fields.
            if (tmp && tmp.enabled)
                text.Append(" text=\"").Append(tmp.text).Append('"');
            if (fsm)
                text.Append(" state=").Append(fsm.ActiveStateName);
            text.Append('\n');
        }
        foreach (Transform child in t)
            if (child.gameObject.activeInHierarchy)
                Describe(child, path, show, name, text);
    }
}
