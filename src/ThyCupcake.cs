using UnityEngine;

public class ThyCupcake : MonoBehaviour
{
    Animator rdA;
    Animator fsA;
    Animator ajA;
    Animator rrA;
    Animator ppA;

    public GameObject Dash;
    public GameObject Fluttershy;
    public GameObject Apple;
    public GameObject Rarity;
    public GameObject Pinkie;
    public GameObject SoundManager;

    // Start is called before the first frame update
    void Start()
    {
        rdA = Dash.GetComponent<Animator>();
        fsA = Fluttershy.GetComponent<Animator>();
        ajA = Apple.GetComponent<Animator>();
        rrA = Rarity.GetComponent<Animator>();
        ppA = Pinkie.GetComponent<Animator>();

    }

    /// <summary>
    /// Runs when the cupcake is destroyed, and also when its scene unloads, setting "Death" on all
    /// five Animators and telling SoundManager "CupcakeDied".
    /// </summary>
    private void OnDestroy()
    {
        KillPonies();
        CupcakeDied();
    }

    public void KillPonies()
    {
        rdA.SetTrigger("Death");
        fsA.SetTrigger("Death");
        ajA.SetTrigger("Death");
        rrA.SetTrigger("Death");
        ppA.SetTrigger("Death");
    }

    public void CupcakeDied()
    {
        SoundManager.SendMessage("CupcakeDied", SendMessageOptions.DontRequireReceiver);
    }
}
