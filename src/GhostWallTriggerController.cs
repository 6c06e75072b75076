/*
 * When the player enters, this trigger reveals m_GhostWall, hides m_DeactivatedWall if one is
 * assigned, and then deactivates itself so it fires only once.
 */
using UnityEngine;

public class GhostWallTriggerController : MonoBehaviour
{
    public GameObject m_GhostWall;
    public GameObject m_DeactivatedWall;

    private void OnTriggerEnter(Collider Col)
    {
        if(Col.CompareTag("Player"))
        {
            m_GhostWall.SetActive(true);

            if (m_DeactivatedWall != null)
            {
                m_DeactivatedWall.SetActive(false);
            }

            gameObject.SetActive(false);
        }
    }
}
