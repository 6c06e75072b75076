/*
 * Caches the Animators of five character objects at start. When this object is destroyed, it sets
 * each one's Death trigger and sends CupcakeDied to SoundManager, which does nothing if no
 * component there handles it.
 */
using UnityEngine;

public class ThyCupcake : MonoBehaviour
{
    Animator dashAnim;
    Animator fluttershyAnim;
    Animator appleAnim;
    Animator rarityAnim;
    Animator pinkieAnim;

    public GameObject Dash;
    public GameObject Fluttershy;
    public GameObject Apple;
    public GameObject Rarity;
    public GameObject Pinkie;
    public GameObject SoundManager;

    // Start is called before the first frame update
    void Start()
    {
        dashAnim = Dash.GetComponent<Animator>();
        fluttershyAnim = Fluttershy.GetComponent<Animator>();
        appleAnim = Apple.GetComponent<Animator>();
        rarityAnim = Rarity.GetComponent<Animator>();
        pinkieAnim = Pinkie.GetComponent<Animator>();

    }

    /// <summary>
    /// Runs whenever this object is destroyed, whether by a Destroy call or by its scene unloading,
    /// so both calls happen in either case.
    /// </summary>
    private void OnDestroy()
    {
        KillPonies();
        CupcakeDied();
    }

    public void KillPonies()
    {
        dashAnim.SetTrigger("Death");
        fluttershyAnim.SetTrigger("Death");
        appleAnim.SetTrigger("Death");
        rarityAnim.SetTrigger("Death");
        pinkieAnim.SetTrigger("Death");
    }

    public void CupcakeDied()
    {
        SoundManager.SendMessage("CupcakeDied", SendMessageOptions.DontRequireReceiver);
    }
}
