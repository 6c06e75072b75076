using UnityEngine;

public class FinalLevelDoorController : MonoBehaviour
{
    public int m_NextLevel;
    public bool isUnlocked;
    public AudioClip doorLockedSfx;

    private AudioSource doorAudioS;
    // Start is called before the first frame update
    void Start()
    {
        doorAudioS = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Called by name through SendMessage from the interaction raycast; a locked door only plays
    /// its sound.
    /// </summary>
    private void Action()
    {
        if(isUnlocked)
        {
            GameManagerController.instance.LoadLevel(m_NextLevel);
        }

        else
        {
            doorAudioS.PlayOneShot(doorLockedSfx);
        }
    }

    /// <summary>
    /// Invoked by name through SendMessage, after which the next Action loads m_NextLevel.
    /// </summary>
    private void Unlock()
    {
        isUnlocked = true;
    }

    /// <summary>
    /// Sent by the level resetter, so a door unlocked before a checkpoint reset is locked again.
    /// </summary>
    private void Lock()
    {
        isUnlocked = false;
    }
}
