/*
 * Persistent singleton that owns the game's GUI state, overlays and level flow across scene loads.
 * Update reads Cancel and Submit according to guistate, which switches between pause, options,
 * note reading, death and transitions. Pausing and note reading set timeScale to 0 and message the
 * Player-tagged object to lock its camera. FreePony records which rescues happened and picks the
 * player's spawn position for scene 5. LoadLevel stores m_CurrentLevel before loading so
 * OnLevelWasLoaded can rebind the player, level resetter and audio for that scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

public class GameManagerController : MonoBehaviour
{
//levels indexes
    public int m_CurrentLevel = 3;

//singleton
    public static GameManagerController instance;

//audio manager
    public AudioManagerController audioManagerController;

//player instance
    [SerializeField] private GameObject playerInstance;
    /// <summary>
    /// Spawn point used when scene 5 loads. FreePony and OnLevelWasLoaded choose it from the three
    /// m_ECSP positions.
    /// </summary>
    [SerializeField] private Vector3 m_EndCellarStartingPos;

//player/mouse control
    public float cameraSensitivity;
    public Slider cameraSensitivitySlider;

//Blood splatter effect
    public Image bloodSplatterOverlay;
    
//purple Text
    public Text toughtText;

    public TextAsset textToughtFile;
    public string[] toughtTextLines;
    
//note dialogue
    public GameObject noteUIDisplay;
    public Text noteText;

    public TextAsset noteToughtFile;
    public string[] noteTextLines;

//ending controller
    [SerializeField] private bool m_FluttershyFree;
    [SerializeField] private bool m_ApplejackFree;
    [SerializeField] private bool m_RarityFree = false;
    [SerializeField] private bool m_RainbowDashFree;
    /// <summary>
    /// Starts true and is cleared by the first FreePony call. If it is still true when scene 5
    /// loads, the worst-ending position is used.
    /// </summary>
    [SerializeField] private bool m_NoPoniesFree = true;
    [SerializeField] private bool m_AllPoniesFree = false;

    public Vector3 m_ECSPAlmostGoodEnding;
    public Vector3 m_ECSPBadEnding;
    public Vector3 m_ECSPWorstEnding;

//status panel
    public GameObject statusPanel;
    /// <summary>
    /// Stored by GetEnding and handed out by SetEnding.
    /// </summary>
    public int m_EndingIndex = 0;

//dialogue crosshair
    public Image crosshair;
    public Sprite defaultCrosshair;
    public Sprite interactiveCrosshair;
    public Sprite grabbyCrosshair;
    public Sprite dialogueCrosshair;

    public Image itemIconUIDisplay;
    public Sprite clippersIcon;
    public Sprite keyIcon;

//enemy tracker
    public GameObject enemy;

//level resetter
    public float m_TimeBeforeRespawn = 9f;
    public GameObject levelResetter;

//panels
    public GameObject pausePanel;
    public GameObject optionsPanel;
    public GameObject deathPanel;
    public GameObject screenFader;

//gameplay States handles
    public enum GUISTATE {FREE, PAUSED, OPTIONS, READINGNOTE, TRANSITION, DEAD}
    /// <summary>
    /// TRANSITION and DEAD have no case in Update, so Cancel and Submit are ignored in those
    /// states.
    /// </summary>
    public GUISTATE guistate;

///////////////////////////////////////////////////////
    
    void Awake() {
        if (instance==null){
            instance = this;
        } 
        else {
            Destroy(gameObject);
        }
    }

    void Start() {
        toughtTextLines = (textToughtFile.text.Split('\n'));
        toughtText.text = "";

        noteTextLines = (noteToughtFile.text.Split('\n'));
        noteText.text = "";

        // Keeps this manager alive across SceneManager.LoadScene, so OnLevelWasLoaded runs on it
        // for every later scene.
        DontDestroyOnLoad(instance);
        audioManagerController.NewLevelFoley(1);

        //Find player
        playerInstance = GameObject.FindGameObjectWithTag("Player");

        cameraSensitivity = cameraSensitivitySlider.value;
        GetCameraSensitivity();
    }

    void Update() {
        switch (guistate) {
            case (GUISTATE.FREE):
                if (CrossPlatformInputManager.GetButtonDown("Cancel")) {
                    TogglePause();
                }
            break;

            case (GUISTATE.READINGNOTE):
                if (CrossPlatformInputManager.GetButtonDown("Cancel") || CrossPlatformInputManager.GetButtonDown("Submit")) {
                    DisableNote();
                }
            break;

            case (GUISTATE.PAUSED):
                if (CrossPlatformInputManager.GetButtonDown("Cancel")) {
                    TogglePause();
                }
            break;

            case (GUISTATE.OPTIONS):
                if (CrossPlatformInputManager.GetButtonDown("Cancel")) {
                    ToggleOptions();
                }
            break;
        }
    }


////Ending Controller ////
    public void GetEnding(int endingIndex) {
        // Scene 7 is loaded after the index is stored, so SetEnding can read it back there.
        m_EndingIndex = endingIndex;
        audioManagerController.StopAudio();
        LoadLevel(7);
    }
         
    public int SetEnding() {
        // The manager removes itself shortly afterwards via Invoke, so the returned index is the
        // last value read from it.
        Destroy(playerInstance);
        Invoke("DestroyGameManager", 0.01f);
        return m_EndingIndex;
    }


    public void DestroyGameManager() {
        Destroy(gameObject);
    }

////! Pause Controller !////
    public void TogglePause() {
        // Only FREE and PAUSED are toggled; calls made in any other state do nothing.
        switch (guistate) {
            case (GUISTATE.FREE):
                guistate = GUISTATE.PAUSED;

                crosshair.gameObject.SetActive(false);
                pausePanel.SetActive(true);

                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = true;

                GameObject.FindGameObjectWithTag("Player").SendMessage("CameraLock");
                // Freezes scaled time, which also delays any pending Invoke calls until play
                // resumes.
                Time.timeScale = 0;
            break;

            case (GUISTATE.PAUSED):
                guistate = GUISTATE.FREE;

                crosshair.gameObject.SetActive(true);
                pausePanel.SetActive(false);

                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                GameObject.FindGameObjectWithTag("Player").SendMessage("CameraUnlock");
                // Pushes the sensitivity last copied from the slider by GetCameraSensitivity, so
                // changes made in the options panel apply on resume.
                GameObject.FindGameObjectWithTag("Player").SendMessage("SetCameraSensitivity", cameraSensitivity);
                Time.timeScale = 1;
            break;
        }
    }

    public void ToggleOptions() {
        switch (guistate) {
            // Only swaps panels; timeScale stays 0 from the pause.
            case (GUISTATE.PAUSED):
                guistate = GUISTATE.OPTIONS;
                pausePanel.SetActive(false);
                optionsPanel.SetActive(true);
                
            break;

            case (GUISTATE.OPTIONS):
                guistate = GUISTATE.PAUSED;
                pausePanel.SetActive(true);
                optionsPanel.SetActive(false);
            break;
        }
    }


//Settings Implemetation
    private void GetPlayer() {
        // Runs through Invoke 0.1 seconds after scenes 3 and 4 load, once playerInstance has been
        // looked up again.
        playerInstance.SendMessage("SetCameraSensitivity", cameraSensitivity);
    }

    public void GetCameraSensitivity() {
        cameraSensitivity = cameraSensitivitySlider.value;
    }

//Crosshair
    public void HideCrosshair() {
        crosshair.gameObject.SetActive(false);
    }

    public void ShowCrosshair() {
        crosshair.gameObject.SetActive(true);
    }


    //  0 = basic, 1 = Interactive, 2 = grabby, 3 = dialogue
    public void SetCrosshair(int crosshairIndex) {
        // Indices outside 0 to 3 leave the current sprite unchanged.
        switch (crosshairIndex) {
            case 0: //default cursor
                crosshair.sprite = defaultCrosshair;
            break;
            
            case 1: //Interactive Objects cursor
                crosshair.sprite = interactiveCrosshair;
            break;

            case 2: //interactive Items cursor
                crosshair.sprite = grabbyCrosshair;
            break;

            case 3: //Dialogue cursor
                crosshair.sprite = dialogueCrosshair;
            break;

            default:
                
            break;
        }
        
    }


//Freeing Ponies
    public void FreePony(int PonyIndex) {
        // Cleared on any call, even for an index outside 1 to 4.
        if (m_NoPoniesFree) {
            m_NoPoniesFree = false;
        }
        
        switch (PonyIndex) {
            case 1: 
                m_FluttershyFree = true;
            break;

            case 2:
                m_ApplejackFree = true;
            break;

            case 3:
                m_RarityFree = true;
            break;

            case 4:
                m_RainbowDashFree = true;
            break;
        }

        // Example: after freeing indices 1 and 3 only, the bad-ending position is chosen. It is
        // replaced by the almost-good position only once all four flags are set.
        if (m_FluttershyFree && m_ApplejackFree && m_RarityFree && m_RainbowDashFree) {
            m_AllPoniesFree = true;
            m_EndCellarStartingPos = m_ECSPAlmostGoodEnding;
        } else {
            m_EndCellarStartingPos = m_ECSPBadEnding;
        } 
    }

//Health/damage feedback
    public void PlayerHealed(float lifePcnt) {   //Player Healed
        // RGB always works out to 1, and alpha equals 1 minus lifePcnt. For example, 0.25 gives an
        // alpha of 0.75, so lower life shows more of the overlay.
        bloodSplatterOverlay.color = new Color(1f, 1f, 1f, 0f) * lifePcnt + new Color(1f, 1f, 1f, 1f) * (1f-lifePcnt);
    }

    public void PlayerDamaged(float lifePcnt) { //Player Damaged
        audioManagerController.PlayDamage();
        bloodSplatterOverlay.color = new Color(1f, 1f, 1f, 0f) * lifePcnt + new Color(1f, 1f, 1f, 1f) * (1f - lifePcnt);
    }

    public void PlayerDead() { //Player Died
        // The guard makes repeated death calls do nothing until ResetLevel sets the state back to
        // FREE.
        if (guistate != GUISTATE.DEAD) {
            guistate = GUISTATE.DEAD;
            audioManagerController.StopAudio();

            PlayerHealed(100);

            deathPanel.SetActive(true);
            crosshair.gameObject.SetActive(false);

            levelResetter.SendMessage("PlayerDead");
            // Respawn runs after m_TimeBeforeRespawn seconds of scaled time (9 by default).
            Invoke("ResetLevel", m_TimeBeforeRespawn);
            
        }
    }

    public void ShowDeathMenu() {
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;

        deathPanel.SetActive(true);
    }

    public void ResetLevel() {
        PlayerHealed(100);

        deathPanel.SetActive(false);
        crosshair.gameObject.SetActive(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        guistate = GUISTATE.FREE;

        // Restarts the ambient audio with index 3 whatever the current level is.
        audioManagerController.NewLevelFoley(3);

        levelResetter.SendMessage("Reset");
    }

    public void QuitToMenu() {
        // Restores time, since quitting from the pause menu would otherwise leave it at 0.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;
        // LoadScene completes on a later frame, so the two Destroy calls after it still run.
        SceneManager.LoadScene(0);
        Destroy(playerInstance);
        Destroy(gameObject);
    }
    

//Level Switching Controller
    public void LoadLevel(int scene2Load) {
        // Stored first because OnLevelWasLoaded switches on this field, not on its own parameter.
        m_CurrentLevel = scene2Load;
        if (m_CurrentLevel == 6) {
            Destroy(playerInstance);
            audioManagerController.StopAudio();
        }
        SceneManager.LoadScene(scene2Load);
    }
    
    public void OnLevelWasLoaded(int level) {
        // Runs for every level. Cases 2 and 3 call it again with the same index.
        audioManagerController.NewLevelFoley(level);

        switch (m_CurrentLevel) {
            case 2:
                audioManagerController.NewLevelFoley(2);
            break;

            case 3:
                audioManagerController.NewLevelFoley(m_CurrentLevel);

                // Scenes 3 and 4 bring their own Player and LevelResetter objects, so both are
                // found again by tag.
                playerInstance = GameObject.FindGameObjectWithTag("Player");
                Invoke("GetPlayer", 0.1f);

                levelResetter = GameObject.FindGameObjectWithTag("LevelResetter");
            break;
        
            case 4:
                playerInstance = GameObject.FindGameObjectWithTag("Player");
                Invoke("GetPlayer", 0.1f);

                levelResetter = GameObject.FindGameObjectWithTag("LevelResetter");
            break;

            case 5:
                // Overrides the position set by FreePony when no rescue happened at all.
                if (m_NoPoniesFree) {
                    m_EndCellarStartingPos = m_ECSPWorstEnding;
                }

                PlayerHealed(100);

                // The CharacterController is disabled while the transform is set, because an
                // enabled controller can override direct position changes.
                playerInstance.GetComponent<CharacterController>().enabled = false;
                playerInstance.transform.position = m_EndCellarStartingPos;
                playerInstance.transform.rotation = Quaternion.identity;
                playerInstance.GetComponent<CharacterController>().enabled = true;
            break;

            case 6:
                playerInstance = GameObject.FindGameObjectWithTag("Player");
                screenFader.SetActive(false);
            break;
        }
    }

    public void ResetPlayer() {
        playerInstance.GetComponent<CharacterController>().enabled = true;
    }

//enemy events
    public void GetEnemy() {
        enemy = GameObject.FindGameObjectWithTag("Enemy");
    }

//Purple Text
    public void ToughtStart(int toughtIndex) {
        // While a thought is visible, a new one only restarts its timer; the text given by
        // toughtIndex is not applied.
        if (toughtText.isActiveAndEnabled) {
            toughtText.gameObject.SendMessage("ResetTimer");
        } else {
            toughtText.gameObject.SetActive(true);
            toughtText.text = toughtTextLines[toughtIndex];
        }
    }

//Note viewer
    public void EnableNote(int startAtLine, int endAtLine) {
        guistate = GUISTATE.READINGNOTE;

        crosshair.gameObject.SetActive(false);

        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;

        GameObject.FindGameObjectWithTag("Player").SendMessage("CameraLock");
        Time.timeScale = 0;

        noteUIDisplay.SetActive(true);

        string txtCATcher = "";
        // Range is inclusive, and each line is prefixed with a newline. For example, (2, 4) gives
        // "\n" + line2 + "\n" + line3 + "\n" + line4.
        for (int i = startAtLine; i < (endAtLine + 1); i++) {
            txtCATcher += "\n" + noteTextLines[i];
        }

        noteText.text = txtCATcher;

    }

    public void DisableNote() {
        guistate = GUISTATE.FREE;

        crosshair.gameObject.SetActive(true);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        GameObject.FindGameObjectWithTag("Player").SendMessage("CameraUnlock");
        // Resumes time even if the note was opened from a state other than FREE.
        Time.timeScale = 1;

        noteText.text = "";
        noteUIDisplay.SetActive(false);
    }

//Item Get Controller
    public void GetItem(int itemIndex) {
        switch (itemIndex) {
            case 0:

            break;
            
            case 1: //Key
                itemIconUIDisplay.gameObject.SetActive(true);
                itemIconUIDisplay.sprite = keyIcon;
            break;

            case 2: //Clippers
                itemIconUIDisplay.gameObject.SetActive(true);
                itemIconUIDisplay.sprite = clippersIcon;
            break;
        }

        // Sent for every index, including 0 and unknown values that leave the icon unchanged.
        audioManagerController.GetItem(itemIndex);
    }

//Screenfader Controller
    public void EnableFader() {
        // TRANSITION makes Update ignore input until ResetGUI or ResetLevel sets FREE.
        guistate = GUISTATE.TRANSITION;
        screenFader.SetActive(true);
    }

//Ending Level Audio controller
    public void SetStopAudio() {
        guistate = GUISTATE.TRANSITION;
        audioManagerController.StopAudio();
    }

//GUI management
    public void DisableGUI() {
        guistate = GUISTATE.TRANSITION;
    }

    public void ResetGUI() {
        guistate = GUISTATE.FREE;
    }
}   
