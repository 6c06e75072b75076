using UnityEngine;

public class ThyCupcakeController : MonoBehaviour
{
    private GameObject gameManager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
    }

    /// <summary>
    /// Tells the game manager to run both the pony kill and the cupcake death, then hides itself.
    /// </summary>
    private void Action()
    {
        gameManager.SendMessage("KillPonies");
        gameManager.SendMessage("CupcakeDied");
        gameObject.SetActive(false);
    }
}
