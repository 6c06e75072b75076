/*
 * Runs the final scripted attack. Attack arrives by message and plays the animation; 0.3 s later
 * RepeatAttack plays the knife sound and fades the screen, and 3 s after that ending 1 is
 * requested. The ARMED, TRIGGERED, IDLE sequence lets each step run once even when Attack is sent
 * every frame.
 */
using UnityEngine;

public class CinematicPinkamenaController : MonoBehaviour
{
    private Animator m_CPAnim;
    private AudioSource m_AudioS;

    public AudioClip KnifeAttack;

    // Start is called before the first frame update
    void Start()
    {
        m_CPAnim = gameObject.GetComponent<Animator>();
        m_AudioS = gameObject.GetComponent<AudioSource>();
    }

    public enum ENEMYSTATE { ARMED, TRIGGERED, IDLE }

    /// <summary>
    /// new ENEMYSTATE() is the enum's zero value, ARMED.
    /// </summary>
    public ENEMYSTATE enemystate = new ENEMYSTATE();

    private void Attack()
    {
        if(enemystate == ENEMYSTATE.ARMED)
        {
            enemystate = ENEMYSTATE.TRIGGERED;
            gameObject.tag = "Used";
            m_CPAnim.SetTrigger("Attack");
            Invoke("RepeatAttack", 0.3f);
        }
    }

    private void RepeatAttack()
    {
        if(enemystate == ENEMYSTATE.TRIGGERED)
        {
            enemystate = ENEMYSTATE.IDLE;
            m_AudioS.PlayOneShot(KnifeAttack);
            GameManagerController.instance.EnableFader();
            Invoke("EndGame", 3f);
        }
    }

    private void EndGame()
    {
        GameManagerController.instance.GetEnding(1);
    }
}
