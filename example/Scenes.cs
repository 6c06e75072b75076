/*
 * Builds each scene the program loads out of GameObjects and the game's components, filling their
 * public fields in code. Register maps indices 0 and 3 to 7 to builder methods in Host.Scenes.
 * Each level builder (3 to 6) calls Manager first for the shared manager, UI and dialogue, then
 * Player, then places its own objects. Scene 7 builds only the ending text, and scene 0 builds
 * nothing. Small helpers place objects around the room's middle and attach colliders, audio
 * sources and clips. Text comes from files in a Text folder under the program's base directory.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the scenes: each builder places the real classes with their fields set as an
/// inspector would. The player stands at the middle of each room, facing +z; what it uses stands
/// around it within reach, so `look NAME` finds it.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Default height for placed objects. It equals the camera's world height when the player
    /// stands at y 0.75, because the camera sits Eye - 0.75 above the player.
    /// </summary>
    const float Eye = 1.35f;

    public static void Register()
    {
        // Scene 0 has an empty builder, so loading it adds no objects.
        Host.Scenes[0] = () => { };
        Host.Scenes[3] = CellarA;
        Host.Scenes[4] = CellarB;
        Host.Scenes[5] = EndCellar;
        Host.Scenes[6] = Cupcake;
        Host.Scenes[7] = Ending;
    }

    // A point at a bearing (degrees from +z toward +x) and distance from the room's middle.
    static Vector3 At(float bearing, float distance, float y = Eye, float x0 = 0f)
    {
        // Bearing 0 at distance 1.6 gives (x0, y, 1.6), straight ahead of a player facing +z;
        // bearing 90 gives (x0 + 1.6, y, 0). x0 shifts only sideways, which EndCellar uses for its
        // rooms at x 20 and 40.
        double a = bearing * Math.PI / 180.0;
        return new Vector3(x0 + (float)Math.Sin(a) * distance, y, (float)Math.Cos(a) * distance);
    }

    static GameObject Make(string name, Vector3 position = default, string tag = "Untagged", Transform parent = null, bool active = true)
    {
        // The tag is set at creation and the object is deactivated last, after parenting and
        // placement. Position is local to the parent, or world when the parent is null.
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    static BoxCollider Box(GameObject go, float size = 0.5f, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        // A cube with every side equal to size; 0.5 m unless a caller asks otherwise.
        box.size = new Vector3(size, size, size);
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Source(GameObject go) => go.AddComponent<AudioSource>();
    static AudioClip Clip(string name) => new AudioClip(name);
    /// <summary>
    /// Adds T on a new child at the parent's origin; passing active false leaves it hidden.
    /// </summary>
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new() => Make(name, default, "Untagged", parent, active).AddComponent<T>();
    /// <summary>
    /// Reads the whole file again on every call; a missing file throws and stops the scene from
    /// being built.
    /// </summary>
    static TextAsset Lines(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Text", file)));

    /// <summary>The game manager with its audio, dialogue and UI; every level scene holds one.</summary>
    static void Manager()
    {
        GameObject go = Make("GameManager");
        GameManagerController gm = go.AddComponent<GameManagerController>();
        // The audio manager shares the manager's object, while its three sources sit on child
        // objects.
        AudioManagerController am = gm.audioManagerController = go.AddComponent<AudioManagerController>();
        am.audioFoley = Source(Make("Foley", default, "Untagged", go.transform));
        am.audioEnemy = Source(Make("EnemyAudio", default, "Untagged", go.transform));
        am.audioSFX = Source(Make("SFX", default, "Untagged", go.transform));
        am.m_Cellar = Clip("CellarAmbience");
        am.m_SCC = Clip("CupcakeAmbience");
        am.getDefaultItemSFX = Clip("ItemPickup");
        am.damageSFX = Clip("Damage");

        gm.textToughtFile = Lines("Thoughts.txt");
        gm.noteToughtFile = Lines("Notes.txt");
        // The thought text starts inactive, so Program reports it empty until something shows it.
        gm.toughtText = Ui<Text>("Thought", go.transform, false);
        gm.toughtText.gameObject.AddComponent<ToughtTextController>();
        gm.noteUIDisplay = Make("NotePanel", default, "Untagged", go.transform, false);
        gm.noteText = Ui<Text>("NoteText", gm.noteUIDisplay.transform);
        gm.crosshair = Ui<Image>("Crosshair", go.transform);
        // The crosshair's starting sprite and defaultCrosshair are the same object.
        gm.defaultCrosshair = gm.crosshair.sprite = new Sprite("Default");
        gm.interactiveCrosshair = new Sprite("Interactive");
        gm.grabbyCrosshair = new Sprite("Grabby");
        gm.dialogueCrosshair = new Sprite("Dialogue");
        gm.itemIconUIDisplay = Ui<Image>("ItemIcon", go.transform, false);
        gm.keyIcon = new Sprite("Key");
        gm.clippersIcon = new Sprite("Clippers");
        gm.bloodSplatterOverlay = Ui<Image>("BloodOverlay", go.transform);
        // White at zero alpha, so the report reads 0.00 until something raises the alpha.
        gm.bloodSplatterOverlay.color = new Color(1f, 1f, 1f, 0f);
        gm.statusPanel = Make("StatusPanel", default, "Untagged", go.transform);
        gm.pausePanel = Make("PausePanel", default, "Untagged", go.transform, false);
        // Both panels start hidden. OptionsPanel is also the slider's parent, so Program's slider
        // and Back commands only work while it is active.
        gm.optionsPanel = Make("OptionsPanel", default, "Untagged", go.transform, false);
        gm.cameraSensitivitySlider = Ui<Slider>("SensitivitySlider", gm.optionsPanel.transform);
        // Matches FirstPersonController's own default cameraSensitivity of 2.
        gm.cameraSensitivitySlider.value = 2f;
        gm.deathPanel = Make("DeathPanel", default, "Untagged", go.transform, false);
        gm.screenFader = Make("ScreenFader", default, "Untagged", go.transform, false);
        // Where the end cellar starts: all four ponies freed, some, none.
        gm.m_ECSPAlmostGoodEnding = new Vector3(0f, 0.75f, 0f);
        // The three start points are 20 m apart along x, the same offsets EndCellar passes as x0
        // to the book, the rope and the final note.
        gm.m_ECSPBadEnding = new Vector3(20f, 0.75f, 0f);
        gm.m_ECSPWorstEnding = new Vector3(40f, 0.75f, 0f);

        DialogueController dc = go.AddComponent<DialogueController>();
        dc.textDialogueFile = Lines("Dialogue.txt");
        dc.dialogueBox = Make("DialogueBox", default, "Untagged", go.transform, false);
        dc.dialogueText = Ui<Text>("DialogueText", dc.dialogueBox.transform);
        dc.dialogueStatusIcon = Ui<Image>("DialogueStatus", dc.dialogueBox.transform);
        // Starts disabled, so the dialogue report carries no bracketed icon name.
        dc.dialogueStatusIcon.enabled = false;
        dc.splitDialogueImg = new Sprite("Split");
        dc.endDialogueImg = new Sprite("End");
        dc.characterSpeed = 1f;
        dc.maxVoiceCounter = 1f;
        dc.characterVoice = Clip("Voice");
    }

    /// <summary>The player: look, walk, light and crouch, with the camera that interacts and grabs.</summary>
    static GameObject Player(bool isUnique, Vector3 position)
    {
        // The Player tag is how Program finds the player and how EnemyHitController recognises it.
        GameObject player = Make("Player", position, "Player");
        CharacterController cc = player.AddComponent<CharacterController>();
        // A 1.5 m controller centred on an object at y 0.75 puts the player's feet at y 0, as in
        // every level builder here.
        cc.height = 1.5f;
        cc.radius = 0.4f;
        TwilightController twilight = player.AddComponent<TwilightController>();
        twilight.isUnique = isUnique;
        twilight.transformHeight = 0.5f;
        twilight.controllerHeight = 0.75f;
        twilight.magicBeacon = Make("MagicLight", new Vector3(0f, 1f, 0.5f), "Untagged", player.transform);
        FirstPersonController fps = player.AddComponent<FirstPersonController>();

        // Camera height Eye - 0.75 above the player gives a world eye height of Eye when the
        // player stands at y 0.75.
        GameObject cam = Make("Camera", new Vector3(0f, Eye - 0.75f, 0f), "MainCamera", player.transform);
        fps.playerCamera = cam.transform;
        cam.AddComponent<PlayerInteractionController>();
        OptimizedMagicGrabberController grabber = cam.AddComponent<OptimizedMagicGrabberController>();
        GameObject hold = Make("HoldPoint", default, "Untagged", cam.transform);
        grabber.springJ = hold.AddComponent<SpringJoint>();
        // HoldPoint serves as both grabbyPos and scroller; Program's grabber report reads its
        // local z.
        grabber.grabbyPos = hold;
        grabber.scroller = hold;
        grabber.launchForce = 500f;
        return player;
    }

    static T Interactive<T>(string name, string tag, Vector3 position) where T : Component, new()
    {
        // Every interactive gets a 0.5 m box collider; the added component is returned so that
        // callers set its fields directly.
        GameObject go = Make(name, position, tag);
        Box(go);
        return go.AddComponent<T>();
    }

    static FinalLevelDoorController Door(string name, int nextLevel, Vector3 position)
    {
        // Tagged Door, with its own AudioSource and the scene index that m_NextLevel names.
        FinalLevelDoorController door = Interactive<FinalLevelDoorController>(name, "Door", position);
        Source(door.gameObject);
        door.m_NextLevel = nextLevel;
        door.doorLockedSfx = Clip("DoorLocked");
        return door;
    }

    // A switch whose lever is not pulled yet: the first use sets it, the next pulls it.
    static UberSwitchController Switch(string name, Vector3 position, params GameObject[] activated)
    {
        UberSwitchController sw = Interactive<UberSwitchController>(name, "Interactive", position);
        Source(sw.gameObject);
        sw.switchSFX = Clip("Switch");
        // The lever is a child 0.3 m above the switch, with its own Animator.
        sw.thisLever = Make(name + "Lever", new Vector3(0f, 0.3f, 0f), "Untagged", sw.transform);
        sw.thisLever.AddComponent<Animator>();
        sw.gotLever = true;
        sw.state = UberSwitchController.STATE.DISABLED;
        // These objects are passed through as given; CellarA passes the light plate and CellarB
        // the final trigger.
        sw.activatedObjects = activated;
        return sw;
    }

    static CheckpointController Checkpoint(string name, int index, Vector3 position)
    {
        CheckpointController checkpoint = Make(name, position).AddComponent<CheckpointController>();
        // A 2 m trigger cube around the point.
        Box(checkpoint.gameObject, 2f, true);
        checkpoint.m_CheckpointIndex = index;
        return checkpoint;
    }

    /// <summary>
    /// Each point becomes its own object named Spawn, so Find("Spawn") returns the first active
    /// one.
    /// </summary>
    static Transform[] Spawns(params Vector3[] positions) => Array.ConvertAll(positions, p => Make("Spawn", p).transform);

    static EnemyHitController Hit(string name, Transform parent, float size, float damage)
    {
        EnemyHitController hit = Make(name, default, "Untagged", parent).AddComponent<EnemyHitController>();
        // A trigger cube of the given size on a child object; EnemyHitController sends its damage
        // to a Player entering it.
        Box(hit.gameObject, size, true);
        hit.damage = damage;
        return hit;
    }

    /// <summary>The cellar enemy with its sight, hearing and attack, and two waypoints.</summary>
    static PinkamenaController Pinkamena(Vector3 position, bool startsCrying)
    {
        GameObject go = Make("Pinkamena", position, "Enemy");
        go.AddComponent<NavMeshAgent>().stoppingDistance = 1.2f;
        go.AddComponent<Animator>();
        Source(go);
        PinkamenaController pink = go.AddComponent<PinkamenaController>();
        pink.startsCrying = startsCrying;
        pink.pinkCry = Clip("PinkCry");
        pink.pinkLaugh = Clip("PinkLaugh");
        pink.doorAttack = Clip("DoorAttack");
        pink.fovObject = Make("Sight", default, "Untagged", go.transform);
        pink.fovObject.AddComponent<SenseController>().parent = go;
        // Sight is a 12 m trigger cube and hearing a 6 m one, both centred on the enemy, and each
        // SenseController points back to it.
        Box(pink.fovObject, 12f, true);
        pink.hearingObject = Make("Hearing", default, "Untagged", go.transform);
        pink.hearingObject.AddComponent<SenseController>().parent = go;
        Box(pink.hearingObject, 6f, true);
        Hit("PinkamenaAttack", go.transform, 2f, 50f);
        // Two unparented Waypoint-tagged objects 8 m ahead of and behind the start along z, in
        // world space.
        Make("Waypoint", position + new Vector3(0f, 0f, 8f), "Waypoint");
        Make("Waypoint", position + new Vector3(0f, 0f, -8f), "Waypoint");
        return pink;
    }

    static void CellarA()
    {
        Manager();
        // The player starts in the middle and the enemy 16 m away along +x; most usable objects
        // stand on a 1.6 m circle at 30° steps.
        GameObject player = Player(false, new Vector3(0f, 0.75f, 0f));
        PinkamenaController pink = Pinkamena(new Vector3(16f, 0.75f, 0f), false);

        UpgradedNoteController note = Interactive<UpgradedNoteController>("Note", "Note", At(0f, 1.6f));
        note.noteStarstAtLine = 0;
        note.noteEndsAtLine = 2;
        NPCController npc = Interactive<NPCController>("Fluttershy", "NPC", At(30f, 1.6f));
        npc.dialogueEndsAtLine = 1;
        // Item index 1 is the key and 2 the clippers. The potion keeps index 0, no icon, and its
        // health above 0 makes ItemController heal the player.
        Interactive<ItemController>("Key", "Item", At(60f, 1.6f)).itemIndex = 1;
        Interactive<ItemController>("Clippers", "Item", At(330f, 1.6f)).itemIndex = 2;
        Interactive<ItemController>("HealthPotion", "Item", At(90f, 1.6f)).health = 50f;

        FinalLevelDoorController door = Door("Door", 4, At(150f, 1.6f));
        GameObject plate = Make("LightPlate", new Vector3(0f, 0f, 8f));
        plate.AddComponent<MeshRenderer>().material = new Material("PlateDark");
        // The plate starts with the dark material, and its controller holds the lit one; the
        // dungeon switch activates the plate.
        plate.AddComponent<LightplateController>().m_LightPlateOpenMat = new Material("PlateLit");
        UberSwitchController dungeonSwitch = Switch("DungeonSwitch", At(180f, 1.6f), plate);

        DerpKeyController derpKey = Interactive<DerpKeyController>("DerpKey", "Item", At(120f, 1.6f));
        derpKey.unlockableObject = door.gameObject;
        derpKey.downGrate = Make("ExitGate", new Vector3(6f, 1f, -4f));
        // Each GrateController is added after its gate has been placed, so the start that its
        // Awake stores, and ResetPos returns to, is the gate's real position.
        derpKey.downGrate.AddComponent<GrateController>();
        derpKey.upGrate = Make("DungeonGate", new Vector3(-6f, 1f, -4f));
        derpKey.upGrate.AddComponent<GrateController>();

        DialBoxMasterController dialBox = Make("DialBox", At(210f, 2.2f, 1.2f)).AddComponent<DialBoxMasterController>();
        dialBox.gameObject.AddComponent<Animator>();
        Source(dialBox.gameObject);
        // The code the four rings below are dialled against.
        dialBox.v_DialCode = 1234;
        dialBox.o_DialSFX = Clip("Dial");
        dialBox.o_BoxOpenSFX = Clip("BoxOpen");
        for (int i = 1; i <= 4; i++)
        {
            // The rings stack at 0.3 m steps: i = 1 gives y 1.35 + 0.45 - 0.3 = 1.5, and i = 4
            // gives 0.6. Their boxes are flattened to 0.15 m so neighbours don't overlap.
            DialRingController ring = Interactive<DialRingController>("Ring" + i, "Interactive", At(210f, 1.6f, Eye + 0.45f - 0.3f * i));
            ((BoxCollider)ring.GetComponent<Collider>()).size = new Vector3(0.3f, 0.15f, 0.3f);
            ring.o_DBMController = dialBox;
            ring.v_DialIndex = i;
        }

        Interactive<Rigidbody>("Crate", "PhysicObject", At(240f, 1.6f));
        VentController vent = Interactive<VentController>("Vent", "Vent", At(270f, 1.6f));
        // The vent gets a kinematic Rigidbody alongside its 0.5 m box.
        vent.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Source(vent.gameObject);
        vent.ventSFX = Clip("VentPush");
        Make("Applejack", At(300f, 3f, 0.75f)).AddComponent<LookatPlayerController>();
        // Checkpoint 0 for Derpy's part of the cellar, checkpoint 1 on the way to the enemy.
        Checkpoint("Checkpoint", 0, At(210f, 4f, 0.75f));
        // It stands where the resetter's second player spawner stands, halfway to the enemy at x
        // 16.
        Checkpoint("EnemyCheckpoint", 1, new Vector3(8f, 0.75f, 0f));
        Box(Make("LowBeam", new Vector3(0f, 2f, -6f)), 2f);

        // The chasing pony, and its box beside its way to the middle of the room.
        GameObject derpy = Make("Derpy", default, "Derpy");
        derpy.AddComponent<NavMeshAgent>();
        derpy.AddComponent<Animator>();
        Source(derpy);
        Box(derpy, 1f);
        // The capsule collider starts disabled, next to the enabled 1 m box.
        derpy.AddComponent<CapsuleCollider>().enabled = false;
        DerpyController derpyController = derpy.AddComponent<DerpyController>();
        // The head trigger deals 100 damage, twice the cellar enemy's 50.
        derpyController.headTrigger = Hit("DerpyHead", derpy.transform, 1.2f, 100f).gameObject;
        derpyController.derpLaughSFX = Clip("DerpLaugh");
        derpyController.derpDeathSFX = Clip("DerpDeath");
        // The same Derpy object is handed to the resetter below as m_DerpyEnemyPrefab.
        Host.MakePrefab(derpy);
        Make("Derpbox", new Vector3(1.5f, 0.75f, 6f), "Derpbox");

        CellarALevelResetterController resetter = Make("LevelResetter", default, "LevelResetter").AddComponent<CellarALevelResetterController>();
        // Matches the index this builder is registered under; CellarB uses 4.
        resetter.m_CurrentLevelIndex = 3;
        resetter.m_DeathCam = Make("DeathCam", new Vector3(0f, 4f, 0f), "Untagged", null, false);
        resetter.m_FluttershyAS = Source(Make("FluttershyVoice"));
        resetter.m_ApplejackAS = Source(Make("ApplejackVoice"));
        // Two spawners: the player's start and the enemy checkpoint's position.
        resetter.m_PlayerSpawners = Spawns(player.transform.position, new Vector3(8f, 0.75f, 0f));
        resetter.m_DerpyEnemyPrefab = derpy;
        resetter.m_DerpySpawn = Make("DerpySpawn", new Vector3(0f, 0.75f, 12f));
        resetter.m_DerpyKey = derpKey.gameObject;
        resetter.m_ExitGate = derpKey.downGrate;
        resetter.m_DungeonGate = derpKey.upGrate;
        resetter.m_UnlockedDoor = door.gameObject;
        resetter.m_DungeonSwitch = dungeonSwitch.gameObject;
        resetter.m_Pinkamena = pink.gameObject;
        // The teleporter stands farther out along +x, at 30, beyond the enemy's start at 16.
        resetter.m_PinkamenaTeleporter = Make("PinkamenaTeleporter", new Vector3(30f, 0.75f, 0f));
    }

    static void CellarB()
    {
        Manager();
        Player(true, new Vector3(0f, 0.75f, 0f));
        // Here the enemy starts 10 m straight ahead, with startsCrying set and a Downer child
        // pointing back to it.
        PinkamenaController pink = Pinkamena(new Vector3(0f, 0.75f, 10f), true);
        Make("Downer", default, "Untagged", pink.transform).AddComponent<DownerController>().parent = pink.gameObject;

        GameObject ghost = Make("Ghost");
        // The ghost walks at speed 2, and its touch trigger deals 20 damage.
        ghost.AddComponent<NavMeshAgent>().speed = 2f;
        ghost.AddComponent<GhostController>();
        Hit("GhostTouch", ghost.transform, 1f, 20f);
        Host.MakePrefab(ghost);
        GhostSpanwerController spawner = Make("GhostSpawner", At(90f, 4f, 0.75f)).AddComponent<GhostSpanwerController>();
        Box(spawner.gameObject, 2f, true);
        spawner.ghost = ghost;
        // The spawner trigger stands 4 m to the right and the ghosts' spawn point 9 m out on the
        // same bearing.
        spawner.spawnPoint = Make("GhostSpawnPoint", At(90f, 9f, 0.75f));
        GhostWallTriggerController wallTrigger = Make("GhostWallTrigger", At(270f, 4f, 0.75f)).AddComponent<GhostWallTriggerController>();
        Box(wallTrigger.gameObject, 2f, true);
        // The ghost wall starts hidden in the same spot where the old wall stands active.
        wallTrigger.m_GhostWall = Make("GhostWall", At(270f, 7f), "Untagged", null, false);
        wallTrigger.m_DeactivatedWall = Make("OldWall", At(270f, 7f));

        // The door leads to scene 5, the end cellar.
        FinalLevelDoorController door = Door("PinkDoor", 5, At(60f, 1.6f));
        // The final trigger sits 6 m ahead, between the player and the enemy, and only the pink
        // switch activates it.
        GameObject finalTrigger = Make("FinalPinkamenaTrigger", new Vector3(0f, 0.75f, 6f));
        finalTrigger.AddComponent<FinalPinkamenaTrigger>().m_pinkamena = pink.gameObject;
        PinkKeyController key = Interactive<PinkKeyController>("PinkKey", "Item", At(0f, 1.6f));
        key.unlockableObject = door.gameObject;
        key.pinkamena = pink.gameObject;
        // This grate is created without a GrateController.
        key.downGrate = Make("PinkGrate", new Vector3(0f, 1f, -4f));
        key.switcher = Switch("PinkSwitch", At(120f, 1.6f), finalTrigger).gameObject;

        CellarBLevelResetterController resetter = Make("LevelResetter", default, "LevelResetter").AddComponent<CellarBLevelResetterController>();
        resetter.m_CurrentLevelIndex = 4;
        resetter.m_DeathCam = Make("DeathCam", new Vector3(0f, 4f, 0f), "Untagged", null, false);
        resetter.m_RarityAS = Source(Make("RarityVoice"));
        resetter.m_DashAS = Source(Make("DashVoice"));
        resetter.m_GhostSpawners = new[] { spawner.gameObject };
        resetter.m_Pinkamena = pink.gameObject;
        resetter.m_PinkamenaTeleporter = Make("PinkamenaTeleporter", new Vector3(0f, 0.75f, 30f));
        // Checkpoint 0 at the entrance, where the player stands, and checkpoint 2.
        resetter.m_PlayerSpawners = Spawns(new Vector3(0f, 0.75f, 0f), new Vector3(0f, 0.75f, 0f), At(330f, 5f, 0.75f));
        // Spawners 0 and 2 stand where these two checkpoints stand, and spawner 1 repeats the
        // entrance.
        Checkpoint("Entrance", 0, new Vector3(0f, 0.75f, 0f));
        Checkpoint("DoorCheckpoint", 2, At(330f, 5f, 0.75f));
    }

    static void EndCellar()
    {
        Manager();
        // The player starts at z -20, behind the three rooms that lie along x at 0, 20 and 40.
        Player(true, new Vector3(0f, 0.75f, -20f));
        Make("EndCellar").AddComponent<EndCellarController>();

        // All ponies freed: the book and its portal.
        FinalBookController book = Interactive<FinalBookController>("Book", "Interactive", At(0f, 1.6f));
        // The portal starts hidden 1.6 m to the right-front of the middle and gets its own 0.5 m
        // box.
        book.m_PonyvillePortal = Make("Portal", At(30f, 1.6f), "Untagged", null, false);
        Box(book.m_PonyvillePortal);
        book.m_PonyvillePortal.AddComponent<PonyvillePortalController>();
        // Some freed: the rope.
        Interactive<FinalRopeController>("Rope", "Interactive", At(0f, 1.6f, Eye, 20f));
        // None freed: the final note and the enemy it reveals.
        FinalNoteController note = Interactive<FinalNoteController>("FinalNote", "Note", At(0f, 1.6f, Eye, 40f));
        note.noteStarstAtLine = 3;
        note.noteEndsAtLine = 5;
        // The final enemy starts hidden in the third room, with a 1 m box, an Animator and a
        // source for its knife clip.
        note.m_Pinkamena = Make("FinalPinkamena", At(30f, 1.8f, Eye, 40f), "FinalPinkamena", null, false);
        Box(note.m_Pinkamena, 1f);
        note.m_Pinkamena.AddComponent<Animator>();
        Source(note.m_Pinkamena);
        note.m_Pinkamena.AddComponent<CinematicPinkamenaController>().KnifeAttack = Clip("KnifeAttack");
    }

    static void Cupcake()
    {
        Manager();
        Player(false, new Vector3(0f, 0.75f, 0f));
        // The cupcake script sits on an object tagged GameManager; this scene also holds the real
        // manager from Manager.
        ThyCupcake cupcake = Make("ThyCupcake", default, "GameManager").AddComponent<ThyCupcake>();
        string[] names = { "Dash", "Fluttershy", "Apple", "Rarity", "Pinkie" };
        GameObject[] ponies = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Bearings 90 + 45i give 90 to 270: a half circle from right through behind to left, 3
            // m out, leaving straight ahead for the cupcake.
            ponies[i] = Make(names[i], At(90f + 45f * i, 3f, 0.75f));
            ponies[i].AddComponent<Animator>();
        }
        cupcake.Dash = ponies[0];
        cupcake.Fluttershy = ponies[1];
        cupcake.Apple = ponies[2];
        cupcake.Rarity = ponies[3];
        cupcake.Pinkie = ponies[4];
        cupcake.SoundManager = Make("SoundManager");
        Source(cupcake.SoundManager);
        Interactive<ThyCupcakeController>("Cupcake", "Interactive", At(0f, 1.6f));
    }

    static void Ending()
    {
        // No manager or player is built here, so Program's report can change only the ending, time
        // scale and cursor keys.
        SFB3RDGreets greets = Make("Greets").AddComponent<SFB3RDGreets>();
        greets.gameObject.AddComponent<Animator>();
        // The credits panel starts 600 below the origin.
        greets.creditsPanel = Make("Credits", new Vector3(0f, -600f, 0f));
        // One Text only; Program reads iText[0] for the ending key.
        greets.iText = new[] { Ui<Text>("EndingText", greets.transform) };
        greets.dialogueStrings = new[]
        {
            "The rope was the only way out of the cellar.",
            "She found you before you found the door.",
            "The portal closed behind you. You are home.",
        };
    }
}
