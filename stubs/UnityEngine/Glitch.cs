// Stand-in for the glitch image effect from an asset; nothing draws it here.
using UnityEngine;

public class Glitch : MonoBehaviour
{
}
