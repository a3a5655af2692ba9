// Stand-in for the engine's Camera (a plain perspective projection onto the screen) and RectTransformUtility, written for this project.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        // The enabled camera tagged MainCamera, else the first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                var cams = Engine.LiveObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        // Half the screen height over the distance at which it spans the vertical field of view.
        float PixelsPerUnitAtDepthOne => Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // x, y in pixels from the lower left; z = distance along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 q = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = PixelsPerUnitAtDepthOne / q.z;
            return new Vector3(Screen.width * 0.5f + q.x * k, Screen.height * 0.5f + q.y * k, q.z);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float k = PixelsPerUnitAtDepthOne;
            var dir = new Vector3((position.x - Screen.width * 0.5f) / k, (position.y - Screen.height * 0.5f) / k, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (dir * nearClipPlane), rot * dir);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }

    public static class RectTransformUtility
    {
        // With a camera: the camera's ray through the point meets the rect's plane. Without one the screen point
        // is taken as world x, y (a screen-space canvas) and moved along world z onto the rect's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, 0f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.forward;
            float den = Vector3.Dot(ray.direction, normal);
            if (Math.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, normal) / den;
            if (cam != null && t < 0f) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(t));
            return true;
        }
    }
}
