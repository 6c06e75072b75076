using UnityEngine;

/// <summary>
/// A grate that remembers where it starts: Activate raises it by raiseHeight (opens it), ResetPos
/// puts it back where it started.
/// </summary>
public class GrateController : MonoBehaviour
{
    public float raiseHeight = 2.5f;

    private Vector3 startPos;

    void Awake()
    {
        startPos = transform.position;
    }

    private void Activate()
    {
        transform.position = startPos + Vector3.up * raiseHeight;
    }

    private void ResetPos()
    {
        transform.position = startPos;
    }
}
