// Stand-in for the Unity engine's rendering, animation, audio and camera components, written for this project:
// they hold their values; nothing is drawn, animated or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
        public int sortingOrder;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public Material material;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        string state;

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        float held = 1;
        public float pitch = 1;

        // As the engine does, the volume is held within 0..1.
        public float volume
        {
            get { return held; }
            set { held = Mathf.Clamp01(value); }
        }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Screen units are world units.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}

// Scripts name these namespaces in using directives only; a namespace exists in an assembly through a type.
namespace UnityEngine.Audio
{
    internal static class Namespace
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace
    {
    }
}
