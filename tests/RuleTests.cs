/*
 * Each test builds a small world from Stage's helpers, advances simulated time with Run or Press,
 * and asserts one rule of play through public fields and states. Messages are sent by name with
 * SendMessage, so handlers are reached without direct calls. Waits are picked to straddle a timing
 * edge, such as 2.9 against 3.1 seconds or 8.9 against 9.1, so a changed delay makes a test fail.
 * Tests that loop over cases clear the world themselves for each case.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using GUI = GameManagerController.GUISTATE;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : Stage
{
    [Fact]
    public void DialRingWrapsAfterNineAndEachRingIsADigitOfTheCode()
    {
        GameObject box = Make("DialBox");
        Anim(box);
        AudioSource audio = Audio(box);
        DialBoxMasterController master = With<DialBoxMasterController>(box);
        // Only this one ring is built against code 10, so every clip played on the box's
        // AudioSource comes from this ring's turns.
        master.v_DialCode = 10;
        master.o_DialSFX = new AudioClip("Dial");
        master.o_BoxOpenSFX = new AudioClip("Open");
        DialRingController ringC = With<DialRingController>(Make("RingC"));
        ringC.o_DBMController = master;
        ringC.v_DialIndex = 3;
        // One frame lets the components run their first update before the test acts.
        Run(Frame);

        // Trace: turn 1 plays the open clip, turns 2 to 10 only play the dial clip, and turn 11
        // opens again, so the ring repeats every ten turns.
        ringC.SendMessage("Action");
        Assert.Equal("Open", audio.oneShotClip.name);
        for (int turn = 2; turn <= 10; turn++) ringC.SendMessage("Action");
        Assert.Equal("Dial", audio.oneShotClip.name);
        // After ten turns the ring faces forward again, checked to within 0.05 units.
        Near(Vector3.forward, ringC.transform.forward);
        ringC.SendMessage("Action");
        Assert.Equal("Open", audio.oneShotClip.name);
    }

    [Fact]
    public void PauseAndOptionsOpenOnlyFromTheirStates()
    {
        GameManagerController gm = Manager();
        Player();
        Run(0.1f);

        // From FREE, ToggleOptions is expected to do nothing: the state stays FREE and the options
        // panel stays hidden.
        gm.ToggleOptions();
        Assert.Equal(GUI.FREE, gm.guistate);
        Assert.False(gm.optionsPanel.activeSelf);
        // While a note is open, pause is refused and READINGNOTE holds.
        gm.EnableNote(0, 0);
        gm.TogglePause();
        Assert.Equal(GUI.READINGNOTE, gm.guistate);
        Assert.False(gm.pausePanel.activeSelf);
        gm.DisableNote();
        gm.DisableGUI();
        // Once the GUI is disabled, a full Cancel press and release still must not show the pause
        // panel.
        Press("Cancel");
        Assert.False(gm.pausePanel.activeSelf);
    }

    [Fact]
    public void RepeatedDeathSchedulesOneReset()
    {
        GameManagerController gm = Manager();
        Player();
        // The recorder is both tagged and assigned, so the test holds whichever way the manager
        // finds its resetter.
        Recorder resetter = With<Recorder>(Make("Resetter", "LevelResetter"));
        gm.levelResetter = resetter.gameObject;
        Run(0.1f);

        // The second death comes 1s into the first one's countdown. After 10.5s in all, the
        // resetter must have seen exactly one PlayerDead and then one Reset, and the GUI must be
        // FREE again.
        gm.PlayerDead();
        Run(1f);
        gm.PlayerDead();
        Run(9.5f);
        Assert.Equal(new[] { "PlayerDead", "Reset" }, resetter.Calls);
        Assert.Equal(GUI.FREE, gm.guistate);
    }

    [Fact]
    public void FreePonyPicksWhereTheEndCellarStarts_AllFourSomeOrNone()
    {
        // Expected start point for each freed set: all four gives the almost-good point (1,0,0).
        // Two of them, or a lone 9 outside 1 to 4, gives the bad point (2,0,0). None gives the
        // worst point (3,0,0).
        var cases = new (int[] freed, Vector3 start)[]
        {
            (new[] { 1, 2, 3, 4 }, new Vector3(1f, 0f, 0f)),
            (new[] { 4, 2 }, new Vector3(2f, 0f, 0f)),
            (new[] { 9 }, new Vector3(2f, 0f, 0f)),
            (new int[0], new Vector3(3f, 0f, 0f)),
        };
        foreach ((int[] freed, Vector3 start) in cases)
        {
            // The constructor clears only once per test, so each case clears the world again.
            // Scene 5 gets an empty loader so that LoadLevel(5) has a scene to load.
            Host.Clear();
            Host.Scenes[5] = () => { };
            GameManagerController gm = Manager();
            gm.m_ECSPAlmostGoodEnding = new Vector3(1f, 0f, 0f);
            gm.m_ECSPBadEnding = new Vector3(2f, 0f, 0f);
            gm.m_ECSPWorstEnding = new Vector3(3f, 0f, 0f);
            // The player starts at (7,0,7), away from all three points, so a Near match shows the
            // player was moved.
            GameObject player = Player(new Vector3(7f, 0f, 7f));
            player.GetComponent<TwilightController>().isUnique = true;
            Run(Frame);

            foreach (int pony in freed) gm.FreePony(pony);
            gm.LoadLevel(5);
            Run(Frame);
            Near(start, player.transform.position);
        }
    }

    [Fact]
    public void LifeClampsAtZeroAndMaxlifeAndTheOverlayShowsWhatIsLost()
    {
        GameManagerController gm = Manager();
        GameObject player = Player();
        gm.levelResetter = With<Recorder>(Make("Resetter")).gameObject;
        Run(Frame);

        // Overlay alpha tracks the share of life lost: 70 damage shows 0.7. Healing 500 clamps
        // back to full, so 10 more damage shows 0.1.
        player.SendMessage("ReceiveDamage", 70f);
        // The third argument compares to three decimal places.
        Assert.Equal(0.7f, gm.bloodSplatterOverlay.color.a, 3);
        player.SendMessage("ReceiveHealth", 500f);
        player.SendMessage("ReceiveDamage", 10f);
        Assert.Equal(0.1f, gm.bloodSplatterOverlay.color.a, 3);
        // 150 damage against the 90 left clamps at zero: alpha 1 and DEAD. The 10 health given
        // afterwards still counts and brings alpha to 0.9.
        player.SendMessage("ReceiveDamage", 150f);
        Assert.Equal(1f, gm.bloodSplatterOverlay.color.a, 3);
        Assert.Equal(GUI.DEAD, gm.guistate);
        player.SendMessage("ReceiveHealth", 10f);
        Assert.Equal(0.9f, gm.bloodSplatterOverlay.color.a, 3);
    }

    [Fact]
    public void EnemyLosesInterestOnlyAfterTime2LoseInterestThenWaitsAndPatrols()
    {
        // The player stands 100 units behind, outside both sense triggers, so only the sent
        // messages drive the state.
        Player(new Vector3(0f, 0f, -100f));
        PinkamenaController pink = Pinkamena(new Vector3(0f, 0f, 10f), false);
        Run(Frame);

        pink.SendMessage("PlayerSpotted");
        // Timeline after losing sight: still CHASING at 2.9s and WAITING by 3.1s, so interest is
        // lost between the two. PATROLLING by 5.7s, heading for the waypoint that Pinkamena() put
        // 6 units ahead.
        pink.SendMessage("LostSightOfPlayer");
        Run(2.9f);
        Assert.Equal(PinkamenaController.STATE.CHASING, pink.state);
        Run(0.2f);
        Assert.Equal(PinkamenaController.STATE.WAITING, pink.state);
        Run(2.6f);
        Assert.Equal(PinkamenaController.STATE.PATROLLING, pink.state);
        Near(GameObject.FindGameObjectWithTag("Waypoint").transform.position, pink.GetComponent<NavMeshAgent>().destination);
    }

    [Fact]
    public void CheckpointIsReportedOnce()
    {
        Recorder resetter = With<Recorder>(Make("Resetter", "LevelResetter"));
        GameObject player = Player(new Vector3(0f, 0f, -5f));
        GameObject checkpoint = Make("Checkpoint");
        Box(checkpoint, 2f, true);
        With<CheckpointController>(checkpoint).m_CheckpointIndex = 2;
        Run(Frame);

        // The player goes in, out and in again through the 2-unit trigger at the origin. The
        // second entry must not report, so only one GetCheckpoint 2 is recorded.
        foreach (float z in new[] { 0f, -5f, 0f })
        {
            player.transform.position = new Vector3(0f, 0f, z);
            Run(0.1f);
        }
        Assert.Equal(new[] { "GetCheckpoint 2" }, resetter.Calls);
    }

    [Fact]
    public void GhostSpawnerIsReArmedOnlyByReEnable()
    {
        GameObject player = Player(new Vector3(0f, 0f, -5f));
        GhostSpanwerController spawner = Spawner(Ghost(), Vector3.zero, new Vector3(9f, 0f, 0f));
        Run(Frame);

        // Two entries into the spawner trigger make only one clone. The template keeps the name
        // Ghost, so it is not counted.
        foreach (float z in new[] { 0f, -5f, 0f, -5f })
        {
            player.transform.position = new Vector3(0f, 0f, z);
            Run(0.1f);
        }
        Assert.Equal(1, Count("Ghost(Clone)"));
        // After ReEnable, the next entry from -5 back to the origin makes a second clone.
        spawner.SendMessage("ReEnable");
        player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(2, Count("Ghost(Clone)"));
    }

    [Fact]
    public void DialogueStaysOpenWithTheSplitIconWhenAnActionFollows()
    {
        GameManagerController gm = Manager();
        Run(Frame);
        DialogueController dc = DialogueController.instance;

        // After 0.5s of text at characterSpeed 1, Interact must not close the dialogue. The state
        // goes IDLE with the box still shown, the split icon up and the crosshair hidden.
        dc.DialogueStart(2, 2, true, 0);
        Run(0.5f);
        Press("Interact");
        Assert.Equal(DialogueController.STATE.IDLE, dc.state);
        Assert.True(dc.dialogueBox.activeSelf);
        Assert.Equal("Split", dc.dialogueStatusIcon.sprite.name);
        Assert.False(gm.crosshair.gameObject.activeSelf);
    }

    [Fact]
    public void CellarBResetterReArmsTheSpawnersAtCheckpoint0AndWarpsTheEnemyAt2()
    {
        GameManagerController gm = Manager();
        GameObject player = Player(new Vector3(0f, 0f, -5f));
        CellarBLevelResetterController resetter = With<CellarBLevelResetterController>(Make("Resetter", "LevelResetter"));
        gm.levelResetter = resetter.gameObject;
        resetter.m_DeathCam = Hidden("DeathCam");
        resetter.m_RarityAS = Audio(Make("Rarity"));
        resetter.m_DashAS = Audio(Make("Dash"));
        // Only entries 0 and 2 are filled, matching the two checkpoints this test reaches. Entry 2
        // sits 20 units ahead.
        resetter.m_PlayerSpawners = new[] { Make("Spawn0").transform, null, At("Spawn2", new Vector3(0f, 0f, 20f)).transform };
        resetter.m_GhostSpawners = new[] { Spawner(Ghost(), Vector3.zero, new Vector3(50f, 0f, 0f)).gameObject };
        GameObject pink = Make("Pinkamena");
        With<NavMeshAgent>(pink);
        Audio(pink);
        resetter.m_Pinkamena = pink;
        resetter.m_PinkamenaTeleporter = At("Teleporter", new Vector3(40f, 0f, 0f));
        Run(Frame);

        // Checkpoint 0 case: the player first steps into the spawner at the origin. After death
        // and a 9.2s wait, one clone exists and Pinkamena has not left the origin.
        resetter.SendMessage("GetCheckpoint", 0);
        player.transform.position = Vector3.zero;
        Run(0.1f);
        gm.PlayerDead();
        Run(9.2f);
        Assert.Equal(1, Count("Ghost(Clone)"));
        Assert.Equal(Vector3.zero, pink.transform.position);

        // Checkpoint 2 case: the reset must put Pinkamena on the teleporter at (40,0,0).
        resetter.SendMessage("GetCheckpoint", 2);
        gm.PlayerDead();
        Run(9.1f);
        Near(new Vector3(40f, 0f, 0f), pink.transform.position);
    }

    [Fact]
    public void WithoutACheckpointDeathReloadsTheLevel()
    {
        GameManagerController gm = Manager();
        Player();
        CellarALevelResetterController resetter = With<CellarALevelResetterController>(Make("Resetter", "LevelResetter"));
        gm.levelResetter = resetter.gameObject;
        resetter.m_CurrentLevelIndex = 3;
        resetter.m_DeathCam = Hidden("DeathCam");
        resetter.m_FluttershyAS = Audio(Make("Fluttershy"));
        resetter.m_ApplejackAS = Audio(Make("Applejack"));
        resetter.m_DerpyEnemyPrefab = Make("Derpy");
        // Derpy is registered as a prefab, and scene 3's loader writes to loaded, so loaded shows
        // whether and when the reload happened.
        Host.MakePrefab(resetter.m_DerpyEnemyPrefab);
        resetter.m_DerpySpawn = Make("DerpySpawn");
        int loaded = -1;
        Host.Scenes[3] = () => loaded = 3;
        Run(Frame);

        gm.PlayerDead();
        // The reload must land between 8.9s and 9.1s after death, the same window that the other
        // reset tests' 9.1s to 9.5s waits clear.
        Run(8.9f);
        Assert.Equal(-1, loaded);
        Run(0.2f);
        Assert.Equal(3, loaded);
    }
}
