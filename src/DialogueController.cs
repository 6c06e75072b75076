/*
 * Runs a single typewriter-style dialogue box whose lines come from one text file split on
 * newlines. DialogueStart selects an inclusive range of zero-based line indices and enters TYPING.
 * Update then feeds the current line to TextTyping one character at a time, and an Interact press
 * can show the whole line at once. EndTypo either moves to the next line in WAITING, or stops in
 * END once the last index is reached. Interact advances out of WAITING, and out of END it closes
 * the box unless the talk was started with actionSwitch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class DialogueController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; a second copy destroys its own GameObject.
    /// </summary>
    public static DialogueController instance;

    public GameObject dialogueBox;
    public Text dialogueText;

    public TextAsset textDialogueFile;

    public Image dialogueStatusIcon;
    public Sprite splitDialogueImg;
    public Sprite endDialogueImg;

    public string[] textLines;

    public float characterSpeed;
    /// <summary>
    /// Threshold compared against textCharacterCounter, which grows by deltaTime times
    /// characterSpeed.
    /// </summary>
    public float secsBetweenCharacters = 0.04f;

    private float voiceCounter;
    public float maxVoiceCounter;
    public AudioClip characterVoice;

    private string string2Display;
    private float textCharacterCounter;

    private int currentNPCIndex;
    private int currentCharacterIndex;
    private int currentLine;
    private int endAtLine;
    /// <summary>
    /// When true, the box stays open after the last line and shows the split icon instead of the
    /// end icon.
    /// </summary>
    private bool isActionSwitch;

    public enum STATE {
        IDLE,
        TYPING,
        SKIPPING,
        WAITING,
        END
    };

    public STATE state;

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each element is one dialogue line, addressed by the indices passed to DialogueStart.
        textLines = (textDialogueFile.text.Split('\n'));
        dialogueText.text = "";
    }

//Type-Controls (based)
    private void TextTyping() {
        // Adds at most one character per frame. With characterSpeed 1 at 60 fps (about 0.0167 s
        // per frame), the counter passes 0.04 on the third frame (about 0.05), so each character
        // takes three frames.
        textCharacterCounter += Time.deltaTime * characterSpeed;

        if (textCharacterCounter > secsBetweenCharacters) {
            dialogueText.text += string2Display[currentCharacterIndex];
            currentCharacterIndex++;
            textCharacterCounter = 0;

            if (currentCharacterIndex >= string2Display.Length) {
                EndTypo();
            }
        }
    }

    /// <summary>
    /// Writes the full line and sets SKIPPING so Update stops typing it, then calls EndTypo 0.2
    /// seconds later.
    /// </summary>
    private void SkipTyping() {
        dialogueText.text = "";
        for (int i = 0; i < string2Display.Length; i++) {
            dialogueText.text += string2Display[i];
        }
        state = STATE.SKIPPING;
        
        Invoke("EndTypo", 0.20f);
    }

    void EndTypo() {
        // currentLine is only advanced here, so a range with endLine equal to startingLine ends
        // after one line.
        if (currentLine >= endAtLine) {
            state = STATE.END;

            dialogueStatusIcon.enabled = true;
            if (isActionSwitch) {
                dialogueStatusIcon.sprite = splitDialogueImg;
            } else {
                dialogueStatusIcon.sprite = endDialogueImg;
            }
        } else {
            currentLine++;

            state = STATE.WAITING;

            dialogueStatusIcon.enabled = true;
            dialogueStatusIcon.sprite = splitDialogueImg;
        }     

        // Reset so the next line typed starts at its first character.
        currentCharacterIndex = 0;
    }

    private void PlayVoice() {
        voiceCounter += Time.deltaTime * 0.75f;

        if (voiceCounter > maxVoiceCounter) {
            voiceCounter = 0;
        }
    }



// Dialogue Start
    public void DialogueStart(int startingLine, int endLine, bool actionSwitch, int NPCIndex) {
        // currentNPCIndex is stored but not read anywhere in this class.
        currentNPCIndex = NPCIndex;

        currentLine = startingLine;

        isActionSwitch = actionSwitch;
        endAtLine = endLine;

        dialogueBox.SetActive(true);
        dialogueText.text = "";
        // A talk begun again starts from the first character of its first line.
        currentCharacterIndex = 0;
        textCharacterCounter = 0;

        state = STATE.TYPING;

        dialogueStatusIcon.enabled = false;

        GameManagerController.instance.HideCrosshair();
    }

    void EndWaiting() {
        dialogueText.text = "";
        state = STATE.TYPING;
    } 




    // Update is called once per frame
    void Update()
    {
        // END is checked before TYPING, so a line that finishes this frame cannot be closed by the
        // same press.
        if (state == STATE.END && CrossPlatformInputManager.GetButtonDown("Interact")) {
            state = STATE.IDLE;
            if (!isActionSwitch) {
                dialogueText.text = "";
                dialogueStatusIcon.enabled = false;
                dialogueBox.SetActive(false);
            }
        }


        if (state == STATE.TYPING) {
            // Re-read every frame because EndWaiting switches back to TYPING after currentLine has
            // already been advanced.
            string2Display = textLines[currentLine];
            TextTyping();
            PlayVoice();

            // TextTyping may have finished the line this frame; only a line still typing is skipped.
            if (state == STATE.TYPING && CrossPlatformInputManager.GetButtonDown("Interact")) {
                SkipTyping();
            }
        }

        // EndWaiting clears the box, and the next TYPING frame starts the already advanced line.
        if (state == STATE.WAITING && CrossPlatformInputManager.GetButtonDown("Interact")) {
            dialogueStatusIcon.enabled = false;

            EndWaiting();
        }
    }
}
