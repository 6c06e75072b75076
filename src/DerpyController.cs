/*
 * Runs a chasing enemy with three states: it sits in WAITING until Activate switches it to
 * CHASING, and then Update steers its NavMeshAgent toward the player every frame. It enters DEAD
 * once it comes within 2 units of the object tagged Derpbox while chasing. IsAware and Activate
 * are private and reached by name. GetPlayer is public and is sent again by the level resetter.
 */
using UnityEngine;
using UnityEngine.AI;

public class DerpyController : MonoBehaviour
{
    [SerializeField] private GameObject player;

    public GameObject headTrigger;
    private Transform playerPosition;
    private NavMeshAgent agent;
    private GameObject derpBox;
    private float derpBoxDistance;
    private Animator anim;
    private AudioSource audioPlayer;
    public AudioClip derpLaughSFX;
    public AudioClip derpDeathSFX;
    public enum STATE
    {
        WAITING,
        CHASING,
        DEAD
    }
    public STATE state;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        audioPlayer = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        derpBox = GameObject.FindGameObjectWithTag("Derpbox");
        headTrigger.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Example: at a distance of 1.5 while CHASING, Death runs. In DEAD neither this check nor
        // Chase fires again.
        derpBoxDistance = Vector3.Distance(transform.position, derpBox.transform.position);
        if (derpBoxDistance <= 2 && state == STATE.CHASING)
        {
            Death();
        }

        switch(state)
        {
            case STATE.CHASING:
                Chase();
                break;
        }
    }

    
    private void Chase()
    {
        agent.isStopped = false;
        agent.destination = player.transform.position;
    }

    private void Death()
    {
        audioPlayer.Stop();
        audioPlayer.PlayOneShot(derpDeathSFX);
        anim.SetTrigger("Death");
        // Setting DEAD stops both the distance check and the chasing in Update.
        state = STATE.DEAD;
        agent.isStopped = true;
        GetComponent<CapsuleCollider>().enabled = false;
        headTrigger.SetActive(false);
    }

    private void Activate()
    {
            state = STATE.CHASING;
            // Swaps the box collider for the capsule and enables the head trigger, which Death
            // turns off again.
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<CapsuleCollider>().enabled = true;
            headTrigger.SetActive(true);
    }



    private void IsAware()
    {
        // Only plays the laugh and the animation, and the change to CHASING comes from Activate.
        if (state == STATE.WAITING)
        {
            audioPlayer.clip = derpLaughSFX;
            audioPlayer.Play();
            anim.SetTrigger("Active");
        }
    }

    public void GetPlayer()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }
}
