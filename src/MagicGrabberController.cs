/*
 * Lets the player pick up and throw objects tagged PhysicObject. Pressing Fire1 only sets
 * isCastingGrab. The next FixedUpdate casts the ray and, on a hit, moves grabbyPos to the hit
 * point and ties the body to springJ with raised drag. While HOLDING, releasing Fire1 drops the
 * object and Fire2 throws it; both restore the saved drag.
 */
using UnityEngine;

public class MagicGrabberController : MonoBehaviour
{
    private Rigidbody grabbedRB;

    public SpringJoint springJ;
    public GameObject grabbyPos;

    public float launchForce;

    private bool isCastingGrab;

    /// <summary>
    /// While held, the body gets drag 5, which damps its motion toward grabbyPos. Its own values
    /// are kept in oldDrag and oldAngularDrag and put back on release.
    /// </summary>
    private const float heldDrag = 5;
    private const float heldAngularDrag = 5;

    private float oldDrag;
    private float oldAngularDrag;

    public GameObject scroller;

    private float scrollPos;

    public enum STATE { FREE, HOLDING }

    public STATE state = new STATE();

    private void Start()
    {
        
    }

    void Update()
    {
        // Fire1 is left ctrl
        if (Input.GetButtonDown("Fire1"))
        {
            if (state == STATE.FREE)
                isCastingGrab = true;
        }

        if(state == STATE.HOLDING)
        {
            if (Input.GetButtonUp("Fire1"))
            {
                springJ.connectedBody = null;
                grabbedRB.drag = oldDrag;
                grabbedRB.angularDrag = oldAngularDrag;
                grabbedRB.freezeRotation = false;
                grabbedRB = null;
                grabbyPos.transform.position = transform.position;
                state = STATE.FREE;
            }

            else if (Input.GetButtonDown("Fire2"))
            {
                springJ.connectedBody = null;
                grabbedRB.drag = oldDrag;
                grabbedRB.angularDrag = oldAngularDrag;
                grabbedRB.freezeRotation = false;
                // The force is applied after the drag is restored and rotation is unfrozen, so the
                // held drag of 5 does not damp the throw.
                grabbedRB.AddForce(transform.forward * launchForce);
                grabbedRB = null;
                grabbyPos.transform.position = transform.position;
                state = STATE.FREE;
            }
        }
    }

    private void FixedUpdate()
    {
        // Inverting 1 << 9 gives a mask of every layer except layer 9, so the 4-unit ray passes
        // through objects on that layer.
        int grabLayer = 1 << 9;

        grabLayer = ~grabLayer;

        RaycastHit hit;

        if (isCastingGrab)
        {
            if(Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 4, grabLayer))
            {
                if (hit.collider.CompareTag("PhysicObject"))
                {
                    grabbyPos.transform.position = hit.point;
                    grabbedRB = hit.collider.GetComponent<Rigidbody>();
                    grabbedRB.freezeRotation = true;
                    springJ.connectedBody = grabbedRB;
                    oldDrag = grabbedRB.drag;
                    oldAngularDrag = grabbedRB.angularDrag;
                    grabbedRB.drag = heldDrag;
                    grabbedRB.angularDrag = heldAngularDrag;
                    state = STATE.HOLDING;
                }
            }

            isCastingGrab = false;
        }
    }
}
