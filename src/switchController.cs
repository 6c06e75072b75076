/*
 * Acts as a switch that opens its door once, only while hasLever is set. Start shows or hides the
 * lever to match the flag, and SwitchMechanic uses up the lever, plays the sound and sets the
 * lever's Activate and the door's Open triggers.
 */
using UnityEngine;

public class switchController : MonoBehaviour
{
    AudioSource audioPlayer;
    public AudioClip switchSound;
    public GameObject Door;
    public GameObject Lever;
    
   
    public bool hasLever;

    void ActiveLever()
    {
        hasLever = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (hasLever)
        {
            Lever.SetActive(true);
        }
        else
        {
            Lever.SetActive(false);
        }
        audioPlayer = GetComponent<AudioSource>();
    }

    void SwitchMechanic()
    {
        if (hasLever)
        {
            hasLever = false;
            // Shows the lever again, since ActiveLever only sets the flag and the lever may have
            // been hidden in Start.
            Lever.SetActive(true);

            audioPlayer.PlayOneShot(switchSound);
            Lever.GetComponent<Animator>().SetTrigger("Activate");
            Door.GetComponent<Animator>().SetTrigger("Open");
        }
    }
}
