using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host's typed commands: what a player does, and what the player sees.
public class Commands
{
    int errorsShown;

    public void Boot()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.Boot);
        Engine.Frames(2);
    }

    public string Run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        string result;
        try { result = Execute(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : ""); }
        catch (Exception e) { result = "error: " + e.Message; }
        var errors = Engine.Errors.Skip(errorsShown).Select(e => "exception: " + e.GetType().Name + ": " + e.Message).ToList();
        errorsShown = Engine.Errors.Count;
        errors.Insert(0, result);
        return string.Join(Environment.NewLine, errors.Where(s => s.Length > 0));
    }

    string Execute(string command, string arg, string rest)
    {
        switch (command)
        {
            case "frames": Engine.Frames(int.Parse(arg)); return "";
            case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
            case "click": return Click(Find(arg));
            case "toggle": Find(arg).GetComponent<Toggle>().isOn = rest == "on"; Engine.Frames(1); return "";
            case "type": Find(arg).GetComponent<InputField>().Type(rest); Engine.Frames(1); return "";
            case "pad": return Pad(arg);
            case "screen": return Screen();
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; Engine.Frames(1); return "";
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; Engine.Frames(1); return "";
            case "days": WebAccount.WebAccount.PassDays(int.Parse(arg)); Engine.Frames(1); return "";
            case "pause": Engine.Pause(true); return "";
            case "resume": Engine.Pause(false); Engine.Frames(1); return "";
            case "tap": return Tap();
            case "steer": return Steer(arg);
            case "quit": Application.Quit(); return "bye";
            default: return "unknown command: " + command;
        }
    }

    public static GameObject Find(string path)
    {
        var parts = path.Split(new[] { '/' }, 2);
        foreach (var go in Engine.LiveObjects())
        {
            if (go.transform.parent != null || go.name != parts[0]) continue;
            var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        throw new ArgumentException("no active object at " + path);
    }

    static string Click(GameObject go)
    {
        // A touch: it reaches the object only where the screen takes touches (canvas groups, raycasters).
        bool clicked = EventSystem.current.Click(go);
        Engine.Frames(1);
        return clicked ? "" : "nothing to click at " + PathOf(go.transform);
    }

    // A pad press: the button is down for one frame (the game's PadController reads it), and the input
    // module sends the move or submit to the focused object, as Unity's does for the pad.
    static string Pad(string button)
    {
        var system = EventSystem.current;
        KeyCode key;
        switch (button)
        {
            case "left": key = KeyCode.LeftArrow; system.Move(MoveDirection.Left); break;
            case "right": key = KeyCode.RightArrow; system.Move(MoveDirection.Right); break;
            case "up": key = KeyCode.UpArrow; system.Move(MoveDirection.Up); break;
            case "down": key = KeyCode.DownArrow; system.Move(MoveDirection.Down); break;
            case "submit": key = KeyCode.JoystickButton0; system.Submit(); break;
            case "back": key = KeyCode.JoystickButton1; break;
            default: return "unknown pad button: " + button;
        }
        Input.SetKey(key, true);
        Engine.Frames(1);
        Input.SetKey(key, false);
        var selected = system.currentSelectedGameObject;
        return "selected: " + (selected == null ? "none" : PathOf(selected.transform));
    }

    // A touch on the screen, off the buttons, for one frame: it starts a ride, or skips the after-screen's count.
    static string Tap()
    {
        Input.SetMouseButton(0, true);
        Engine.Frames(1);
        Input.SetMouseButton(0, false);
        return "";
    }

    // Holds the arrow key that steers the car (left or right), or releases it (none), until the next steer.
    static string Steer(string side)
    {
        if (side != "left" && side != "right" && side != "none") return "unknown side: " + side;
        Input.SetKey(KeyCode.LeftArrow, side == "left");
        Input.SetKey(KeyCode.RightArrow, side == "right");
        return "";
    }

    // What the player sees: the active, visible texts by object path.
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.Append("[" + Application.loadedLevelName + "]");
        foreach (var go in Engine.LiveObjects())
        {
            if (Engine.IsPlaceholder(go) || !go.activeInHierarchy || !Visible(go.transform)) continue;
            foreach (var text in go.GetComponents<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text))
                    sb.Append(Environment.NewLine).Append(PathOf(go.transform)).Append(": ").Append(text.text.Replace("\n", " "));
        }
        return sb.ToString();
    }

    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
