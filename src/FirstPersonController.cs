using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The player's look and walk: Mouse X turns the player about its vertical axis, Mouse Y turns its
/// camera up and down, and the Horizontal and Vertical axes walk it through its CharacterController.
/// </summary>
public class FirstPersonController : MonoBehaviour
{
    public Transform playerCamera;
    public float cameraSensitivity = 2f;
    public float walkSpeed = 3f;
    public float maxPitch = 80f;

    private CharacterController charaCntrl;
    private float pitch;
    private bool isCameraLocked;
    private bool isMovementLocked;

    // Start is called before the first frame update
    void Start()
    {
        charaCntrl = GetComponent<CharacterController>();

        // The mouse looks around from the start, so the cursor is locked.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isCameraLocked)
        {
            transform.Rotate(new Vector3(0f, CrossPlatformInputManager.GetAxis("Mouse X") * cameraSensitivity, 0f));
            pitch = Mathf.Clamp(pitch - CrossPlatformInputManager.GetAxis("Mouse Y") * cameraSensitivity, -maxPitch, maxPitch);
            playerCamera.localRotation = Quaternion.Euler(pitch, 0f, 0f);
        }

        if (!isMovementLocked)
        {
            Vector3 move = transform.right * CrossPlatformInputManager.GetAxis("Horizontal") + transform.forward * CrossPlatformInputManager.GetAxis("Vertical");
            charaCntrl.Move(move * walkSpeed * Time.deltaTime);
        }
    }

    public void CameraLock()
    {
        isCameraLocked = true;
    }

    public void CameraUnlock()
    {
        isCameraLocked = false;
    }

    public void SetCameraSensitivity(float sensitivity)
    {
        cameraSensitivity = sensitivity;
    }

    /// <summary>
    /// Carries the look on from the rotations the player and its camera have now, e.g. after a
    /// resetter turned them to a checkpoint's.
    /// </summary>
    public void ResetMouseLook()
    {
        Vector3 lookDir = playerCamera.localRotation * Vector3.forward;
        pitch = -Mathf.Asin(lookDir.y) * Mathf.Rad2Deg;
    }

    // Walking stops for good, e.g. after the final note.
    public void LockMovement()
    {
        isMovementLocked = true;
    }
}
