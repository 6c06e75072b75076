// Stand-in for the cross-platform input wrapper of Unity's standard assets: it reads the stand-in's Input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
