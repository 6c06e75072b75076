using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Short-lived pursuer that follows the player for 5 seconds and then destroys itself.
/// </summary>
public class GhostController : MonoBehaviour
{
    private GameObject player;
    private NavMeshAgent agent;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        agent = GetComponent<NavMeshAgent>();
        Invoke("SelfDestroy", 5);
    }

    // Update is called once per frame
    void Update()
    {
        // Throws if no object tagged "Player" existed at Start.
        agent.destination = player.transform.position;
        
    }

    void SelfDestroy()
    {
        Destroy(gameObject);
    }
}
