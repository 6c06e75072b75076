/*
 * Each frame turns this object toward the player's position, flattened to its own height, so it
 * turns left and right without tilting.
 */
using UnityEngine;

public class LookatPlayerController : MonoBehaviour
{
    public GameObject m_Player;

    private void Start()
    {
        m_Player = GameObject.FindGameObjectWithTag("Player");
    }

    private void Update()
    {
        Vector3 targetDir = m_Player.transform.position;
        targetDir.y = transform.position.y;
        transform.LookAt(targetDir);
    }
}
