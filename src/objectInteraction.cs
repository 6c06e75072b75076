/*
 * Handles the player's input. F toggles the flashlight, and a left click is stored in Update and
 * acted on in the next FixedUpdate, where a 6-unit ray along this transform's forward picks an
 * object by its tag. Depending on the tag, the click destroys the cupcake and enables the glitch
 * effect, sends door or switch messages, knocks a vent loose, triggers NPC dialogue, removes
 * pickups, turns a dial ring or loads scene 5. The four ring counters form a code that is compared
 * with dialCode every frame to open the dial box cap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class objectInteraction : MonoBehaviour
{
    public int sceneIndex;
    public GameObject flashlight;
    /// <summary>
    /// Set true in Start, so the first F press turns the flashlight off.
    /// </summary>
    bool lightIsActive;
    bool mouseClicked;

    Animator Door;
    public Glitch glitchScript;
    AudioSource audioPlayer;
    public AudioClip VentSFX;
    public AudioClip PickUpSFX;
    GameObject dialboxCap;

    public int dialCode;
    /// <summary>
    /// Each counter is one digit from 0 to 9; currentCode joins them, for example counters 4, 0, 7,
    /// 2 give 4072.
    /// </summary>
    int counterA, counterB, counterC, counterD, currentCode;

    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = GameObject.FindGameObjectWithTag("PlayerSFX").GetComponent<AudioSource>();
        dialboxCap = GameObject.FindGameObjectWithTag("DialCap");
        lightIsActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        //Light power up
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (!lightIsActive)
            {
                flashlight.SetActive(true);
                lightIsActive = true;
            }
            else
            {
                flashlight.SetActive(false);
                lightIsActive = false;
            }
        }

        //Dial Box Mechanic
       currentCode = counterA *1000 + counterB * 100 + counterC * 10 + counterD;

        // This is checked every frame, so the DialOpens trigger is set again on each frame while
        // the rings show dialCode.
        if (currentCode == dialCode)
        {
            dialboxCap.GetComponent<Animator>().SetTrigger("DialOpens");
        }
        
        // A click is kept for the next physics step, which handles it once.
        if (Input.GetMouseButtonDown(0))
        {
            mouseClicked = true;
        }
    }

    private void FixedUpdate()
    {
        RaycastHit hit;

        // Only the nearest collider within 6 units straight ahead counts, so an object behind
        // another cannot be clicked.
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 6f))
        {
            //Cupcake trigger
            if (hit.collider.tag == "ThyCupcake" && mouseClicked)
            {
                Destroy(hit.transform.gameObject);
                // Enabling the component turns on its per-frame callbacks such as Update.
                glitchScript.enabled = true;
            }
            //Door trigger
            if (hit.collider.tag == "Door" && mouseClicked)
            {
                // Door objects handle the click in their own DoorMechanic, and DontRequireReceiver
                // keeps a door without one from raising an error.
                hit.transform.gameObject.SendMessage("DoorMechanic", SendMessageOptions.DontRequireReceiver);
                
            }
            //Vent Trigger
            if (hit.collider.tag == "Vent" && mouseClicked)
            {
                audioPlayer.PlayOneShot(VentSFX);
                // Turning off isKinematic lets physics move the vent, so the force of 1000 along
                // the view direction can push it.
                hit.transform.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                hit.transform.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 1000);

            }
            //Npc trigger
            if (hit.collider.tag == "NPC" && mouseClicked)
            {
                audioPlayer.PlayOneShot(PickUpSFX);
                hit.transform.gameObject.GetComponent<Animator>().SetTrigger("Dialogue");
            }

            //Key pickup trigger
            if (hit.collider.tag == "ThyKey" && mouseClicked)
            {
                audioPlayer.PlayOneShot(PickUpSFX);
                Destroy(hit.transform.gameObject);
            }

            //Item pick-up trigger
            if (hit.collider.tag == "Pickup" && mouseClicked)
            {
                audioPlayer.PlayOneShot(PickUpSFX);
                Destroy(hit.transform.gameObject);
            }

            // Switch trigger
            if (hit.collider.tag == "Switch" && mouseClicked)
            {
                hit.transform.gameObject.SendMessage("SwitchMechanic", SendMessageOptions.DontRequireReceiver);
            }

            //Dial Number trigger
            if (hit.collider.tag == "DialRingA" && mouseClicked)
            {
                // Wraps the digit so that 9 becomes 0 and any other value goes up by 1, while the
                // ring turns 36 degrees, a tenth of a turn, for each step.
                if (counterA > 8)
                {
                    counterA = 0;
                }
                else
                {
                    counterA = counterA+1;
                }
                hit.transform.Rotate(Vector3.right*36);
                audioPlayer.PlayOneShot(PickUpSFX);
            }
            if (hit.collider.tag == "DialRingB" && mouseClicked)
            {
                if (counterB > 8)
                {
                    counterB = 0;
                }
                else
                {
                    counterB = counterB + 1;
                }
                hit.transform.Rotate(Vector3.right * 36);
                audioPlayer.PlayOneShot(PickUpSFX);
            }
            if (hit.collider.tag == "DialRingC" && mouseClicked)
            {
                if (counterC > 8)
                {
                    counterC = 0;
                }
                else
                {
                    counterC = counterC + 1;
                }
                hit.transform.Rotate(Vector3.right * 36);
                audioPlayer.PlayOneShot(PickUpSFX);
            }
            if (hit.collider.tag == "DialRingD" && mouseClicked)
            {
                if (counterD > 8)
                {
                    counterD = 0;
                }
                else
                {
                    counterD = counterD + 1;
                }
                hit.transform.Rotate(Vector3.right * 36);
                audioPlayer.PlayOneShot(PickUpSFX);
            }

            // Hallway Door Transition trigger
            if (hit.collider.tag == "DoorTransition" && mouseClicked)
            {
                // Loads the scene at build index 5.
                SceneManager.LoadScene(5);
            }
        }
        // Cleared after each physics step, hit or miss, so a click acts at most once; if a frame
        // has no physics step, the click waits for the next one.
        mouseClicked = false;
    }
}
