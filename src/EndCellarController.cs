using UnityEngine;

public class EndCellarController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The cellar ending scene hides the game GUI as soon as it starts.
        GameManagerController.instance.DisableGUI();
    }
}
