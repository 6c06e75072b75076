/*
 * Drives an enemy's NavMeshAgent through a state machine. WAITING counts up to maxWaitTime and
 * then picks a random Waypoint, PATROLLING walks there and returns to WAITING, and CHASING follows
 * the player. Messages from other objects feed it: PlayerSpotted starts a chase, LostSightOfPlayer
 * lets interestTimer run until the chase gives up, and IsAware, AttackDoor and RepeatAttack pause
 * or resume movement. CRYING suspends all state logic in Update.
 */
using UnityEngine;
using UnityEngine.AI;

public class PinkamenaController : MonoBehaviour
{
    private GameObject player;
    private GameObject target;
    public GameObject fovObject;
    public GameObject hearingObject;
    private Vector3 lastPlayerPos;

    /// <summary>
    /// Seconds spent chasing without the player in range. Only PlayerSpotted resets it.
    /// </summary>
    private float interestTimer;

    bool playerInRange;
    bool hasLostInterest;
    private float playerDistance;
    public float time2LoseInterest = 3f;
    private float waypointDistance;
    /// <summary>
    /// Collected once in Start, so waypoints created later are not patrolled.
    /// </summary>
    private GameObject[] waypoints;
    private NavMeshAgent agent;
    private Animator anim;
    public enum STATE
    {
        WAITING,
        CRYING,
        CHASING,
        PATROLLING
    }
    private float waitingTimer;
    public float maxWaitTime = 2.5f;
    public STATE state;
    public bool startsCrying;
    private AudioSource pinkAudioS;
    public AudioClip pinkCry;
    public AudioClip pinkLaugh;
    public AudioClip doorAttack;
    bool canAttack = true;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        pinkAudioS = GetComponent<AudioSource>();
        waypoints = GameObject.FindGameObjectsWithTag("Waypoint");

        if (startsCrying)
        {
            Cry();
        }

    }

    private void IsAware()
    {
        // Leaves state unchanged, so leaving CRYING happens only when PlayerSpotted sets CHASING.
        agent.isStopped = false;
        anim.SetBool("IsCrying", false);
        pinkAudioS.clip = pinkLaugh;
        pinkAudioS.Play();
    }

    private void SensesActive()
    {
        fovObject.SetActive(true);
        hearingObject.SetActive(true);
    }

    private void Cry()
    {
        state = STATE.CRYING;
        anim.SetBool("IsCrying", true);
        // Points the agent at its own position so it has nowhere to go when IsAware later clears
        // isStopped.
        agent.destination = transform.position;
        agent.isStopped = true;
        fovObject.SetActive(false);
        hearingObject.SetActive(false);
        pinkAudioS.clip = pinkCry;
        pinkAudioS.Play();
    }

    void WAITING()
    {
        waitingTimer += Time.deltaTime;
        if (waitingTimer >= maxWaitTime)
        {
            // With the default of 2.5, the switch happens on the first frame the sum reaches 2.5
            // seconds.
            waitingTimer = maxWaitTime;
            state = STATE.PATROLLING;
            SetPatrolPoint();
        }
    }
    void SetPatrolPoint()
    {
        // The int overload of Random.Range excludes the maximum, so any index from 0 to Length
        // minus 1 can come up. At least one Waypoint-tagged object must exist.
        target = waypoints[UnityEngine.Random.Range(0, waypoints.Length)];
        agent.destination = target.transform.position;
    }

    void Patrol()
    {
        waypointDistance = Vector3.Distance(transform.position, target.transform.position);
        // Arrival is judged by the agent's stoppingDistance, the same radius Chase uses for
        // attacks.
        if (waypointDistance <= agent.stoppingDistance)
        {
            waitingTimer = 0;
            state = STATE.WAITING;
        }
    }

    private void PlayerSpotted()
    {
        playerInRange = true;
        // Seeing the player again clears any lost interest, so a chase that was giving up starts
        // fresh.
        hasLostInterest = false;
        interestTimer = 0f;
        state = STATE.CHASING;
    }

    private void LostSightOfPlayer()
    {
        playerInRange = false;
    }
    void Chase()
    {
        if (!hasLostInterest)
        {            
                target = player;
                playerDistance = Vector3.Distance(transform.position, target.transform.position);
                agent.destination = target.transform.position;

                // canAttack stays false after one attack until RepeatAttack runs, which also
                // restarts the agent.
                if (playerDistance <= agent.stoppingDistance && canAttack)
                {
                    anim.SetTrigger("Attack");
                    agent.isStopped = true;
                    canAttack = false;
                }
        }
        else
        {
            // After losing interest the agent heads to where the player is now, then waits. Once
            // maxWaitTime passes, WAITING picks a new patrol destination.
            lastPlayerPos = player.transform.position;
            playerDistance = Vector3.Distance(transform.position, lastPlayerPos);
            agent.destination = lastPlayerPos;
            lastPlayerPos = player.transform.position;
            waitingTimer = 0;
            state = STATE.WAITING;
        }
    }

    private void RepeatAttack()
    {
        canAttack = true;
        agent.isStopped = false;
    }
    private void AttackDoor()
    {
        agent.isStopped = true;
        anim.SetTrigger("Attack");
        // The sound lags the attack trigger by 0.08 seconds, and movement resumes one second after
        // the call.
        Invoke("PlayAttackSound", 0.08f);
        Invoke("ResumeMove", 1);
    }

    private void PlayAttackSound()
    {
        pinkAudioS.PlayOneShot(doorAttack);
    }

    private void ResumeMove()
    {
        agent.isStopped = false;
    }

    private void LosingInterest()
    {
        interestTimer += Time.deltaTime;
        // Example: with time2LoseInterest at 3, three seconds of frames out of range set
        // hasLostInterest, and the next Chase sends the agent to WAITING.
        if (interestTimer >= time2LoseInterest)
        {
            interestTimer = time2LoseInterest;
            hasLostInterest = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (state != STATE.CRYING)
        {
            if (state == STATE.WAITING)
            {
                WAITING();
            }
            if (state == STATE.PATROLLING)
            {
                Patrol();
            }
            if (state == STATE.CHASING)
            {
                Chase();
                if(!playerInRange)
                {
                    LosingInterest();
                }
            }
        }
        // Updated every frame, including while crying, so the animator follows the agent's actual
        // speed.
        anim.SetFloat("Speed", agent.velocity.magnitude);
    }
}
