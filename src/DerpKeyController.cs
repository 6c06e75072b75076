/*
 * Hides downGrate at start and finds the Derpy-tagged object 0.1 s later. Action records item 0,
 * sends Unlock, Activate and IsAware messages, shows downGrate and then disables this object.
 */
using UnityEngine;

public class DerpKeyController : MonoBehaviour
{
    public GameObject unlockableObject;
    public GameObject derpyEnemy;
    public GameObject downGrate;
    public GameObject upGrate;




    // Start is called before the first frame update
    void Start()
    {
        downGrate.SetActive(false);
        Invoke("GetDerpy", 0.1f);
    }

    void Action()
    {
        GameManagerController.instance.GetItem(0);
        unlockableObject.SendMessage("Unlock");
        downGrate.SetActive(true);
        upGrate.SendMessage("Activate");
        derpyEnemy.SendMessage("IsAware");

        gameObject.SetActive(false);
    }

    void GetDerpy()
    {
        // This overwrites any derpyEnemy assigned in the Inspector.
        derpyEnemy = GameObject.FindGameObjectWithTag("Derpy");
    }


}
