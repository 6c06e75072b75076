/*
 * Handles death and respawn for a second level in the same way: PlayerDead hides the player behind
 * m_DeathCam and mutes three audio sources, and Reset either restores the player at the recorded
 * checkpoint or reloads the level. GetCheckpoint must run before a death for the checkpoint path
 * to be taken. Its index also chooses what Reset rearms.
 */
using UnityEngine;
using UnityEngine.AI;

public class CellarBLevelResetterController : MonoBehaviour
{
    public int m_CurrentLevelIndex;
    public GameObject m_DeathCam;
    public AudioSource m_RarityAS;
    public AudioSource m_DashAS;
    public Transform[] m_PlayerSpawners;
    /// <summary>
    /// Spawner objects that receive ReEnable, which clears the one-shot flag each spawner sets
    /// after it spawns a ghost.
    /// </summary>
    public GameObject[] m_GhostSpawners;

    public GameObject m_Pinkamena;
    public GameObject m_PinkamenaTeleporter;


    [SerializeField]
    private GameObject m_PlayerInstance;
    [SerializeField]
    private GameObject m_PlayerCamInstance;
    [SerializeField]
    private bool m_HasCheckpoint;
    [SerializeField]
    private int m_CurrentCheckpointIndex;
    [SerializeField]
    private Transform m_CurrentCheckpointTransform;

    // Start is called before the first frame update
    void Start()
    {
        m_PlayerInstance = GameObject.FindGameObjectWithTag("Player");
    }

    
    private void PlayerDead()
    {
        if (m_HasCheckpoint)
        {
            // The controller is disabled so the teleport below takes hold, and Reset enables it
            // again.
            m_PlayerInstance.GetComponent<CharacterController>().enabled = false;
            m_PlayerInstance.transform.position = m_CurrentCheckpointTransform.position;
            m_PlayerInstance.transform.rotation = m_CurrentCheckpointTransform.rotation;
            m_PlayerCamInstance.transform.rotation = m_CurrentCheckpointTransform.rotation;
            m_PlayerInstance.SendMessage("ResetPlayerRot");
        }

        m_PlayerInstance.SetActive(false);
        m_DeathCam.SetActive(true);
        // The m_Pinkamena source is fetched on each call rather than being kept in a field.
        m_Pinkamena.GetComponent<AudioSource>().mute = true;
        m_RarityAS.mute = true;
        m_DashAS.mute = true;
    }

    private void Reset()
    {
        if (m_HasCheckpoint)
        {

            m_PlayerInstance.GetComponent<CharacterController>().enabled = true;
            m_PlayerInstance.SetActive(true);
            m_PlayerInstance.SendMessage("SetHealth", 100f);
            m_DeathCam.SetActive(false);
            m_Pinkamena.GetComponent<AudioSource>().mute = false;
            m_RarityAS.mute = false;
            m_DashAS.mute = false;

            // Cases 0 and 1 both rearm every ghost spawner, and case 2 only moves the m_Pinkamena
            // agent. Any other index restores only the player.
            switch (m_CurrentCheckpointIndex)
            {
                case 0:
                    for (int i = 0; i < m_GhostSpawners.Length; i++)
                    {
                        m_GhostSpawners[i].SendMessage("ReEnable");
                    }
                    break;
                case 1:
                    for (int i = 0; i < m_GhostSpawners.Length; i++)
                    {
                        m_GhostSpawners[i].SendMessage("ReEnable");
                    }
                    break;
                case 2:
                    // Warp relocates the agent without pathing.
                    m_Pinkamena.GetComponent<NavMeshAgent>().Warp(m_PinkamenaTeleporter.transform.position);
                    break;
            }
            
        }
        else
        {
            // No checkpoint means a full reload of m_CurrentLevelIndex.
            GameManagerController.instance.LoadLevel(m_CurrentLevelIndex);
        }
    }

    private void GetCheckpoint(int checkpointIndex)
    {
        m_HasCheckpoint = true;
        m_PlayerInstance = GameObject.FindGameObjectWithTag("Player");
        m_PlayerCamInstance = GameObject.FindGameObjectWithTag("MainCamera");
        m_CurrentCheckpointIndex = checkpointIndex;
        // The index must lie within m_PlayerSpawners, or this lookup throws.
        m_CurrentCheckpointTransform = m_PlayerSpawners[m_CurrentCheckpointIndex].transform;
    }
}
