// Stand-in for Unity's Camera: field of view and perspective projection between world and screen (Screen.width x Screen.height).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Takes the first live, enabled, active camera; Unity's Camera.main returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.comps.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.Asset);
        public float aspect => (float)Screen.width / Screen.height;
        float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = l.z * Tan, w = h * aspect;
            return new Vector3((l.x / w + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = s.z * Tan, w = h * aspect;
            var l = new Vector3((s.x / Screen.width * 2 - 1) * w, (s.y / Screen.height * 2 - 1) * h, s.z);
            return transform.position + transform.rotation * l;
        }
    }
}
