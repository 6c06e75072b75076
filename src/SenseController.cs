using UnityEngine;

/// <summary>
/// A sense trigger of an enemy (sight or hearing): the Player entering sends the parent
/// PlayerSpotted, the Player leaving sends it LostSightOfPlayer.
/// </summary>
public class SenseController : MonoBehaviour
{
    public GameObject parent;

    private void OnTriggerEnter(Collider Col)
    {
        if (Col.CompareTag("Player"))
        {
            parent.SendMessage("PlayerSpotted");
        }
    }

    private void OnTriggerExit(Collider Col)
    {
        if (Col.CompareTag("Player"))
        {
            parent.SendMessage("LostSightOfPlayer");
        }
    }
}
