using UnityEngine;

/// <summary>
/// Hides the thought text secsShown seconds after it is shown; ResetTimer starts that time again.
/// </summary>
public class ToughtTextController : MonoBehaviour
{
    public float secsShown = 4f;

    private float timer;

    void OnEnable()
    {
        timer = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= secsShown)
        {
            gameObject.SetActive(false);
        }
    }

    public void ResetTimer()
    {
        timer = 0f;
    }
}
