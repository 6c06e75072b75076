/*
 * Drives death and respawn for one level: PlayerDead hides the player, shows m_DeathCam and mutes
 * two audio sources, and a later Reset either restores the player at the recorded checkpoint or
 * reloads the level through GameManagerController. GetCheckpoint records which entry of
 * m_PlayerSpawners to return to, and that index also picks which level objects get rebuilt. The
 * methods are private, so other objects reach them by name, as with SendMessage, and PlayerDead is
 * expected to run before Reset.
 */
using UnityEngine;
using UnityEngine.AI;

public class CellarALevelResetterController : MonoBehaviour
{
    /// <summary>
    /// Level index handed to GameManagerController.LoadLevel when Reset runs with no checkpoint.
    /// </summary>
    public int m_CurrentLevelIndex;
    public GameObject m_DeathCam;
    public AudioSource m_FluttershyAS;
    public AudioSource m_ApplejackAS;
    public Transform[] m_PlayerSpawners;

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

    [Header("DerpyObjects")]
    public GameObject m_DerpyEnemyPrefab;
    [SerializeField]
    private GameObject m_DerpyInstance;
    public GameObject m_DerpySpawn;
    public GameObject m_DerpyKey;
    public GameObject m_ExitGate;
    public GameObject m_DungeonGate;
    public GameObject m_UnlockedDoor;
    public GameObject m_DungeonSwitch;

    [Header("PinkamenaObjects")]
    public GameObject m_Pinkamena;
    public GameObject m_PinkamenaTeleporter;


    // Start is called before the first frame update
    void Start()
    {
        m_PlayerInstance = GameObject.FindGameObjectWithTag("Player");
        // The first enemy is spawned here, and PlayerDead destroys and replaces it when the
        // checkpoint index is 0.
        m_DerpyInstance = Instantiate(m_DerpyEnemyPrefab, m_DerpySpawn.transform.position, m_DerpySpawn.transform.rotation);
    }

    

    private void PlayerDead()
    {
        if(m_HasCheckpoint)
        {
            // The CharacterController is turned off before the teleport and turned back on in
            // Reset, so the direct transform writes below are not overridden by it.
            m_PlayerInstance.GetComponent<CharacterController>().enabled = false;
            m_PlayerInstance.transform.position = m_CurrentCheckpointTransform.position;
            m_PlayerInstance.transform.rotation = m_CurrentCheckpointTransform.rotation;
            // m_PlayerCamInstance is only assigned in GetCheckpoint, unless it is set in the
            // inspector.
            m_PlayerCamInstance.transform.rotation = m_CurrentCheckpointTransform.rotation;
            m_PlayerInstance.SendMessage("ResetPlayerRot");

            // Only index 0 rebuilds level objects here, and any other index just moves the player.
            switch (m_CurrentCheckpointIndex)
            {
                case 0:
                    Destroy(m_DerpyInstance);
                    // The new instance looks up the player in its own Start, which runs after the
                    // player is deactivated below. FindGameObjectWithTag only finds active
                    // objects, so Reset sends the instance GetPlayer again.
                    m_DerpyInstance = Instantiate(m_DerpyEnemyPrefab, m_DerpySpawn.transform.position, m_DerpySpawn.transform.rotation);
                    m_DerpyKey.SetActive(true);
                    m_ExitGate.SendMessage("ResetPos");
                    // The dungeon gate is reactivated in Reset case 0, but the exit gate stays
                    // inactive.
                    m_ExitGate.SetActive(false);
                    m_DungeonGate.SendMessage("ResetPos");
                    m_DungeonGate.SetActive(false);
                    m_UnlockedDoor.SendMessage("Lock");
                    m_DungeonSwitch.SendMessage("ResetSwitch");
                    break;
            }
        }

        // These steps run with or without a checkpoint, so the death camera shows in both cases.
        m_PlayerInstance.SetActive(false);
        m_DeathCam.SetActive(true);
        m_FluttershyAS.mute = true;
        m_ApplejackAS.mute = true;
    }


    // Unmutes the audio sources
    private void Reset()
    {
        if(m_HasCheckpoint)
        {

            // Undoes PlayerDead: the controller, the player object, full health of 100, the camera
            // and the audio are all restored.
            m_PlayerInstance.GetComponent<CharacterController>().enabled = true;
            m_PlayerInstance.SetActive(true);
            m_PlayerInstance.SendMessage("SetHealth", 100f);
            m_DeathCam.SetActive(false);
            m_FluttershyAS.mute = false;
            m_ApplejackAS.mute = false;


            switch(m_CurrentCheckpointIndex)
            {
                case 0:
                    m_DerpyKey.SendMessage("GetDerpy");
                    m_DerpyInstance.SendMessage("GetPlayer");
                    m_DungeonGate.SetActive(true);
                    break;
                case 1:
                    // Warp places the agent at the teleporter directly instead of pathing there.
                    m_Pinkamena.GetComponent<NavMeshAgent>().Warp(m_PinkamenaTeleporter.transform.position);
                    break;
                        
            }

        }
        else
        {
            // Without a checkpoint the whole level is reloaded, so none of the objects above need
            // resetting.
            GameManagerController.instance.LoadLevel(m_CurrentLevelIndex);
        }
    }

    //needed for the derpy enemy object, since it stops working after player's reset
    private void DerpyLateGetPlayer()
    {
        // Repeats the player lookup so the enemy's player field points at the reactivated player.
        m_DerpyInstance.SendMessage("GetPlayer");
    }

    private void GetCheckpoint(int checkpointIndex)
    {
        m_HasCheckpoint = true;
        m_PlayerInstance = GameObject.FindGameObjectWithTag("Player");
        m_PlayerCamInstance = GameObject.FindGameObjectWithTag("MainCamera");
        m_CurrentCheckpointIndex = checkpointIndex;
        // For example, checkpointIndex 1 takes the second spawner's transform, and the same index
        // selects the switch cases in PlayerDead and Reset.
        m_CurrentCheckpointTransform = m_PlayerSpawners[m_CurrentCheckpointIndex].transform;
    }
}
