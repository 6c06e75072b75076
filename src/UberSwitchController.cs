/*
 * A lever switch whose lever must be obtained first. Start hides the lever and forces DISABLED
 * when gotLever is false, then saves both values for ResetSwitch. After Unlock, the first Action
 * shows the lever and ignores input for 0.5 s. The next Action plays the pull and sends Activate
 * to every entry of activatedObjects, leaving the switch TRIGGERED until ResetSwitch.
 */
using UnityEngine;

public class UberSwitchController : MonoBehaviour
{
    public GameObject[] activatedObjects;

    public GameObject thisLever;

    private Animator leverAnim;

    private AudioSource audioS;

    public AudioClip switchSFX;

    public bool gotLever;

    public enum STATE { ENABLED, TRIGGERED, DISABLED }

    public STATE state = new STATE();

    private bool startGotLever;
    private STATE startState;

    // Start is called before the first frame update
    void Start()
    {
        leverAnim = thisLever.GetComponent<Animator>();
        audioS = GetComponent<AudioSource>(); 

        if(gotLever == false)
        {
            state = STATE.DISABLED;
            thisLever.SetActive(false);
        }

        else
            thisLever.SetActive(true);

        // Saved after the DISABLED override, so a reset restores the state Start produced rather
        // than the Inspector values.
        startGotLever = gotLever;
        startState = state;
    }

    /// <summary>
    /// Sent by the level resetter: the switch goes back to what Start made of it.
    /// </summary>
    private void ResetSwitch()
    {
        gotLever = startGotLever;
        state = startState;
        thisLever.SetActive(gotLever);
    }

    private void Unlock()
    {
        // Only the flag changes; state stays DISABLED, so the lever appears on the next Action.
        gotLever = true;
    }

    private void Action()
    {
        if (gotLever == true)
        {
            if (state == STATE.ENABLED)
            {
                leverAnim.SetTrigger("Activate");
                audioS.PlayOneShot(switchSFX);

                for (int i = 0; i < activatedObjects.Length; i++)
                {
                    activatedObjects[i].SendMessage("Activate");
                }

                state = STATE.TRIGGERED;
            }

            else if (state == STATE.DISABLED)
            {
                thisLever.SetActive(true);
                state = STATE.TRIGGERED;
                Invoke("SetLever", 0.5f);
            }
        }
    }

    private void SetLever()
    {
        state = STATE.ENABLED;
    }
}
