// Stand-in for the Unity engine's components. Transform handles translation only: a parent's
// rotation and scale are not applied. The renderer, physics, animation and cameras keep their
// values and simulate nothing; each sound played is written to the log.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Text;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount => Children.Count;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            _parent?.Children.Remove(this);
            _parent = parent;
            parent?.Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public void Translate(Vector3 translation) => localPosition += translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
    }

    public class Material
    {
        private readonly Dictionary<string, Color> _colors;

        public Material()
        {
            _colors = new Dictionary<string, Color>();
        }

        public Material(Material source)
        {
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name) => _colors.TryGetValue(name, out var color) ? color : default;

        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material(material);
            return copy;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Collider : Behaviour
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;

        public void AddTorque(float x, float y, float z)
        {
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        public void SetBool(string name, bool value)
        {
        }
    }

    public static class LayerMask
    {
        /// <summary>The project's layers: the built-in Default and the game's Block and Falling.</summary>
        public static int NameToLayer(string layerName) => layerName switch { "Default" => 0, "Block" => 8, "Falling" => 9, _ => -1 };
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main is a read-only property that finds the camera tagged MainCamera. In
        /// this stub it is a plain static field that the host assigns.
        /// </summary>
        public static Camera main;

        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// <summary>Draws nothing: there is no renderer.</summary>
        public void Render()
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 in this stub, whereas Unity reports the actual
        /// display size.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        public int width;
        public int height;

        /// <summary>
        /// The depth argument is ignored in this stub, whereas Unity allocates a depth buffer of
        /// that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Object
    {
        private readonly int _width;
        private readonly int _height;
        private readonly byte[] _pixels;

        /// <summary>
        /// The format and mipChain arguments are ignored, and the stub always stores 3 bytes per
        /// pixel. Unity lays out the pixel data by the given format and can build mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            _width = width;
            _height = height;
            _pixels = new byte[width * height * 3];
        }

        /// <summary>Nothing is drawn, so the pixels read stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Apply does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var rows = new MemoryStream();
            for (var y = 0; y < _height; y++)
            {
                rows.WriteByte(0);
                rows.Write(_pixels, y * _width * 3, _width * 3);
            }

            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                rows.WriteTo(zlib);
            }

            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, _width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), _height);
            header[8] = 8;
            header[9] = 2;

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            var length = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
            png.Write(length);
            png.Write(typeAndData);
            var crc = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32.HashToUInt32(typeAndData));
            png.Write(crc);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Debug.Log("Sound: " + gameObject.name + " plays " + (clip == null ? "no clip" : clip.name));

        public void Stop() => Debug.Log("Sound: " + gameObject.name + " stops");

        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + gameObject.name + " plays " + clip.name);
    }
}
