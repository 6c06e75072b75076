/*
 * Flips a door's open flag on each DoorMechanic call with a metal sound; Update pushes that flag
 * to the Animator every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class doorMechanic : MonoBehaviour
{
	Animator DoorAnim;
	bool DoorIsOpen;

    AudioSource audioPlayer;
    public AudioClip MetalSFX;


    // Use this for initialization
    void Start () 
    {
        audioPlayer = GetComponent<AudioSource>();
    }
	
	void Awake () 
    {
        DoorAnim = this.gameObject.GetComponent<Animator>();
        DoorIsOpen = false;
	}

    void Update()
    {
        DoorAnim.SetBool("IsOpen", DoorIsOpen);
    }

    public void DoorMechanic () 
	{		
		DoorIsOpen = !DoorIsOpen;
        // Needs Start to have run first, since audioPlayer is only assigned there.
        audioPlayer.PlayOneShot(MetalSFX);
	}
}
