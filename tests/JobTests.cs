/*
 * Each test builds a handful of objects with the Stage helpers, drives the game with simulated
 * input (Input.SetAxis, Input.Hold, Press) and simulated time (Run, in seconds), then asserts on
 * the fields the game's controllers expose. Scene loads are observed through callbacks placed in
 * Host.Scenes by index, which either build the new scene's objects or set a captured variable such
 * as loaded. Many asserts only hold because an action takes effect within a Frame or two. Checks
 * written as x == null rely on Unity's overloaded equality, which reports a destroyed object as
 * null.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GUI = GameManagerController.GUISTATE;

/// <summary>One test a job of the game, named by what the player does and sees.</summary>
public class JobTests : Stage
{
    [Fact]
    public void StartLoadsTheLinesLoopsTheCellarAmbienceAndLocksTheCursor()
    {
        GameManagerController gm = null;
        // Scene 3 is only a callback, so gm is set when LoadScene runs it. The asserts then read
        // the text lines and ambience that the manager loads on start.
        Host.Scenes[3] = () => { gm = Manager(); Player(); };
        SceneManager.LoadScene(3);
        Run(0.1f);

        // The thought lines are expected as exactly these three entries. Note and dialogue lines
        // are checked only by one index each.
        Assert.Equal(new[] { "T0", "T1", "T2" }, gm.toughtTextLines);
        Assert.Equal("N3", gm.noteTextLines[3]);
        Assert.Equal("Bye", DialogueController.instance.textLines[1]);
        AudioSource foley = gm.audioManagerController.audioFoley;
        Assert.True(foley.isPlaying && foley.loop);
        Assert.Equal("Cellar", foley.clip.name);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void PauseOptionsSensitivityResumeAndQuitToMenu()
    {
        GameManagerController gm = Manager();
        FirstPersonController fps = Player().GetComponent<FirstPersonController>();
        Run(0.1f);

        // From free play, Cancel pauses: time stops and the cursor is confined rather than locked.
        Press("Cancel");
        Assert.Equal(GUI.PAUSED, gm.guistate);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gm.pausePanel.activeSelf);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        // A 45 mouse input while timeScale is 0 leaves the player facing +z, so looking is frozen
        // during the pause.
        Input.SetAxis("Mouse X", 45f);
        Run(Frame);
        Input.SetAxis("Mouse X", 0f);
        Near(Vector3.forward, fps.transform.forward);

        gm.ToggleOptions();
        // The slider is set to 5 and read, but sensitivity stays at 2 while paused. The new value
        // takes hold only on resume, checked further down.
        gm.cameraSensitivitySlider.value = 5f;
        gm.GetCameraSensitivity();
        // With options open, Cancel closes only the options panel and stays PAUSED.
        Press("Cancel");
        Assert.Equal(GUI.PAUSED, gm.guistate);
        Assert.False(gm.optionsPanel.activeSelf);
        Assert.Equal(2f, fps.cameraSensitivity);

        Press("Cancel");
        Assert.Equal(GUI.FREE, gm.guistate);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(5f, fps.cameraSensitivity);

        int loaded = -1;
        Host.Scenes[0] = () => loaded = 0;
        // Pauses again so that QuitToMenu runs from the pause state. The load of scene 0 shows
        // only after the next frame, when timeScale is back to 1 and the manager singleton is
        // gone.
        Press("Cancel");
        gm.QuitToMenu();
        Run(Frame);
        Assert.Equal(0, loaded);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManagerController.instance == null);
    }

    [Fact]
    public void LookAndWalkStopWhileHoldingRAndAfterLockMovement()
    {
        GameObject player = Player();
        Transform cam = Camera(player);
        Run(Frame);

        // With no pause, the same 45 input turns the view a quarter turn within one frame, from +z
        // to +x.
        Input.SetAxis("Mouse X", 45f);
        Run(Frame);
        Input.SetAxis("Mouse X", 0f);
        Near(Vector3.right, player.transform.forward);
        Input.SetAxis("Vertical", 1f);
        Run(1f);
        // One second of full Vertical input covers about 3 units along the new facing, hence the
        // 2.9 to 3.1 window.
        Assert.InRange(player.transform.position.x, 2.9f, 3.1f);

        Input.SetAxis("Vertical", 0f);
        Input.SetAxis("Mouse Y", 10f);
        // While R is held, 0.1 s of Mouse Y leaves the camera level. Releasing R lets the same
        // input pitch it up within a frame.
        Input.Hold("R", true);
        Run(0.1f);
        Assert.Equal(0f, cam.forward.y, 3);
        Input.Hold("R", false);
        Run(Frame);
        Assert.True(cam.forward.y > 0.3f);

        player.SendMessage("LockMovement");
        Input.SetAxis("Vertical", 1f);
        Run(0.5f);
        // After LockMovement, half a second of walking leaves x where it was.
        Assert.InRange(player.transform.position.x, 2.9f, 3.1f);
    }

    [Fact]
    public void CrosshairShowsWhatIsUnderTheViewWithinReach()
    {
        GameManagerController gm = Manager();
        GameObject player = Player(default, true);
        GameObject target = Ahead("Target", "Untagged");
        // Each tag is paired with the crosshair sprite expected when an object with that tag is
        // under the view. Untagged falls back to the default.
        var expected = new (string, Sprite)[]
        {
            ("Vent", gm.interactiveCrosshair), ("Interactive", gm.interactiveCrosshair), ("Door", gm.interactiveCrosshair),
            ("Item", gm.interactiveCrosshair), ("PhysicObject", gm.grabbyCrosshair), ("Note", gm.dialogueCrosshair),
            ("NPC", gm.dialogueCrosshair), ("Untagged", gm.defaultCrosshair),
        };
        foreach ((string tag, Sprite sprite) in expected)
        {
            target.tag = tag;
            // Two frames are allowed after each retag, so the crosshair may lag the raycast by one
            // frame.
            Run(2 * Frame);
            Assert.Same(sprite, gm.crosshair.sprite);
        }

        target.tag = "Note";
        // At z 3 the same Note target gives the default crosshair, so the reach ends nearer than
        // that.
        target.transform.position = new Vector3(0f, 0.6f, 3f);
        Run(2 * Frame);
        Assert.Same(gm.defaultCrosshair, gm.crosshair.sprite);
    }

    [Fact]
    public void NoteShowsItsLinesStopsTimeClosesAndWaitsOneSecond()
    {
        GameManagerController gm = Manager();
        GameObject player = Player(default, true);
        UpgradedNoteController note = With<UpgradedNoteController>(Ahead("Note", "Note"));
        note.noteStarstAtLine = 1;
        note.noteEndsAtLine = 2;
        Run(0.1f);

        Press("Fire1");
        Assert.Equal("\nN1\nN2", gm.noteText.text);
        Assert.True(gm.noteUIDisplay.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Press("Submit");
        Assert.False(gm.noteUIDisplay.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Straight after closing, Fire1 does not reopen the note. After a second it does, and then
        // Cancel also closes it and returns to FREE.
        Press("Fire1");
        Assert.False(gm.noteUIDisplay.activeSelf);
        Run(1f);
        Press("Fire1");
        Assert.True(gm.noteUIDisplay.activeSelf);
        Press("Cancel");
        Assert.False(gm.noteUIDisplay.activeSelf);
        Assert.Equal(GUI.FREE, gm.guistate);
    }

    [Fact]
    public void ThoughtHidesAfterItsTimeAndASecondOneRestartsIt()
    {
        GameManagerController gm = Manager();
        Run(0.1f);

        // A thought still shows 3 s after it starts. Starting another resets the timer, so 3 s
        // later the second is visible.
        gm.ToughtStart(1);
        Run(3f);
        Assert.True(gm.toughtText.gameObject.activeSelf);
        gm.ToughtStart(2);
        Run(3f);
        Assert.True(gm.toughtText.gameObject.activeSelf);
        // Argument 2 shows "T1".
        Assert.Equal("T1", gm.toughtText.text);
        // It hides between 3 and 4.5 s after the second start.
        Run(1.5f);
        Assert.False(gm.toughtText.gameObject.activeSelf);
    }

    [Fact]
    public void TalkTypesTheLinesInteractSkipsWaitsAndTheLastLineEnds()
    {
        GameManagerController gm = Manager();
        DialogueController dc = gm.GetComponent<DialogueController>();
        GameObject player = Player(default, true);
        // dialogueEndsAtLine 1 limits the talk to two lines, of which the second is "Bye".
        With<NPCController>(Ahead("NPC", "NPC")).dialogueEndsAtLine = 1;
        Run(0.1f);

        Press("Fire1");
        Assert.True(dc.dialogueBox.activeSelf);
        // 0.06 s into typing, Fire1 restarts the line, so 0.04 s later only its first character
        // "H" shows.
        Run(0.06f);
        Press("Fire1"); // begun again: from the first character
        Run(0.04f);
        Assert.Equal("H", dc.dialogueText.text);
        Run(0.04f);
        Press("Interact"); // on the frame the line ends: goes on
        // The next line is typing: after 0.06 s only "B" shows. Interact during typing skips to
        // the full line rather than advancing.
        Run(0.06f);
        Assert.Equal("B", dc.dialogueText.text);
        Press("Interact");
        Assert.Equal("Bye", dc.dialogueText.text);
        // Once the last line is complete the state is END with the End icon, and Interact closes
        // the box.
        Run(0.3f);
        Assert.Equal(DialogueController.STATE.END, dc.state);
        Assert.Equal("End", dc.dialogueStatusIcon.sprite.name);
        Press("Interact");
        Assert.False(dc.dialogueBox.activeSelf);
    }

    [Fact]
    public void ItemsShowTheirIconsAndTheKeysUnlockRevealAndWake()
    {
        GameManagerController gm = Manager();
        Player();
        GameObject key = Make("Key");
        // itemIndex 2 is the one that shows clippersIcon when picked up. The item then deactivates
        // itself.
        With<ItemController>(key).itemIndex = 2;
        DerpKeyController derpKey = DerpKey();
        // Derpy is made inactive (Active false) at a spot away from the player so that the key's
        // wake-up can be seen on its Animator.
        DerpyController derpy = Derpy(new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f));
        FinalLevelDoorController doorB = With<FinalLevelDoorController>(Make("DoorB"));
        PinkKeyController pinkKey = With<PinkKeyController>(Make("PinkKey"));
        pinkKey.unlockableObject = doorB.gameObject;
        pinkKey.pinkamena = Pinkamena(new Vector3(20f, 0f, 0f), true).gameObject;
        pinkKey.downGrate = Make("PinkGrate");
        pinkKey.switcher = Make("Switch");
        // Before any key is used, both the derp grate and the pink switcher start hidden.
        Run(0.2f);
        Assert.False(derpKey.downGrate.activeSelf);
        Assert.False(pinkKey.switcher.activeSelf);

        key.SendMessage("Action");
        Assert.True(gm.itemIconUIDisplay.gameObject.activeSelf);
        Assert.Same(gm.clippersIcon, gm.itemIconUIDisplay.sprite);
        Assert.False(key.activeSelf);

        derpKey.SendMessage("Action");
        Assert.True(derpKey.unlockableObject.GetComponent<FinalLevelDoorController>().isUnlocked);
        Assert.True(derpKey.downGrate.activeSelf);
        // Using the derp key lifts its up grate to y 2, besides unlocking its door, showing the
        // down grate, waking Derpy and hiding the key.
        Assert.Equal(2f, derpKey.upGrate.transform.position.y);
        Assert.True(derpy.GetComponent<Animator>().GetBool("Active"));
        Assert.False(derpKey.gameObject.activeSelf);

        pinkKey.SendMessage("Action");
        // The pink key's effects are checked after a frame, by which time the key compares equal
        // to null because it has been destroyed.
        Run(Frame);
        Assert.True(doorB.isUnlocked);
        Assert.True(pinkKey.downGrate.activeSelf && pinkKey.switcher.activeSelf);
        Assert.False(pinkKey.pinkamena.GetComponent<Animator>().GetBool("IsCrying"));
        Assert.True(pinkKey == null);
    }

    [Fact]
    public void LockedDoorSoundsAndUnlockedDoorLoadsItsLevel()
    {
        GameManagerController gm = Manager();
        Player();
        GameObject door = Make("Door");
        Audio(door);
        FinalLevelDoorController controller = With<FinalLevelDoorController>(door);
        controller.doorLockedSfx = new AudioClip("Locked");
        // m_NextLevel 3 selects the scene callback below. resetter stays null until that scene
        // actually loads.
        controller.m_NextLevel = 3;
        GameObject resetter = null;
        Host.Scenes[3] = () => { Player(); resetter = Make("Resetter", "LevelResetter"); };
        Run(0.1f);

        // A locked door only plays its locked clip and loads nothing.
        door.SendMessage("Action");
        Run(Frame);
        Assert.Equal("Locked", door.GetComponent<AudioSource>().oneShotClip.name);
        Assert.Null(resetter);
        door.SendMessage("Unlock");
        door.SendMessage("Action");
        Run(Frame);
        // After Unlock, the same Action loads scene 3. The manager then picks up that scene's
        // LevelResetter and restarts the cellar ambience.
        Assert.Same(resetter, gm.levelResetter);
        Assert.True(gm.audioManagerController.audioFoley.isPlaying);
        Assert.Equal("Cellar", gm.audioManagerController.audioFoley.clip.name);
    }

    [Fact]
    public void SwitchShowsItsLeverThenActivatesItsObjectsOnce()
    {
        GameObject plate = Make("Plate");
        MeshRenderer plateRenderer = With<MeshRenderer>(plate);
        Material lit = With<LightplateController>(plate).m_LightPlateOpenMat = new Material("Lit");
        GameObject trigger = Make("FinalTrigger");
        PinkamenaController pink = Pinkamena(new Vector3(20f, 0f, 0f), true);
        With<FinalPinkamenaTrigger>(trigger).m_pinkamena = pink.gameObject;
        // The switch starts DISABLED and is wired to the plate and the final trigger.
        UberSwitchController controller = Switch(UberSwitchController.STATE.DISABLED, plate, trigger);
        GameObject sw = controller.gameObject;
        Run(Frame);

        // The first Action only shows the lever and moves to TRIGGERED. An Action straight after
        // does nothing visible, since the plate keeps no material.
        sw.SendMessage("Action");
        Assert.True(controller.thisLever.activeSelf);
        Assert.Equal(UberSwitchController.STATE.TRIGGERED, controller.state);
        sw.SendMessage("Action");
        Assert.Null(plateRenderer.material);
        Run(0.5f);
        // After half a second, an Action activates: the plate gets its lit material, the lever
        // animates, Pinkamena stops crying and the trigger object is destroyed.
        sw.SendMessage("Action");
        Run(Frame);
        Assert.Same(lit, plateRenderer.material);
        Assert.True(controller.thisLever.GetComponent<Animator>().GetBool("Activate"));
        Assert.False(pink.GetComponent<Animator>().GetBool("IsCrying"));
        Assert.True(trigger == null);

        // The plate is cleared and the switch is used again to show it activates only once.
        plateRenderer.material = null;
        sw.SendMessage("Action");
        Assert.Null(plateRenderer.material);
    }

    [Fact]
    public void DialBoxOpensWhenTheFourRingsReadItsCode()
    {
        GameObject box = Make("DialBox");
        Animator anim = Anim(box);
        AudioSource audio = Audio(box);
        DialBoxMasterController master = With<DialBoxMasterController>(box);
        // Code 1234 means ring i must read i. Ring i is turned i times right after it is made, and
        // the box must stay shut until the final turn of ring 4.
        master.v_DialCode = 1234;
        master.o_DialSFX = new AudioClip("Dial");
        master.o_BoxOpenSFX = new AudioClip("Open");
        for (int i = 1; i <= 4; i++)
        {
            DialRingController ring = With<DialRingController>(Make("Ring" + i));
            ring.o_DBMController = master;
            ring.v_DialIndex = i;
            Run(Frame);
            for (int turn = 0; turn < i; turn++)
            {
                Assert.False(anim.GetBool("DialOpens"));
                ring.SendMessage("Action");
            }
        }

        // The box opens only once all four rings match, and its last one-shot is the open sound
        // rather than the dial sound.
        Assert.True(anim.GetBool("DialOpens"));
        Assert.Equal("Open", audio.oneShotClip.name);
    }

    [Fact]
    public void GrabMoveTurnDropAndThrow()
    {
        GameObject player = Player();
        Transform cam = Camera(player);
        OptimizedMagicGrabberController grabber = With<OptimizedMagicGrabberController>(cam.gameObject);
        grabber.grabbyPos = Make("Hold", "Untagged", cam);
        grabber.springJ = With<SpringJoint>(grabber.grabbyPos);
        grabber.launchForce = 100f;
        GameObject crate = Ahead("Crate", "PhysicObject");
        Rigidbody body = With<Rigidbody>(crate);
        Run(Frame);

        Input.Hold("Fire1", true);
        // Holding Fire1 on the crate for 0.1 s grabs it.
        Run(0.1f);
        Assert.Equal(OptimizedMagicGrabberController.STATE.HOLDING, grabber.state);
        Input.SetAxis("Mouse ScrollWheel", 1f);
        Run(0.1f);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Run(Frame);
        // One scroll step brings the held crate to z 1.75, nearer the camera.
        Assert.Equal(1.75f, crate.transform.position.z, 2);
        Input.Hold("R", true);
        Input.SetAxis("Mouse X", 10f);
        Run(Frame);
        // With R held, horizontal mouse input spins the crate instead of the view, turning its
        // forward toward -x.
        Assert.True(crate.transform.forward.x < -0.3f);

        Input.Hold("R", false);
        Input.SetAxis("Mouse X", 0f);
        Input.Hold("Fire1", false);
        Run(0.1f);
        Assert.Equal(OptimizedMagicGrabberController.STATE.FREE, grabber.state);
        // Letting go drops the crate and leaves its drag at 0.
        Assert.Equal(0f, body.drag);
        Input.Hold("Fire1", true);
        Run(0.1f);
        // Fire2 while holding throws the crate: it is released and launched forward along +z.
        Press("Fire2");
        Assert.Equal(OptimizedMagicGrabberController.STATE.FREE, grabber.state);
        Assert.True(body.velocity.z > 1f);
    }

    [Fact]
    public void VentIsPushedOpenWithItsSound()
    {
        Manager();
        GameObject player = Player(default, true);
        GameObject vent = Ahead("Vent", "Vent");
        Rigidbody body = With<Rigidbody>(vent);
        // The vent starts kinematic so it stays put until pushed.
        body.isKinematic = true;
        With<VentController>(vent).ventSFX = new AudioClip("Vent");
        AudioSource audio = Audio(vent);
        Run(0.1f);

        Press("Fire1");
        Run(0.2f);
        Assert.Equal("Vent", audio.oneShotClip.name);
        Assert.False(body.isKinematic);
        // Within 0.2 s of Fire1 the vent plays its clip, becomes a dynamic body and moves past z
        // 1.6.
        Assert.True(vent.transform.position.z > 1.6f);
    }

    [Fact]
    public void MagicLightAndCrouchStandingUpOnlyWithRoomAbove()
    {
        GameObject player = Player();
        GameObject beacon = player.GetComponent<TwilightController>().magicBeacon;
        Run(Frame);

        Assert.False(beacon.activeSelf);
        // F toggles the magic beacon on and off.
        Press("F");
        Assert.True(beacon.activeSelf);
        Press("F");
        Assert.False(beacon.activeSelf);

        // Crouch halves the player's y scale to 0.5.
        Press("Crouch");
        Assert.Equal(0.5f, player.transform.localScale.y);
        // A box at y 1.2 above the crouched player blocks standing up. Once it is deactivated,
        // Crouch restores scale 1 and a controller height of 1.5.
        GameObject ceiling = At("Ceiling", new Vector3(0f, 1.2f, 0f));
        Box(ceiling);
        Press("Crouch");
        Assert.Equal(0.5f, player.transform.localScale.y);
        ceiling.SetActive(false);
        Press("Crouch");
        Assert.Equal(1f, player.transform.localScale.y);
        Assert.Equal(1.5f, player.GetComponent<CharacterController>().height);
    }

    [Fact]
    public void EnemyHitHurtsAndRedsTheScreenAndHealingClearsIt()
    {
        GameManagerController gm = Manager();
        Player();
        GameObject hit = At("Hit", new Vector3(0f, 0f, 5f));
        // The hit is a trigger box placed 5 units away, then moved onto the player so the overlap
        // begins during Run.
        Box(hit, 1f, true);
        With<EnemyHitController>(hit).damage = 25f;
        GameObject potion = Make("Potion");
        With<ItemController>(potion).health = 25f;
        Run(0.1f);

        hit.transform.position = Vector3.zero;
        Run(0.2f);
        // 25 damage gives an overlay alpha of 0.25 and the Damage clip on the enemy source. A 25
        // health potion brings the alpha back to 0.
        Assert.Equal(0.25f, gm.bloodSplatterOverlay.color.a, 3);
        Assert.Equal("Damage", gm.audioManagerController.audioEnemy.oneShotClip.name);
        potion.SendMessage("Action");
        Assert.Equal(0f, gm.bloodSplatterOverlay.color.a, 3);
    }

    [Fact]
    public void DeathShowsThePanelAndRespawnsAtTheCheckpointWithCellarAReset()
    {
        GameManagerController gm = Manager();
        GameObject player = Player(new Vector3(0f, 0f, 10f));
        CellarALevelResetterController resetter = With<CellarALevelResetterController>(Make("Resetter", "LevelResetter"));
        gm.levelResetter = resetter.gameObject;
        resetter.m_DeathCam = Hidden("DeathCam");
        resetter.m_FluttershyAS = Audio(Make("Fluttershy"));
        resetter.m_ApplejackAS = Audio(Make("Applejack"));
        Vector3 spawn = new Vector3(0f, 0f, -10f);
        resetter.m_PlayerSpawners = new[] { At("Spawn", spawn).transform };
        resetter.m_DerpyEnemyPrefab = Derpy(default, new Vector3(30f, 0f, 0f)).gameObject;
        // The Derpy built here also serves as the prefab the resetter spawns after death.
        Host.MakePrefab(resetter.m_DerpyEnemyPrefab);
        resetter.m_DerpySpawn = At("DerpySpawn", new Vector3(20f, 0f, 20f));
        DerpKeyController key = DerpKey();
        resetter.m_DerpyKey = key.gameObject;
        resetter.m_UnlockedDoor = key.unlockableObject;
        resetter.m_ExitGate = key.downGrate;
        resetter.m_DungeonGate = key.upGrate;
        UberSwitchController sw = Switch(UberSwitchController.STATE.ENABLED);
        resetter.m_DungeonSwitch = sw.gameObject;
        // The checkpoint trigger overlaps the player at z 10. The respawn is still expected at the
        // spawner, at z -10.
        GameObject checkpoint = At("Checkpoint", player.transform.position);
        Box(checkpoint, 2f, true);
        With<CheckpointController>(checkpoint);
        Run(0.2f);
        GameObject firstDerpy = GameObject.FindGameObjectWithTag("Derpy");

        // The key and the switch are used before death so that the reset has changed state to
        // undo.
        key.SendMessage("Action");
        sw.SendMessage("Action");
        // 100 damage kills: within a frame the death panel shows, the player is hidden and the
        // death camera is on.
        player.SendMessage("ReceiveDamage", 100f);
        Run(Frame);
        Assert.True(gm.deathPanel.activeSelf);
        Assert.False(player.activeSelf);
        Assert.True(resetter.m_DeathCam.activeSelf);
        // After 9 s the player is back at the spawn and the first Derpy is destroyed. A new Derpy
        // exists, and the key, door, grates and switch are back in their starting states.
        Run(9f);

        Assert.True(player.activeSelf);
        Assert.False(gm.deathPanel.activeSelf);
        Near(spawn, player.transform.position);
        Assert.True(firstDerpy == null);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Derpy"));
        Assert.True(key.gameObject.activeSelf);
        Assert.False(key.unlockableObject.GetComponent<FinalLevelDoorController>().isUnlocked);
        Assert.False(key.downGrate.activeSelf);
        Assert.True(key.upGrate.activeSelf);
        Assert.Equal(0f, key.upGrate.transform.position.y);
        Assert.Equal(UberSwitchController.STATE.ENABLED, sw.state);
    }

    [Fact]
    public void DerpyWaitsLaughsChasesOnceActivatedAndDiesNearItsBox()
    {
        Player();
        // Derpy is 10 units ahead and its box is at (1.5, 0, 5), between it and the player.
        DerpyController derpy = Derpy(new Vector3(0f, 0f, 10f), new Vector3(1.5f, 0f, 5f));
        Animator anim = derpy.GetComponent<Animator>();
        Run(0.1f);

        // IsAware starts its animation but it waits without moving. Only Activate makes it chase.
        derpy.SendMessage("IsAware");
        Run(0.5f);
        Assert.True(anim.GetBool("Active"));
        Assert.Equal(DerpyController.STATE.WAITING, derpy.state);
        Assert.Equal(10f, derpy.transform.position.z);

        derpy.SendMessage("Activate");
        Run(0.5f);
        Assert.Equal(DerpyController.STATE.CHASING, derpy.state);
        Assert.True(derpy.headTrigger.activeSelf);
        Assert.True(derpy.transform.position.z < 9f);
        // While chasing toward the player it passes its box, and within 1.5 s it dies there and
        // drops its head trigger.
        Run(1.5f);
        Assert.Equal(DerpyController.STATE.DEAD, derpy.state);
        Assert.True(anim.GetBool("Death"));
        Assert.False(derpy.headTrigger.activeSelf);
    }

    [Fact]
    public void EnemyCriesWakesSpotsChasesAttacksAndAttacksADoor()
    {
        GameObject player = Player();
        PinkamenaController pink = Pinkamena(new Vector3(0f, 0f, 10f), true);
        NavMeshAgent agent = pink.GetComponent<NavMeshAgent>();
        Animator anim = pink.GetComponent<Animator>();
        GameObject downer = Make("Downer", "Untagged", pink.transform);
        With<DownerController>(downer).parent = pink.gameObject;
        Run(0.1f);
        Assert.Equal(PinkamenaController.STATE.CRYING, pink.state);
        Assert.False(pink.fovObject.activeSelf);

        // Pinkamena starts CRYING with its field of view hidden. IsAware and SensesActive stop the
        // crying.
        pink.SendMessage("IsAware");
        pink.SendMessage("SensesActive");
        Run(0.1f);
        Assert.False(anim.GetBool("IsCrying"));
        // Moving the player to 4 units away gets it spotted within a frame.
        player.transform.position = new Vector3(0f, 0f, 6f);
        Run(Frame);
        Assert.Equal(PinkamenaController.STATE.CHASING, pink.state);
        // Within a second of chasing it attacks with its agent stopped.
        Run(1f);
        Assert.True(anim.GetBool("Attack"));
        Assert.True(agent.isStopped);

        pink.SendMessage("RepeatAttack");
        // A RepeatAttack and a door blocking its path keep the agent stopped. About a second later
        // it moves again.
        downer.SendMessage("DoorIsObstacle");
        Assert.True(agent.isStopped);
        Run(1.1f);
        Assert.False(agent.isStopped);
    }

    [Fact]
    public void SpawnerSendsAGhostThatFollowsAndVanishes_GhostWallAppearsOnce()
    {
        GameObject player = Player(new Vector3(0f, 0f, -5f));
        // The player starts at z -5, outside the wall trigger, and walks onto the spawner at the
        // origin.
        Spawner(Ghost(), Vector3.zero, new Vector3(5f, 0f, 0f));
        GameObject wallTrigger = Make("WallTrigger");
        Box(wallTrigger, 2f, true);
        GhostWallTriggerController walls = With<GhostWallTriggerController>(wallTrigger);
        walls.m_GhostWall = Hidden("GhostWall");
        walls.m_DeactivatedWall = Make("OldWall");
        Run(Frame);

        player.transform.position = Vector3.zero;
        Run(0.1f);
        // Entering spawns exactly one ghost clone, swaps the walls and deactivates the trigger, so
        // the swap cannot repeat.
        Assert.Equal(1, Count("Ghost(Clone)"));
        Assert.True(walls.m_GhostWall.activeSelf);
        Assert.False(walls.m_DeactivatedWall.activeSelf);
        Assert.False(wallTrigger.activeSelf);
        GameObject ghost = Named("Ghost(Clone)");
        Run(1f);
        // The ghost starts 5 units off along x and closes on the player within a second. About 5 s
        // after spawning it is gone.
        Assert.True(ghost.transform.position.x < 2f);
        Run(4f);
        Assert.True(ghost == null);
    }

    [Fact]
    public void PonyTurnsToFaceThePlayerWithoutTilting()
    {
        // The player is 3 units along x and 2 units higher. Facing exactly +x shows the pony turns
        // only about the vertical axis.
        Player(new Vector3(3f, 2f, 0f));
        GameObject pony = Make("Pony");
        With<LookatPlayerController>(pony);
        Run(2 * Frame);

        Near(Vector3.right, pony.transform.forward);
    }

    [Fact]
    public void FinalNoteRevealsTheEnemyWhoseAttackEndsTheGame_RopeAndPortalEndItToo()
    {
        GameManagerController gm = Manager();
        GameObject player = Player(default, true);
        int loaded = -1;
        Host.Scenes[7] = () => loaded = 7;
        With<EndCellarController>(Make("EndCellar"));
        // The final enemy starts inactive, just ahead of the player, with a small collider.
        GameObject enemy = Make("FinalPinkamena", "FinalPinkamena", null, new Vector3(0f, 0.6f, 1.8f), false);
        Box(enemy, 0.5f);
        Anim(enemy);
        Audio(enemy);
        With<CinematicPinkamenaController>(enemy);
        FinalNoteController note = With<FinalNoteController>(Ahead("FinalNote", "Note"));
        note.noteEndsAtLine = 1;
        note.m_Pinkamena = enemy;
        Run(0.1f);
        // Cancel here moves the GUI to TRANSITION instead of pausing.
        Press("Cancel");
        Assert.Equal(GUI.TRANSITION, gm.guistate);

        // Reading the final note reveals the enemy and enters READINGNOTE.
        Press("Fire1");
        Assert.True(enemy.activeSelf);
        Assert.Equal(GUI.READINGNOTE, gm.guistate);
        Press("Cancel");
        // After closing the note, walking input leaves the player at z 0, while the enemy attacks
        // and the screen fader shows.
        Input.SetAxis("Vertical", 1f);
        Run(0.5f);
        Assert.Equal(0f, player.transform.position.z);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Attack"));
        Assert.True(gm.screenFader.activeSelf);
        // About 3 s later scene 7 loads with ending index 1.
        Run(3f);
        Assert.Equal(7, loaded);
        Assert.Equal(1, gm.m_EndingIndex);

        // The rope selects ending 0.
        With<FinalRopeController>(Make("Rope")).SendMessage("Action");
        Assert.Equal(0, gm.m_EndingIndex);
        FinalBookController book = With<FinalBookController>(Make("Book"));
        book.m_PonyvillePortal = Hidden("Portal");
        With<PonyvillePortalController>(book.m_PonyvillePortal);
        // The book opens the portal. Once PortalFullyOpen is sent it is tagged Interactive, and
        // using it selects ending 2.
        book.SendMessage("Action");
        Assert.True(book.m_PonyvillePortal.activeSelf);
        book.m_PonyvillePortal.SendMessage("PortalFullyOpen");
        Assert.Equal("Interactive", book.m_PonyvillePortal.tag);
        book.m_PonyvillePortal.SendMessage("Action");
        Assert.Equal(2, gm.m_EndingIndex);
    }

    [Fact]
    public void EndingSceneTypesTheEndingsLineScrollsTheCreditsAndReturnsToTheMenu()
    {
        GameManagerController gm = Manager();
        Player();
        SFB3RDGreets greets = null;
        int loaded = -1;
        Host.Scenes[7] = () =>
        {
            greets = With<SFB3RDGreets>(Make("Greets"));
            Anim(greets.gameObject);
            greets.creditsPanel = Make("Credits");
            // The ending scene types into a single Text. Ending 2 picks the third string, "two".
            greets.iText = new[] { Ui<Text>("Line", null) };
            greets.dialogueStrings = new[] { "zero", "one", "two" };
        };
        Host.Scenes[0] = () => loaded = 0;
        Run(Frame);

        gm.GetEnding(2);
        // Within a second the line is typed, and the manager from the previous scene compares
        // equal to null.
        Run(1f);
        Assert.Equal("two", greets.iText[0].text);
        Assert.True(gm == null);
        // 2.5 s later the line is cleared and the credits panel has begun rising. Some 16 s after
        // that the menu, scene 0, loads.
        Run(2.5f);
        Assert.Equal("", greets.iText[0].text);
        Assert.True(greets.creditsPanel.transform.position.y > 0f);
        Run(16f);
        Assert.Equal(0, loaded);
    }

    [Fact]
    public void CupcakeKillsThePoniesAndTellsTheSoundManager()
    {
        Manager();
        GameObject player = Player(default, true);
        // The cupcake script is put on an object tagged GameManager.
        ThyCupcake cupcake = With<ThyCupcake>(Make("ThyCupcake", "GameManager"));
        GameObject[] ponies = { Make("Dash"), Make("Fluttershy"), Make("Apple"), Make("Rarity"), Make("Pinkie") };
        foreach (GameObject pony in ponies) Anim(pony);
        (cupcake.Dash, cupcake.Fluttershy, cupcake.Apple, cupcake.Rarity, cupcake.Pinkie) = (ponies[0], ponies[1], ponies[2], ponies[3], ponies[4]);
        // A Recorder on the sound manager logs the message names it receives, so the assert can
        // check that exactly one call, CupcakeDied, was made.
        Recorder sound = With<Recorder>(cupcake.SoundManager = Make("SoundManager"));
        GameObject thing = Ahead("Cupcake", "Interactive");
        With<ThyCupcakeController>(thing);
        Run(0.1f);

        // Using the cupcake plays Death on all five ponies and then hides the cupcake.
        Press("Fire1");
        Assert.All(ponies, pony => Assert.True(pony.GetComponent<Animator>().GetBool("Death")));
        Assert.Equal(new[] { "CupcakeDied" }, sound.Calls);
        Assert.False(thing.activeSelf);
    }
}
