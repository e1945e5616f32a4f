// Stands in for part of the Unity engine: the Camera (main camera lookup and viewport rays).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>Width over height of the view.</summary>
        public float aspect { get; set; } = 16f / 9f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy
                        && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A ray from the camera position through the viewport point: (0.5, 0.5) is straight along
        /// forward, 0 and 1 are the edges of the field of view.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 pos)
        {
            float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float up = (pos.y - 0.5f) * 2f * halfHeight;
            float right = (pos.x - 0.5f) * 2f * halfHeight * aspect;
            Quaternion rotation = transform.rotation;
            Vector3 direction = rotation * new Vector3(right, up, 1f);
            return new Ray(transform.position, direction);
        }
    }
}
