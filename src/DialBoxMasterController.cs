using UnityEngine;

public class DialBoxMasterController : MonoBehaviour
{
    //This script is the box which controls all individual dial pieces

    [Header("MainVariables")]
    public int v_DialCode;
    private int v_CurrentDialCode;
    private int v_DialA_Number;
    private int v_DialB_Number;
    private int v_DialC_Number;
    private int v_DialD_Number;

    //Components
    private Animator c_DialBAnim;

    [Header("Audio")]
    private AudioSource c_AudioS;
    public AudioClip o_DialSFX;
    public AudioClip o_BoxOpenSFX;

    // Start is called before the first frame update
    void Start()
    {
        c_DialBAnim = gameObject.GetComponent<Animator>();
        c_AudioS = gameObject.GetComponent<AudioSource>();
    }

    //Gets dial numper from dial rings and returns code
    //Code is 4 number long, and if it is correct after pullging the dial, plays unlock animation

    public void GetDial(int dialNumber, int dialRingIndex)
    {
        switch (dialRingIndex)
        {
            case 1:
                v_DialA_Number = dialNumber;
                break;

            case 2:
                v_DialB_Number = dialNumber;
                break;

            case 3:
                v_DialC_Number = dialNumber;
                break;

            case 4:
                v_DialD_Number = dialNumber;
                break;
        }

        // The four rings form a decimal number, e.g. rings 1, 2, 3, 4 give 1234; a ring not yet
        // turned counts as 0.
        v_CurrentDialCode = v_DialA_Number * 1000 + v_DialB_Number * 100 + v_DialC_Number * 10 + v_DialD_Number;

        // The code is rechecked on every turn, so the box opens as soon as the last matching ring
        // is set.
        if (v_CurrentDialCode == v_DialCode)
        {
            c_DialBAnim.SetTrigger("DialOpens");
            c_AudioS.PlayOneShot(o_BoxOpenSFX);
        }
        else
            c_AudioS.PlayOneShot(o_DialSFX);
    }
}
