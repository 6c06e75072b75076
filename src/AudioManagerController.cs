/*
 * Plays the game's sounds through three AudioSource channels. Item pickups go to audioSFX, damage
 * goes to audioEnemy, and a looping ambient clip chosen by level number goes to audioFoley.
 * StopAudio silences all three at once.
 */
using UnityEngine;

public class AudioManagerController : MonoBehaviour
{
    public AudioSource audioFoley;
    public AudioSource audioEnemy;
    public AudioSource audioSFX;

    [Header("Foley Attributes")]
    public AudioClip m_Cellar;
    public AudioClip m_SCC;

    [Header("GeneralSFX Attributes")]
    public AudioClip getDefaultItemSFX;

    public AudioClip damageSFX;

    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetItem(int ItemIndex)
    {
        audioSFX.PlayOneShot(getDefaultItemSFX);
    }

    public void PlayDamage()
    {
        audioEnemy.PlayOneShot(damageSFX);
    }

    public void NewLevelFoley(int level)
    {
        // Only levels 3 and 6 have a foley clip. Any other number leaves audioFoley untouched, so
        // going from level 3 to level 4 keeps the cellar loop playing.
        switch(level)
        {
            case 3:
                audioFoley.clip = m_Cellar;
                audioFoley.loop = true;
                audioFoley.Play();
                break;

            case 6:
                audioFoley.clip = m_SCC;
                audioFoley.loop = true;
                audioFoley.Play();
                break;
        }
    }

    public void StopAudio()
    {
        audioFoley.Stop();
        audioEnemy.Stop();
        audioSFX.Stop();
    }
}
