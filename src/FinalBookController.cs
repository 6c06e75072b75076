/*
 * The first Action shows the portal and retags the book Used, so the interaction raycast no longer
 * offers it.
 */
using UnityEngine;

public class FinalBookController : MonoBehaviour
{
    public GameObject m_PonyvillePortal;
    public enum BOOKSTATE { ARMED, TRIGGERED }

    public BOOKSTATE bookstate = new BOOKSTATE();

    private void Action()
    {
        if(bookstate == BOOKSTATE.ARMED)
        {
            bookstate = BOOKSTATE.TRIGGERED;
            m_PonyvillePortal.SetActive(true);
            gameObject.tag = "Used";
        }
    }
}
