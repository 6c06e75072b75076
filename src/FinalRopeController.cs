/*
 * Interacting with the rope requests ending 0 from the game manager.
 */
using UnityEngine;

public class FinalRopeController : MonoBehaviour
{
    private void Action()
    {
        GameManagerController.instance.GetEnding(0);
    }
}
