using UnityEngine;

public class VentController : MonoBehaviour
{
    public AudioClip ventSFX;

    private AudioSource audioS;

    // Start is called before the first frame update
    void Start()
    {
        audioS = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Sent by the interaction raycast before it pushes the vent open; plays the vent sound.
    /// </summary>
    private void Action()
    {
        audioS.PlayOneShot(ventSFX);
    }
}
