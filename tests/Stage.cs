/*
 * Builds GameObjects carrying the game's real components, wires their fields as a scene would, and
 * advances time in fixed 0.02s frames through Host. Each test instance starts from Host.Clear with
 * output discarded. Parallel runs are turned off for the assembly because the Host calls are
 * static and share one world. Builders such as Manager, Player and Pinkamena return a root object
 * or controller, and Count, Named and Near read the world back for assertions.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Makes objects with the real components and steps the stand-in's frames.
public abstract class Stage
{
    /// <summary>
    /// This is the frame length for Run and Press; Run(Frame) runs exactly one frame.
    /// </summary>
    protected const float Frame = 0.02f;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from an empty world.
    /// </summary>
    protected Stage()
    {
        Host.Clear();
        Host.Output = TextWriter.Null;
    }

    protected static GameObject At(string name, Vector3 position) => Make(name, "Untagged", null, position);

    /// <summary>
    /// SetParent with false keeps local values, so position is relative to the parent. Activity is
    /// set last, after the object is placed.
    /// </summary>
    protected static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default, bool active = true)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    protected static T With<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    /// <summary>
    /// This makes a cube collider with sides of length size. The checkpoint and spawner tests walk
    /// the player into trigger boxes.
    /// </summary>
    protected static BoxCollider Box(GameObject go, float size = 1f, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, size);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Starting at half a frame makes the count round(seconds / Frame) despite float drift.
    /// Run(0.1f) steps at t = 0.01, 0.03, 0.05, 0.07 and 0.09, five frames, and Run(Frame) steps
    /// once.
    /// </summary>
    protected static void Run(float seconds)
    {
        for (float t = Frame / 2; t < seconds; t += Frame) Host.RunFrame(Frame);
    }

    /// <summary>
    /// The button is held for one frame and released for one, so the press and the release each
    /// land in their own frame; the press costs two frames of time.
    /// </summary>
    protected static void Press(string name)
    {
        Input.Hold(name, true);
        Host.RunFrame(Frame);
        Input.Hold(name, false);
        Host.RunFrame(Frame);
    }

    /// <summary>
    /// This makes a child UI piece that can start inactive, for panels that must begin hidden.
    /// </summary>
    protected static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new() => With<T>(Make(name, "Untagged", parent, default, active));

    // The game manager with its audio, dialogue and UI, as scene 3 holds it.
    protected static GameManagerController Manager()
    {
        GameObject go = Make("GameManager");
        GameManagerController gm = With<GameManagerController>(go);
        // The game manager, the audio manager and later the dialogue controller share one object;
        // the audio sources sit on its children.
        AudioManagerController am = gm.audioManagerController = With<AudioManagerController>(go);
        am.audioFoley = Ui<AudioSource>("Foley", go.transform);
        am.audioEnemy = Ui<AudioSource>("EnemyAudio", go.transform);
        am.audioSFX = Ui<AudioSource>("SFX", go.transform);
        am.m_Cellar = new AudioClip("Cellar");
        am.damageSFX = new AudioClip("Damage");
        // The text assets hold newline-separated lines: three thoughts and four notes.
        gm.textToughtFile = new TextAsset("T0\nT1\nT2");
        gm.noteToughtFile = new TextAsset("N0\nN1\nN2\nN3");
        // The thought text and every panel start inactive, which the pause test's activeSelf
        // checks depend on.
        gm.toughtText = Ui<Text>("Thought", go.transform, false);
        With<ToughtTextController>(gm.toughtText.gameObject).secsShown = 4f;
        gm.noteUIDisplay = Make("NotePanel", "Untagged", go.transform, default, false);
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
        gm.pausePanel = Make("PausePanel", "Untagged", go.transform, default, false);
        gm.optionsPanel = Make("OptionsPanel", "Untagged", go.transform, default, false);
        gm.deathPanel = Make("DeathPanel", "Untagged", go.transform, default, false);
        gm.screenFader = Make("Fader", "Untagged", go.transform, default, false);

        // The dialogue test reaches this component through DialogueController.instance after one
        // frame, and compares the sprite names Split and End.
        DialogueController dc = With<DialogueController>(go);
        dc.textDialogueFile = new TextAsset("Hi\nBye\nMore");
        dc.dialogueBox = Make("DialogueBox", "Untagged", go.transform, default, false);
        dc.dialogueText = Ui<Text>("DialogueText", dc.dialogueBox.transform);
        dc.dialogueStatusIcon = Ui<Image>("DialogueIcon", dc.dialogueBox.transform);
        dc.splitDialogueImg = new Sprite("Split");
        dc.endDialogueImg = new Sprite("End");
        dc.characterSpeed = 1f;
        return gm;
    }

    // The player standing at a point facing +z, its camera child at eye height.
    protected static GameObject Player(Vector3 position = default, bool interacts = false)
    {
        GameObject player = Make("Player", "Player", null, position);
        With<CharacterController>(player).height = 1.5f;
        TwilightController twilight = With<TwilightController>(player);
        twilight.magicBeacon = Make("Beacon", "Untagged", player.transform);
        twilight.transformHeight = 0.5f;
        twilight.controllerHeight = 0.75f;
        // The camera is tagged MainCamera at local height 0.6, which matches Ahead's 0.6. The
        // interaction component is added to the camera only when interacts is true.
        GameObject cam = Make("Camera", "MainCamera", player.transform, new Vector3(0f, 0.6f, 0f));
        With<FirstPersonController>(player).playerCamera = cam.transform;
        if (interacts) With<PlayerInteractionController>(cam);
        return player;
    }

    // The cellar enemy with its sight and hearing triggers and a waypoint.
    protected static PinkamenaController Pinkamena(Vector3 position, bool startsCrying)
    {
        GameObject go = Make("Pinkamena", "Enemy", null, position);
        // The enemy is tagged Enemy, and its agent stops 1 unit short of its destination.
        With<UnityEngine.AI.NavMeshAgent>(go).stoppingDistance = 1f;
        Anim(go);
        Audio(go);
        PinkamenaController pink = With<PinkamenaController>(go);
        pink.startsCrying = startsCrying;
        // Sight is an 8-unit trigger cube and hearing a 4-unit one. Both are children whose
        // SenseController points back at the enemy.
        pink.fovObject = Sense(go, 8f);
        pink.hearingObject = Sense(go, 4f);
        // The waypoint is a separate root object 6 units along +z; the patrol test finds it by its
        // Waypoint tag.
        Make("Waypoint", "Waypoint", null, position + new Vector3(0f, 0f, 6f));
        return pink;
    }

    static GameObject Sense(GameObject parent, float size)
    {
        GameObject sense = Make("Sense", "Untagged", parent.transform);
        Box(sense, size, true);
        With<SenseController>(sense).parent = parent;
        return sense;
    }

    // Derpy with its head trigger, and its box.
    protected static DerpyController Derpy(Vector3 position, Vector3 boxPosition)
    {
        GameObject derpy = Make("Derpy", "Derpy", null, position);
        With<UnityEngine.AI.NavMeshAgent>(derpy);
        Anim(derpy);
        Audio(derpy);
        // The body has a solid box and a disabled capsule. The 1.2 head trigger deals 100 damage,
        // which by the life test's numbers (70 damage shows 0.7) is a whole life.
        Box(derpy);
        With<CapsuleCollider>(derpy).enabled = false;
        DerpyController controller = With<DerpyController>(derpy);
        controller.headTrigger = Make("Head", "Untagged", derpy.transform);
        Box(controller.headTrigger, 1.2f, true);
        With<EnemyHitController>(controller.headTrigger).damage = 100f;
        // The box is its own root object, tagged Derpbox, at boxPosition.
        Make("Derpbox", "Derpbox", null, boxPosition);
        return controller;
    }

    // Derpy's key with the door it unlocks and its two grates.
    protected static DerpKeyController DerpKey()
    {
        DerpKeyController key = With<DerpKeyController>(Make("DerpKey"));
        key.unlockableObject = Make("Door");
        With<FinalLevelDoorController>(key.unlockableObject);
        key.downGrate = Make("ExitGate");
        // The door carries FinalLevelDoorController. The dungeon gate is given a raiseHeight of 2,
        // while the exit gate keeps GrateController's default.
        key.upGrate = Make("DungeonGate");
        With<GrateController>(key.downGrate);
        With<GrateController>(key.upGrate).raiseHeight = 2f;
        return key;
    }

    // A switch with its lever, used at first to set the lever when it starts DISABLED.
    protected static UberSwitchController Switch(UberSwitchController.STATE state, params GameObject[] activated)
    {
        GameObject go = Make("Switch");
        Audio(go);
        UberSwitchController sw = With<UberSwitchController>(go);
        sw.thisLever = Make("Lever", "Untagged", go.transform);
        Anim(sw.thisLever);
        sw.gotLever = true;
        sw.state = state;
        sw.activatedObjects = activated;
        return sw;
    }

    /// <summary>
    /// This makes an inactive root object, for things such as a death camera that must start
    /// hidden.
    /// </summary>
    protected static GameObject Hidden(string name, string tag = "Untagged") => Make(name, tag, null, default, false);

    protected static GameObject Ghost()
    {
        GameObject ghost = Make("Ghost");
        With<UnityEngine.AI.NavMeshAgent>(ghost);
        With<GhostController>(ghost);
        // The template is registered as a prefab and stays in the world under the name Ghost, so
        // Count("Ghost(Clone)") counts only the spawned copies.
        Host.MakePrefab(ghost);
        return ghost;
    }

    protected static GhostSpanwerController Spawner(GameObject ghost, Vector3 position, Vector3 spawnAt)
    {
        GameObject go = At("Spawner", position);
        // The spawner is a 2-unit trigger at position. Its spawn point is a separate root at
        // spawnAt.
        Box(go, 2f, true);
        GhostSpanwerController spawner = With<GhostSpanwerController>(go);
        spawner.ghost = ghost;
        spawner.spawnPoint = At("SpawnPoint", spawnAt);
        return spawner;
    }

    /// <summary>
    /// Both helpers match the exact name over Host.Objects. Named uses First, so it throws when no
    /// object has that name.
    /// </summary>
    protected static int Count(string name) => System.Linq.Enumerable.Count(Host.Objects, o => o.name == name);
    protected static GameObject Named(string name) => System.Linq.Enumerable.First(Host.Objects, o => o.name == name);

    // Something tagged in front of the player's eyes, 1.5 ahead.
    protected static GameObject Ahead(string name, string tag)
    {
        // The object lines up with the camera only for a player at the origin, and its 0.5 box is
        // solid, not a trigger.
        GameObject go = Make(name, tag, null, new Vector3(0f, 0.6f, 1.5f));
        Box(go, 0.5f);
        return go;
    }

    /// <summary>
    /// This passes when the two points are within 0.05 units; a failure shows neither vector.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) => Xunit.Assert.True(Vector3.Distance(expected, actual) < 0.05f);

    protected static Transform Camera(GameObject player) => player.GetComponent<FirstPersonController>().playerCamera;

    /// <summary>
    /// Each helper returns the component already on the object if there is one, so a test gets back
    /// the same Animator or AudioSource a builder added.
    /// </summary>
    protected static Animator Anim(GameObject go) => go.GetComponent<Animator>() ?? With<Animator>(go);
    protected static AudioSource Audio(GameObject go) => go.GetComponent<AudioSource>() ?? With<AudioSource>(go);
}

// Records the messages a level resetter or a sound manager receives.
public class Recorder : MonoBehaviour
{
    /// <summary>
    /// Messages are kept in arrival order and compared as a whole against the expected array.
    /// </summary>
    public readonly List<string> Calls = new List<string>();

    /// <summary>
    /// Each handler records its message name and any argument, so GetCheckpoint(2) records
    /// "GetCheckpoint 2".
    /// </summary>
    void PlayerDead() => Calls.Add("PlayerDead");
    void Reset() => Calls.Add("Reset");
    void GetCheckpoint(int index) => Calls.Add("GetCheckpoint " + index);
    void CupcakeDied() => Calls.Add("CupcakeDied");
}
