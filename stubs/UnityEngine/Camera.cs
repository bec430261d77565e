// Stand-in for Unity's UnityEngine.Camera (engine not available here): orthographic screen/world mapping.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                    if (c is Camera cam && !c.destroyed && cam.isEnabled && c.go.activeInHierarchy && c.go.tag == "MainCamera") return cam;
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Always maps as an orthographic camera looking down Z, ignoring the orthographic flag and
        /// the camera's rotation, unlike Unity, which projects in perspective when orthographic is
        /// false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float worldH = 2f * orthographicSize, worldW = worldH * aspect;
            var p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * worldW,
                               p.y + (position.y / Screen.height - 0.5f) * worldH,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float worldH = 2f * orthographicSize, worldW = worldH * aspect;
            var p = transform.position;
            return new Vector3(((position.x - p.x) / worldW + 0.5f) * Screen.width,
                               ((position.y - p.y) / worldH + 0.5f) * Screen.height,
                               position.z - p.z);
        }
    }
}
