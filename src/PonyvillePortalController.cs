/*
 * Once PortalFullyOpen retags the portal Interactive, using it requests ending 2.
 */
using UnityEngine;

public class PonyvillePortalController : MonoBehaviour
{
    private void PortalFullyOpen()
    {
        gameObject.tag = "Interactive";
    }

    private void Action()
    {
        GameManagerController.instance.GetEnding(2);
    }
}
