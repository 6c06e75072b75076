/*
 * Spawns one ghost at spawnPoint the first time the player enters its trigger, then stays disabled
 * until ReEnable clears the flag.
 */
using UnityEngine;

public class GhostSpanwerController : MonoBehaviour
{
    public GameObject ghost;
    public GameObject spawnPoint;
    bool isDisabled;

    private void OnTriggerEnter(Collider Coll)
    {
        if (Coll.CompareTag("Player") && !isDisabled)
        {
            Instantiate(ghost, spawnPoint.transform.position, spawnPoint.transform.rotation);
            isDisabled = true;
        }
    }

    void ReEnable()
    {
        isDisabled = false;
    }
}
