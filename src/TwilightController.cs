/*
 * The player character, kept as a single instance. It handles crouching, a toggled light beacon,
 * camera lock while R is held, and life, which it clamps between 0 and MAXLIFE and reports to the
 * game manager as a 0 to 1 fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwilightController : MonoBehaviour
{
    public static TwilightController instance;

    public bool isUnique;

    public bool isLit;

    private bool isCrouch;
    public float standHeight = 1.5f;
    public float transformHeight;
    public float controllerHeight;

    private CharacterController charaCntrl;

    public float MAXLIFE = 100f;
    private float life;

    private Image bloodSplatter;

    public GameObject magicBeacon;

    private bool magicBeaconActive;

    private void Awake()
    {
        // The first instance to wake becomes instance; any later one destroys its own GameObject.
        if(instance == null)
        {
            instance = this;
        }

        else
        {
            Destroy(gameObject);
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        charaCntrl = GetComponent<CharacterController>();
        life = MAXLIFE;

        if (isLit)
        {
            magicBeacon.SetActive(true);
        }
        else
        {
            magicBeacon.SetActive(false);
        }

        if(isUnique)
        {
            DontDestroyOnLoad(instance);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Crouch"))
        {
            isCrouch = !isCrouch;
            CrouchFunction();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            if(magicBeaconActive == false)
            {
                magicBeacon.SetActive(true);
                magicBeaconActive = true;
            }

            else
            {
                magicBeacon.SetActive(false);
                magicBeaconActive = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            // SendMessage targets the components on this same GameObject, so whatever handles
            // CameraLock and CameraUnlock must be on the player.
            SendMessage("CameraLock");
        }

        if(Input.GetKeyUp(KeyCode.R))
        {
            SendMessage("CameraUnlock");
        }
    }

    //Crouch function, ignore
    private void CrouchFunction()
    {
        if(isCrouch)
        {
            transform.localScale = new Vector3(1f, transformHeight, 1f);
            charaCntrl.height = controllerHeight;
        }

        else
        {
            RaycastHit hit;
            Ray charaRay = new Ray();
            charaRay.origin = transform.position;
            charaRay.direction = Vector3.up;

            // Standing up needs an upward ray of standHeight that hits nothing. If something is
            // overhead, the flag is flipped back, so the player stays crouched and must press
            // Crouch again.
            if (!Physics.Raycast(charaRay, out hit, standHeight))
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                charaCntrl.height = standHeight;
            }

            else
                isCrouch = !isCrouch;
        }
    }

    // Recieves damage sent from Enemy Script
    public void ReceiveDamage(float damage )
    {
        life -= damage;

        // Life is floored at 0 and Died runs before the UI update, so a fatal hit still reports a
        // fraction. For example, life 30 with damage 50 gives -20, which is set to 0, then
        // PlayerDamaged(0) is called.
        if(life <= 0)
        {
            life = 0;
            Died();
        }

        float uiLife = life / MAXLIFE;

        GameManagerController.instance.PlayerDamaged(uiLife);
    }

    //If received life return 0, player is dead
    //Making Game Over Here

    private void Died()
    {
        GameManagerController.instance.PlayerDead();
    }

    //Recieves health, which is send as an item function in Item Controller
    public void ReceiveHealth(float health)
    {
        life += health;

        // Healing caps at MAXLIFE. With MAXLIFE 100, life 80 plus 40 becomes 100 and PlayerHealed
        // gets 1.
        if (life >= MAXLIFE)
        {
            life = MAXLIFE;
        }

        float uiLife = life / MAXLIFE;

        GameManagerController.instance.PlayerHealed(uiLife);
    }

    public void SetHealth(float previousHealth)
    {
        // Sets life directly, with no clamping and no call to the game manager's UI.
        life = previousHealth;
    }

    public void ResetPlayerRot()
    {
        SendMessage("ResetMouseLook");
    }
}
