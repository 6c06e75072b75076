/*
 * Each frame casts a ray of interactionRange from this object, ignoring layer 9, and picks the
 * crosshair and action from the hit collider's tag. Most interactive tags show crosshair 1 or 3
 * and send Action to the hit object on a Fire1 press. PhysicObject only shows crosshair 2. A miss,
 * or any other tag including Used, sets the crosshair back to 0.
 */
using UnityEngine;

public class PlayerInteractionController : MonoBehaviour
{
    private GameObject gameManager;
    public float interactionRange = 2f;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
    }

    // Update is called once per frame
    void Update()
    {
        int interactionMask = 1 << 9;

        interactionMask = ~interactionMask;

        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, interactionRange, interactionMask))
        {
            // Tags are matched exactly, so an object retagged Used at runtime falls to the default
            // case and can no longer be used.
            switch (hit.collider.tag)
            {
                case "Vent":

                    GameManagerController.instance.SetCrosshair(1);

                    if(Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                        // After Action, the vent's Rigidbody is made non-kinematic and pushed with
                        // 100 along the view direction, so physics takes it over. This expects a
                        // Rigidbody on the hit transform.
                        hit.transform.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                        hit.transform.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 100);
                    }

                    break;

                case "Interactive":

                    GameManagerController.instance.SetCrosshair(1);

                    if (Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                    }

                    break;

                case "Door":

                    GameManagerController.instance.SetCrosshair(1);

                    if(Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                    }

                    break;

                case "Item":

                    GameManagerController.instance.SetCrosshair(1);

                    if (Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                    }

                    break;

                case "PhysicObject":
                    GameManagerController.instance.SetCrosshair(2);
                    break;

                case "Note":
                    GameManagerController.instance.SetCrosshair(3);
                    if(Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                    }
                    break;

                case "NPC":
                    GameManagerController.instance.SetCrosshair(3);
                    if(Input.GetButtonDown("Fire1"))
                    {
                        hit.collider.gameObject.SendMessage("Action");
                    }
                    break;

                // Sends Attack every frame the enemy is in view, with no button needed and the
                // crosshair left unchanged. The receiver's own state keeps repeats from acting.
                case "FinalPinkamena":
                    hit.collider.SendMessage("Attack");
                    break;

                default:
                    GameManagerController.instance.SetCrosshair(0);
                    break;
            }
        }

        else
            GameManagerController.instance.SetCrosshair(0);
    }
}
