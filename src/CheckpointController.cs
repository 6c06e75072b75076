/*
 * When the player enters this trigger, it passes m_CheckpointIndex to the object tagged
 * LevelResetter through GetCheckpoint, then deactivates itself so it fires only once.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    public int m_CheckpointIndex;

    private GameObject m_LevelResetter;

    private void Start()
    {
        m_LevelResetter = GameObject.FindGameObjectWithTag("LevelResetter");
    }

    private void OnTriggerEnter(Collider Col)
    {
        if (Col.CompareTag("Player"))
        {
            m_LevelResetter.SendMessage("GetCheckpoint", m_CheckpointIndex);
            gameObject.SetActive(false);
        }
    }
}
