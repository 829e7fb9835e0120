// Stand-in for UnityEngine.Camera and ScreenCapture (Unity engine): a camera keeps its settings and does a real perspective projection from its transform, field of view and the screen size; nothing is drawn.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.isEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>Renders the camera once; nothing is drawn here.</summary>
        public void Render() { }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float t = TanHalfFov;
            Vector3 local = new Vector3((position.x * 2f - 1f) * t * Aspect * position.z, (position.y * 2f - 1f) * t * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z, t = TanHalfFov;
            float vx = local.x / (z * t * Aspect) * 0.5f + 0.5f, vy = local.y / (z * t) * 0.5f + 0.5f;
            return new Vector3(vx * pixelWidth, vy * pixelHeight, local.z);
        }

        /// <summary>From the near plane through the screen point, in pixels.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size (nothing is drawn); a relative name goes under persistentDataPath, as on a device.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, Png.Encode(Screen.width, Screen.height, null));
        }
    }
}
