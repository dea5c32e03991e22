// Plain stand-in for Unity's Camera, Screen, SystemInfo, QualitySettings and Handheld (engine not on any registry): members the game calls only.
// The camera projects with real math (perspective or orthographic) onto the Screen size the host sets.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float Near = 0.3f;

        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect { get { return PixelHeight > 0f ? PixelWidth / PixelHeight : 1f; } }

        float PixelWidth { get { return rect.width * Screen.width; } }
        float PixelHeight { get { return rect.height * Screen.height; } }
        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = orthographic ? orthographicSize : (l.z != 0f ? l.z : 1e-6f) * TanHalfFov;
            return new Vector3(0.5f + l.x / (w * aspect) * 0.5f, 0.5f + l.y / w * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = ((position.x - rect.x * Screen.width) / PixelWidth) * 2f - 1f;
            float ny = ((position.y - rect.y * Screen.height) / PixelHeight) * 2f - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, Near), rot * Vector3.forward);
            var d = new Vector3(nx * TanHalfFov * aspect, ny * TanHalfFov, 1f);
            return new Ray(transform.position + rot * (d * Near), rot * d);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        // The host picks the device's screen size here.
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        static string s_id;

        // Stable for this machine and user, as Unity's is for a device; the host may set another.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    s_id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_id;
            }
            set { s_id = value; }
        }
        /// <summary>
        /// deviceType is always Handheld here, and the model and graphics values are fixed strings
        /// or zero. Unity reports the running device's own values.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index) { s_level = Mathf.Clamp(index, 0, 5); }
    }

    public static class Handheld
    {
        // Host side: how often the game asked the device to vibrate.
        public static int VibrateCount { get; private set; }
        public static void Vibrate() { VibrateCount++; }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// A null cam throws here. Unity treats a null camera as a screen-space overlay canvas and
        /// returns the point's x and y.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam.WorldToScreenPoint(worldPoint); }
    }
}
