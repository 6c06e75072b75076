/*
 * When activated, alerts m_pinkamena with IsAware and then removes itself, so it fires once.
 */
using UnityEngine;

public class FinalPinkamenaTrigger : MonoBehaviour
{
    public GameObject m_pinkamena;

    private void Activate()
    {
        m_pinkamena.SendMessage("IsAware");
        Destroy(gameObject);
    }
}
