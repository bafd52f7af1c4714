// Stand-in for the Unity engine's built-in components and assets. Nothing is drawn: renderers,
// particle systems and animators keep what was set or played so the host can show it.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel
        {
            get { return orthographicSize / (Screen.height / 2f); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            var world = new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z);
            return new Ray(world, new Vector3(0f, 0f, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - eye.x) / UnitsPerPixel,
                Screen.height / 2f + (position.y - eye.y) / UnitsPerPixel, position.z - eye.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public bool enabled = true;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The last trigger set, which the host shows as the animation state.
        /// </summary>
        public string lastTrigger { get; private set; }

        /// <summary>
        /// Nothing is animated, so a bool parameter changes nothing shown.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }
}
