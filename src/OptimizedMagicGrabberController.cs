/*
 * Picks up, moves, rotates and throws objects tagged PhysicObject. A Fire1 press sets
 * isCastingGrab; the next FixedUpdate raycasts and, on a hit, ties the body to springJ with drag
 * raised to 5. While HOLDING, the scroll wheel slides grabbyPos nearer or farther and holding R
 * turns the object with the mouse. Releasing Fire1 drops the object and Fire2 throws it.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class OptimizedMagicGrabberController : MonoBehaviour
{
    private Rigidbody grabbedRB;

    public SpringJoint springJ;
    public GameObject grabbyPos;

    public float launchForce;

    private bool isCastingGrab;

    private const float heldDrag = 5;
    private const float heldAngularDrag = 5;

    private float oldDrag;
    private float oldAngularDrag;

    public GameObject scroller;
    public float rotAmount = 2f;
    public float scrollFarCap = 5f;
    public float scrollNearCap = 0.5f;

    private float scrollPos;

    public enum STATE { FREE, HOLDING }

    public STATE state = new STATE();

    void Update()
    {
        if(state == STATE.HOLDING)
        {
            if(Input.GetAxis("Mouse ScrollWheel") > 0f ) // forward
            {
                // The cap is checked before the 0.1 step, so z can end up to 0.1 past it. With
                // scrollFarCap 5 and z at 4.95, one notch gives 5.05.
                if(grabbyPos.transform.localPosition.z < scrollFarCap)
                {
                    scrollPos += 0.1f;
                    // Writing x and y as 0 puts the hold point on the parent's local z axis,
                    // wherever the ray first hit.
                    grabbyPos.transform.localPosition = new Vector3(0f, 0f, scrollPos);
                }
            }

            else if( Input.GetAxis("Mouse ScrollWheel") < 0f ) // backwards
            {
                if(grabbyPos.transform.localPosition.z > scrollNearCap )
                {
                    scrollPos -= 0.1f;
                    grabbyPos.transform.localPosition = new Vector3(0f, 0f, scrollPos);
                }
            }

            // freezeRotation was set at grab time, so physics does not turn the body and only
            // these direct transform turns change its orientation.
            if(Input.GetKey(KeyCode.R))
            {
                // Each nonzero-axis test skips the turn when the mouse has not moved on that axis.
                // Turns are made about the collider's bounds centre: Mouse X turns it around this
                // object's up axis (negated), Mouse Y around its right axis, each scaled by
                // rotAmount.
                if (CrossPlatformInputManager.GetAxis("Mouse X") < 0 || CrossPlatformInputManager.GetAxis("Mouse X") > 0)
                    grabbedRB.gameObject.transform.RotateAround(grabbedRB.GetComponent<Collider>().bounds.center, transform.up, CrossPlatformInputManager.GetAxis("Mouse X") * -rotAmount);

                if (CrossPlatformInputManager.GetAxis("Mouse Y") < 0 || CrossPlatformInputManager.GetAxis("Mouse Y") > 0)
                    grabbedRB.gameObject.transform.RotateAround(grabbedRB.GetComponent<Collider>().bounds.center, transform.right, CrossPlatformInputManager.GetAxis("Mouse Y") * rotAmount);


            }
        }

        // Fire1 is left ctrl
        if (Input.GetButtonDown("Fire1"))
        {
            if (state == STATE.FREE)
                isCastingGrab = true;
        }

        // Release is checked after the scroll and rotate block, so in the frame Fire1 comes up the
        // object can still be moved once before it is let go.
        if (state == STATE.HOLDING)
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
                grabbedRB.AddForce(transform.forward * launchForce);
                grabbedRB = null;
                grabbyPos.transform.position = transform.position;
                state = STATE.FREE;
            }
        }
    }

    private void FixedUpdate()
    {
        // Inverting 1 << 9 gives a mask of every layer except layer 9 for the 4-unit reach.
        int grabLayer = 1 << 9;

        grabLayer = ~grabLayer;

        RaycastHit hit;

        if (isCastingGrab)
        {
            if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 4, grabLayer))
            {
                if (hit.collider.CompareTag("PhysicObject"))
                {
                    grabbyPos.transform.position = hit.point;
                    // The wheel moves the hold point on from where the object was grabbed.
                    scrollPos = grabbyPos.transform.localPosition.z;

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
