// Stand-in for the Unity engine's camera, meshes, renderers, sprites, audio and animator
// (UnityEngine). A plain stand-in: nothing is drawn or heard; the camera projects points, meshes hold
// their data, and a sound that starts prints one line.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public int pixelWidth = 1080;
        public int pixelHeight = 1920;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>Perspective projection: x and y in 0..1 across the view, z the distance ahead.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * viewport.z;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            var local = new Vector3((viewport.x * 2 - 1) * halfWidth, (viewport.y * 2 - 1) * halfHeight, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z));
        }
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Vector3[] normalArray = new Vector3[0];
        int[] triangleArray = new int[0];

        /// <summary>Copies in and out, as Unity's mesh arrays do.</summary>
        public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])triangleArray.Clone(); } set { triangleArray = (int[])value.Clone(); } }

        /// <summary>Each vertex gets the normalised sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var sum = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                Vector3 n = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                sum[a] += n;
                sum[b] += n;
                sum[c] += n;
            }
            normalArray = sum.Select(n => n.normalized).ToArray();
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", vertexArray = vertexArray, normalArray = normalArray, triangleArray = triangleArray };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool ownMesh;

        /// <summary>This object's own copy of the shared mesh, made on first access.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownMesh && sharedMesh != null)
                {
                    sharedMesh = sharedMesh.Copy();
                    ownMesh = true;
                }
                return sharedMesh;
            }
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, value); }
        }

        public void SetPositions(Vector3[] positions) { Array.Copy(positions, points, Math.Min(positions.Length, points.Length)); }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, isAsset = true };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        AudioClip playing;
        double startedAt;

        public bool isPlaying { get { return playing != null && Time.unscaledTimeAsDouble < startedAt + playing.length; } }

        /// <summary>Prints the sound, unless the same clip is restarted while it still plays.</summary>
        public void Play()
        {
            if (clip == null)
                return;
            if (!(isPlaying && playing == clip))
                Console.WriteLine("[sound] " + clip.name + " (" + gameObject.name + ", volume " + volume.ToString("0.##") + ")");
            playing = clip;
            startedAt = Time.unscaledTimeAsDouble;
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string trigger) { Console.WriteLine("[anim] " + trigger + " (" + gameObject.name + ")"); }
    }
}
