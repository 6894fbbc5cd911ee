// Stand-in for Unity's Camera: an orthographic camera looking straight down on a 1280x720
// screen. Screen x is world x, screen y is world z, and a screen point's z is the distance below
// the camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const int ScreenWidth = 1280;
        public const int ScreenHeight = 720;

        [SerializeField]
        float m_OrthographicSize = 5f;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (null != c && c.enabled) return c;
                }
                return null;
            }
        }

        float pixelsPerUnit
        {
            get { return ScreenHeight / (2f * m_OrthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) * pixelsPerUnit + ScreenWidth / 2f,
                (position.z - eye.z) * pixelsPerUnit + ScreenHeight / 2f, eye.y - position.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - ScreenWidth / 2f) / pixelsPerUnit + eye.x, eye.y - position.z,
                (position.y - ScreenHeight / 2f) / pixelsPerUnit + eye.z);
        }
    }
}
