using System.IO;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Makes objects with the real components and steps the stand-in's frames.</summary>
public abstract class Stage
{
    protected const float Frame = 0.02f;

    protected Stage()
    {
        Host.Clear();
        Host.Output = TextWriter.Null;
    }

    protected static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    protected static T Box<T>(string name, string tag, Vector3 position, Transform parent = null) where T : Component, new()
    {
        GameObject go = Make(name, tag, parent, position);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    protected static void Run(float seconds)
    {
        for (float t = Frame / 2; t < seconds; t += Frame) Host.RunFrame(Frame);
    }

    protected static void Press(string name)
    {
        Input.Hold(name, true);
        Host.RunFrame(Frame);
        Input.Hold(name, false);
        Host.RunFrame(Frame);
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        GameObject go = Make(name, "Untagged", parent);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>The game manager with its audio, dialogue and UI, as scene 3 holds it.</summary>
    protected static GameManagerController Manager()
    {
        GameObject go = Make("GameManager");
        GameManagerController gm = go.AddComponent<GameManagerController>();
        AudioManagerController am = gm.audioManagerController = go.AddComponent<AudioManagerController>();
        am.audioFoley = Ui<AudioSource>("Foley", go.transform);
        am.audioEnemy = Ui<AudioSource>("EnemyAudio", go.transform);
        am.audioSFX = Ui<AudioSource>("SFX", go.transform);
        am.m_Cellar = new AudioClip("Cellar");
        am.damageSFX = new AudioClip("Damage");
        gm.textToughtFile = new TextAsset("T0\nT1\nT2");
        gm.noteToughtFile = new TextAsset("N0\nN1\nN2\nN3");
        gm.toughtText = Ui<Text>("Thought", go.transform, false);
        gm.noteUIDisplay = Make("NotePanel", "Untagged", go.transform);
        gm.noteUIDisplay.SetActive(false);
        gm.noteText = Ui<Text>("NoteText", gm.noteUIDisplay.transform);
        gm.cameraSensitivitySlider = Ui<Slider>("Sensitivity", go.transform);
        gm.cameraSensitivitySlider.value = 2f;
        gm.crosshair = Ui<Image>("Crosshair", go.transform);
        gm.defaultCrosshair = new Sprite("Default");
        gm.interactiveCrosshair = new Sprite("Interactive");
        gm.grabbyCrosshair = new Sprite("Grabby");
        gm.dialogueCrosshair = new Sprite("Dialogue");
        gm.itemIconUIDisplay = Ui<Image>("ItemIcon", go.transform, false);
        gm.keyIcon = new Sprite("Key");
        gm.clippersIcon = new Sprite("Clippers");
        gm.bloodSplatterOverlay = Ui<Image>("Blood", go.transform);
        gm.pausePanel = Ui<Image>("PausePanel", go.transform, false).gameObject;
        gm.optionsPanel = Ui<Image>("OptionsPanel", go.transform, false).gameObject;
        gm.deathPanel = Ui<Image>("DeathPanel", go.transform, false).gameObject;
        gm.screenFader = Ui<Image>("Fader", go.transform, false).gameObject;
        return gm;
    }
}
