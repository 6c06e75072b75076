using UnityEngine;

/// <summary>
/// An enemy's hit trigger (Derpy's head, a ghost, the cellar enemy's attack): the Player entering
/// receives its damage.
/// </summary>
public class EnemyHitController : MonoBehaviour
{
    public float damage = 25f;

    private void OnTriggerEnter(Collider Col)
    {
        if (Col.CompareTag("Player"))
        {
            Col.SendMessage("ReceiveDamage", damage);
        }
    }
}
