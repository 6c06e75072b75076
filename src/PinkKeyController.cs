/*
 * A pickup whose Action registers item 0 with GameManagerController, unlocks unlockableObject, and
 * reveals downGrate and switcher, which Start hides. It then alerts pinkamena and destroys itself.
 */
using UnityEngine;

public class PinkKeyController : MonoBehaviour
{
    public GameObject unlockableObject;
    public GameObject pinkamena;
    public GameObject downGrate;
    public GameObject switcher;

    // Start is called before the first frame update
    void Start()
    {
        downGrate.SetActive(false);
        switcher.SetActive(false);
    }

    private void Action()
    {
        GameManagerController.instance.GetItem(0);
        unlockableObject.SendMessage("Unlock");
        downGrate.SetActive(true);
        switcher.SetActive(true);
        pinkamena.SendMessage("IsAware");
        Destroy(gameObject);
    }
}
