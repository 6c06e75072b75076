/*
 * Drives a built scene from standard input as a text-command loop. Main registers the scene
 * builders, loads scene 3 and steps one frame. It then runs Command for each non-blank line and
 * prints only what changed on screen. Command turns each verb into Input holds or axis values,
 * Host.RunFrame steps of Frame seconds, or direct calls on the GameManagerController and named
 * objects. Screen gathers keyed strings from the UI, player and grabber. Report checks them
 * against one dictionary that Main keeps for the whole session. Bad input raises one of three
 * exception types; Main prints its message after "?" and goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens scene 3 as the menu would, then reads one command a line (see README), runs the frames
/// and prints, beside the stand-in's lines, what changed on screen.
/// </summary>
static class Program
{
    /// <summary>
    /// Seconds per simulated step; every frame this class runs uses it, and Frames divides waits by
    /// it, so wait 1 runs 50 steps.
    /// </summary>
    const float Frame = 0.02f;
    /// <summary>
    /// Names that hold and release treat as axes rather than held buttons; matching is exact and
    /// case-sensitive.
    /// </summary>
    static readonly string[] Axes = { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

    static void Main()
    {
        // Register fills Host.Scenes, including the index 3 loaded next, so it has to come first.
        Scenes.Register();
        SceneManager.LoadScene(3);
        Host.RunFrame(Frame);
        // Keeps the last printed value of each key; it starts empty, so the first Report prints
        // every key Screen returns.
        Dictionary<string, string> before = new Dictionary<string, string>();
        Report(before);
        string line;
        // Ends at end of input, when ReadLine gives null, or on a line that trims to quit; blank
        // lines are skipped without a report.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line.Trim());
            // RemoveEmptyEntries lets runs of spaces separate words like one space; since blank
            // lines never get here, words[0] always exists. Exceptions other than the three caught
            // types end the program.
            try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { Console.WriteLine("? " + e.Message); }
            // Report runs after failed commands too, so whatever a command changed before throwing
            // still shows.
            Report(before);
        }
    }

    static void Frames(float seconds)
    {
        // The wait is rounded to a whole number of steps; zero or negative seconds give a count of
        // 0 or less, so no frame runs.
        for (int i = (int)Math.Round(seconds / Frame); i > 0; i--) Host.RunFrame(Frame);
    }

    /// <summary>
    /// The invariant culture makes the dot the decimal separator whatever the machine's locale;
    /// empty or bad text throws FormatException, which Main reports.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Command(string[] words)
    {
        // Everything after the verb, rejoined with single spaces so object names may contain
        // spaces; it is empty for a bare verb.
        string name = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "look": Look(Find(name)); break;
            // Holds the button for exactly one step, then releases it and steps again so that the
            // release is also seen.
            case "press":
                Input.Hold(name, true);
                Host.RunFrame(Frame);
                Input.Hold(name, false);
                Host.RunFrame(Frame);
                break;
            case "hold":
                // A trailing number counts only when at least two words follow the verb: "hold
                // Vertical 0.5" sets the axis to 0.5, "hold Vertical" sets it to 1, and "hold 5"
                // holds a button named 5. No frame runs here, so the hold takes effect with the
                // next command that steps.
                bool valued = words.Length > 2 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                if (valued) name = string.Join(" ", words.Skip(1).SkipLast(1));
                if (Axes.Contains(name)) Input.SetAxis(name, valued ? Number(words[^1]) : 1f);
                else Input.Hold(name, true);
                break;
            case "release":
                // Clears the button and, for axis names, the axis too, so it undoes either form of
                // hold.
                Input.Hold(name, false);
                if (Axes.Contains(name)) Input.SetAxis(name, 0f);
                break;
            case "wait": Frames(Number(name)); break;
            case "click": Click(name); Host.RunFrame(Frame); break;
            case "slider":
                GameManagerController gm = GameManagerController.instance;
                // The slider is only set while its options panel is showing. After the value is
                // written, GetCameraSensitivity is called explicitly before the step.
                if (gm == null || !gm.optionsPanel.activeInHierarchy) throw new ArgumentException("the slider is not on screen");
                gm.cameraSensitivitySlider.value = Number(name);
                gm.GetCameraSensitivity();
                Host.RunFrame(Frame);
                break;
            case "send":
                // send OBJECT MESSAGE [ARG]: a fourth word goes as an int when it parses as one,
                // otherwise as a float, so "3" arrives as int 3 and "0.5" as 0.5f; without it the
                // argument is null. Missing words throw IndexOutOfRangeException, and words after
                // the fourth are ignored.
                object arg = words.Length > 3 ? (int.TryParse(words[3], out int i) ? i : Number(words[3])) : null;
                // Only words[1] is the object name here, so names with spaces can't be used with
                // send.
                Find(words[1]).SendMessage(words[2], arg);
                Host.RunFrame(Frame);
                break;
            case "load": SceneManager.LoadScene(int.Parse(name)); Host.RunFrame(Frame); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// Several objects can share a name, such as the two Waypoints or the Spawns. OrderByDescending
    /// on activeInHierarchy puts active ones first, and because the sort is stable, scene order
    /// decides among equals. No match throws ArgumentException.
    /// </summary>
    static GameObject Find(string name) =>
        Host.Objects.Where(o => o.name == name).OrderByDescending(o => o.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("no object named " + name);

    // The buttons as the scene wires them, on the panel that shows them.
    static void Click(string button)
    {
        GameManagerController gm = GameManagerController.instance;
        // Panel states are read once before any toggle. Pause needs only a manager; Resume,
        // Options and Quit need the pause panel showing; Back needs the options panel.
        bool paused = gm != null && gm.pausePanel.activeInHierarchy, options = gm != null && gm.optionsPanel.activeInHierarchy;
        if (button == "Pause" && gm != null) gm.TogglePause();
        else if (button == "Resume" && paused) gm.TogglePause();
        else if (button == "Options" && paused) gm.ToggleOptions();
        else if (button == "Back" && options) gm.ToggleOptions();
        else if (button == "Quit" && paused) gm.QuitToMenu();
        else throw new ArgumentException("no button " + button + " on screen");
    }

    static float Degrees(double radians) => (float)(radians * 180.0 / Math.PI);

    // Turns the player and its camera toward the object through the mouse axes, for one frame.
    static void Look(GameObject target)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player") ?? throw new ArgumentException("no player here");
        FirstPersonController fps = player.GetComponent<FirstPersonController>();
        Collider col = target.GetComponent<Collider>();
        // Aims at the centre of the target's collider bounds when it has one, otherwise at its
        // position, measured from the camera.
        Vector3 to = (col != null ? col.bounds.center : target.transform.position) - fps.playerCamera.position;
        Vector3 facing = player.transform.forward;
        // Both bearings are Atan2(x, z), measured from +z toward +x like the scene layout. The
        // next line wraps the difference into [-180, 180) so the turn takes the short way: 350
        // gives ((350 + 540) % 360) - 180 = -10. Adding 540 makes the remainder positive for
        // inputs down to -360.
        float yaw = Degrees(Math.Atan2(to.x, to.z) - Math.Atan2(facing.x, facing.z));
        yaw = ((yaw % 360f) + 540f) % 360f - 180f;
        // Uses the same formula as ResetMouseLook, so looking up gives a negative pitch, as
        // FirstPersonController keeps it.
        float pitchNow = -Degrees(Math.Asin((fps.playerCamera.localRotation * Vector3.forward).y));
        float pitchTo = -Degrees(Math.Asin(to.y / to.magnitude));
        // FirstPersonController turns by axis times cameraSensitivity, so the angles are divided
        // by it; a zero sensitivity is replaced by 1 only to avoid dividing by zero.
        float sensitivity = fps.cameraSensitivity == 0f ? 1f : fps.cameraSensitivity;
        Input.SetAxis("Mouse X", yaw / sensitivity);
        // Update subtracts Mouse Y times sensitivity from its pitch, so feeding pitchNow minus
        // pitchTo lands on pitchTo, unless the ±maxPitch clamp cuts it off.
        Input.SetAxis("Mouse Y", (pitchNow - pitchTo) / sensitivity);
        Host.RunFrame(Frame);
        // Zeroing both axes after one step makes the turn happen exactly once.
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
    }

    // What is on screen: the texts, the crosshair, the icons and overlay, time and cursor.
    static Dictionary<string, string> Screen()
    {
        Dictionary<string, string> s = new Dictionary<string, string>();
        GameManagerController gm = GameManagerController.instance;
        // Keys appear only when their source exists. When the manager is gone, its keys are left
        // out rather than blanked, and Report then prints nothing for them.
        if (gm != null)
        {
            s["thought"] = gm.toughtText.isActiveAndEnabled ? gm.toughtText.text : "";
            // Later lines of a note are indented so they stay inside the report's indented block.
            s["note"] = gm.noteUIDisplay.activeInHierarchy ? gm.noteText.text.Replace("\n", "\n  ") : "";
            s["crosshair"] = gm.crosshair.gameObject.activeInHierarchy ? gm.crosshair.sprite?.name : "hidden";
            s["item icon"] = gm.itemIconUIDisplay.gameObject.activeInHierarchy ? gm.itemIconUIDisplay.sprite?.name : "";
            // Alpha is clamped to 0..1 and shown with two decimals, so a change smaller than the
            // rounding, such as 0.00 to 0.001, prints nothing.
            s["blood overlay"] = Math.Clamp(gm.bloodSplatterOverlay.color.a, 0f, 1f).ToString("0.00", CultureInfo.InvariantCulture);
        }
        DialogueController dc = DialogueController.instance;
        if (dc != null)
            s["dialogue"] = dc.dialogueBox.activeInHierarchy ? dc.dialogueText.text + (dc.dialogueStatusIcon.enabled ? " [" + dc.dialogueStatusIcon.sprite?.name + "]" : "") : "";
        foreach (GameObject go in Host.Objects)
        {
            // The ending key is read from any object holding SFB3RDGreets, even an inactive one;
            // the grabber key comes only from active objects. With several, the last one in
            // Host.Objects wins.
            if (go.GetComponent<SFB3RDGreets>() is SFB3RDGreets greets) s["ending"] = greets.iText[0].text;
            if (go.activeInHierarchy && go.GetComponent<OptimizedMagicGrabberController>() is OptimizedMagicGrabberController grab)
                s["grabber"] = grab.state == OptimizedMagicGrabberController.STATE.HOLDING
                    ? "holding at " + grab.grabbyPos.transform.localPosition.z.ToString("0.0", CultureInfo.InvariantCulture) + " m" : "free";
        }
        if (GameObject.FindGameObjectWithTag("Player")?.GetComponent<FirstPersonController>() is FirstPersonController fps)
        {
            // Crouching is reported whenever the player's y scale is below 1.
            s["player at"] = fps.transform.position.ToString() + (fps.transform.localScale.y < 1f ? ", crouching" : "");
            s["sensitivity"] = fps.cameraSensitivity.ToString(CultureInfo.InvariantCulture);
        }
        s["time scale"] = Time.timeScale.ToString(CultureInfo.InvariantCulture);
        s["cursor"] = Cursor.lockState + (Cursor.visible ? ", visible" : "");
        return s;
    }

    static void Report(Dictionary<string, string> before)
    {
        // Prints a key only when it is new or its value differs from the last printed one, then
        // records it; an empty value prints as "-".
        foreach (KeyValuePair<string, string> item in Screen())
            if (!before.TryGetValue(item.Key, out string old) || old != item.Value)
            {
                Console.WriteLine("  [" + item.Key + "] " + (item.Value == "" ? "-" : item.Value));
                before[item.Key] = item.Value;
            }
    }
}
