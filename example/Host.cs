// The engine's part: runs frames and carries out a player's typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Game time each Frame advances the engine by; 30 frames make one game second.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>When true, waiting takes real time, as a player sees it.</summary>
    public bool RealTime;

    /// <summary>
    /// Mobile and the page address are set before LoadLevel, so code run while the scene is built
    /// sees them; PreLoaderScene, for one, reads Scenes.Mobile.
    /// </summary>
    public Host(string scene, string pageAddress, bool mobile = false)
    {
        Scenes.Mobile = mobile;
        Scenes.Register();
        Application.absoluteURL = pageAddress;
        Application.LoadLevel(scene);
        Frame();
    }

    public void Frame()
    {
        // Fakes streaming of Level1: each frame adds FrameTime/3, so progress climbs from 0 to 1
        // in 90 frames, three game seconds, and is capped at 1.
        float streamed = Application.GetStreamProgressForLevel("Level1");
        if (streamed < 1f) Application.SetStreamProgressForLevel("Level1", Math.Min(1f, streamed + FrameTime / 3f));
        Engine.Frame(FrameTime);
        // Sleeps 33 ms, since (int) truncates 33.3, pacing about 30 frames per real second.
        if (RealTime) Thread.Sleep((int)(FrameTime * 1000));
    }

    /// <summary>Carries out one command line; returns what it prints.</summary>
    public string Do(string line)
    {
        // At most three words, and the third keeps the rest of the line, so "click Car1 Method
        // some arg" gives "Method some arg" as its third word.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
                // Among objects with that name, active ones sort first, so a visible object wins
                // over an inactive one.
                var target = Engine.AllObjects.Where(g => g.name == words[1]).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
                if (target == null) return "no object " + words[1];
                // Splits the message name from one optional argument; without an argument, null is
                // sent.
                string[] message = words[2].Split(' ', 2);
                target.SendMessage(message[0], message.Length > 1 ? message[1] : null);
                // click, gui and type fall through to one Frame, so the effect shows before the
                // next command; the other commands return at once.
                break;
            case "gui":
                GUI.Click(rest);
                break;
            case "type":
                GUI.Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "axis":
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                return string.Empty;
            case "wait":
                // Runs frames until the summed FrameTime reaches the seconds given; wait 1 runs
                // about 30 frames.
                for (float t = 0; t < float.Parse(rest, CultureInfo.InvariantCulture); t += FrameTime) Frame();
                return string.Empty;
            case "show":
                return Show();
            case "quit":
                Engine.Quit();
                return string.Empty;
            default:
                return "commands: click OBJECT METHOD [ARG], gui TEXT, type LABEL TEXT, axis NAME VALUE, wait SECONDS, show, quit";
        }
        Frame();
        return string.Empty;
    }

    /// <summary>What the screen shows: visible panels with their labels and active buttons (with their label's text where it differs from the name), the IMGUI texts, the world.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        // Lists only active panels whose alpha is above 0.
        foreach (var panel in Engine.AllObjects.Select(g => g.GetComponent<UIPanel>()).Where(p => p != null && p.alpha > 0f && p.gameObject.activeInHierarchy))
        {
            // A button whose label differs from its name shows both; a button Next labelled Car2
            // would print "Next (Car2)".
            var buttons = panel.GetComponentsInChildren<UIButtonScale>().Select(b => b.GetComponent<UILabel>() is UILabel l && l.text != b.name ? b.name + " (" + l.text + ")" : b.name);
            var labels = panel.GetComponentsInChildren<UILabel>().Where(l => l.GetComponent<UIButtonScale>() == null).Select(l => l.text);
            text.AppendLine("[" + panel.name + "] labels: " + string.Join(" | ", labels) + "; buttons: " + string.Join(" ", buttons));
        }
        // Then enabled labels on active objects whose parent is not a panel, such as the
        // preloader's Label, each named with its parent.
        foreach (var label in Engine.AllObjects.Where(g => g.transform.parent != null && g.transform.parent.GetComponent<UIPanel>() == null && g.activeInHierarchy).Select(g => g.GetComponent<UILabel>()).Where(l => l != null && l.enabled))
            text.AppendLine("[" + label.transform.parent.name + "] " + label.name + ": " + label.text);
        foreach (var bar in Engine.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<UISlider>()).Where(b => b != null && b.enabled))
            text.AppendLine("[" + bar.transform.parent.name + "] " + bar.name + ": " + bar.value.ToString("F2"));
        if (GUI.Drawn.Count > 0) text.AppendLine("[IMGUI] " + string.Join(" | ", GUI.Drawn));
        // When Camera.main exists the text is "Main Camera"; otherwise the first active object
        // with a Camera is named; with none, the name stays empty.
        var camera = Camera.main != null ? "Main Camera" : Engine.AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Camera>() != null)?.name;
        text.Append("[World] camera: " + camera + "; time scale " + Time.timeScale + "; volume " + AudioListener.volume);
        // Car details appear only while a VehicleSelection exists and has a vehicle selected.
        var selected = VehicleSelection.I != null ? VehicleSelection.I.SelectedVehicle : null;
        if (selected != null)
        {
            var health = selected.GetComponent<VehicleHealth>();
            text.Append("; car " + selected.name + " at " + selected.transform.position + (selected.GetComponent<CarControl>().readUserInput ? " input on" : " input off")
                + (health.flames.activeSelf ? " burning" : "") + "; score " + ReferenceManager.I.scoreSystem.score + "; race " + MinuteCounter.I.seconds.ToString("F1") + " s");
        }
        return text.ToString();
    }
}
