using UnityEngine;

public class ItemController : MonoBehaviour
{
    // 0 = no icon, 1 = key, 2 = clippers
    public int itemIndex;
    public float health;

    /// <summary>
    /// Sent by the interaction raycast; hands the item to the game manager, heals the player when
    /// it carries health, and hides the item.
    /// </summary>
    private void Action()
    {
        GameManagerController.instance.GetItem(itemIndex);

        if (health > 0)
        {
            GameObject.FindGameObjectWithTag("Player").SendMessage("ReceiveHealth", health);
        }

        gameObject.SetActive(false);
    }
}
