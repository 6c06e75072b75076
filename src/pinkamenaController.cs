/*
 * Drives a NavMesh chaser. After Activate sets chasing, each frame it steers toward the
 * Player-tagged object until within the agent's stopping distance, then attacks. Attack halts the
 * agent and blocks repeat attacks until RepeatAttack resumes movement, and Scary loops activeSFX.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class pinkamenaController : MonoBehaviour
{
    Transform playerPosition;
    bool chasing;

    NavMeshAgent agent;
    Animator pinkamenaAnimator;

    GameObject player;

    float playerDistance;
    bool canAttack;

    //To play "scary" sounds
    AudioSource audioPlayer;
    public AudioClip activeSFX;

    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
        pinkamenaAnimator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player");
        canAttack = true;
    }

    // Update is called once per frame
    void Update()
    {
        playerDistance = Vector3.Distance(transform.position, player.transform.position);
        if (chasing)
        {
            if(playerDistance > agent.stoppingDistance)
            {
                // Speed is updated only while approaching, so during an attack it keeps its last
                // value.
                pinkamenaAnimator.SetFloat("Speed", agent.velocity.magnitude);
                agent.destination = GameObject.FindGameObjectWithTag("Player").transform.position;
            }
            else
            {
                if (canAttack)
                {
                    Attack();
                }
            }
            
        }

        

    }

    void Activate()
    {
        chasing = true;
    }

    void Scary()
    {
        audioPlayer.loop = true;
        audioPlayer.clip = activeSFX;
        audioPlayer.Play();
    }

    void Attack()
    {
        // Cleared first so that Update does not call Attack again every frame while the player
        // stays within range.
        canAttack = false;
        agent.Stop();
        pinkamenaAnimator.SetTrigger("Attack");
    }

    void RepeatAttack()
    {
        canAttack = true;
        agent.Resume();
    }
}
