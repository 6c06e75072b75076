/*
 * Forwards a door-obstacle signal to parent as an AttackDoor message.
 */
using UnityEngine;

public class DownerController : MonoBehaviour
{
    public GameObject parent;


    public void DoorIsObstacle()
    {
        parent.SendMessage("AttackDoor");
    }

}
