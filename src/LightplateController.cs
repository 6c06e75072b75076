using UnityEngine;

public class LightplateController : MonoBehaviour
{
    private MeshRenderer m_LightPlateMeshR;
    public Material m_LightPlateOpenMat;

    // Start is called before the first frame update
    void Start()
    {
        m_LightPlateMeshR = GetComponent<MeshRenderer>();
        
    }

    /// <summary>
    /// Swaps the plate's material, e.g. when a switch sends Activate.
    /// </summary>
    private void Activate()
    {
        m_LightPlateMeshR.material = m_LightPlateOpenMat;
    }
}
