// Stand-in for the ProCamera2D asset: it holds the camera's targets and moves no camera.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public static ProCamera2D Instance => (ProCamera2D)FindObjectOfType(typeof(ProCamera2D));
    }
}
