// Stand-in for the engine's (UnityEngine) camera, rendering, sound and animation components.
// Nothing is drawn or heard: they keep their state, the camera maps screen pixels to the world
// (a 1920x1080 screen, orthographic), and a screenshot is a blank PNG of the screen's size.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const int ScreenWidth = 1920, ScreenHeight = 1080;
        public float orthographicSize = 5;

        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / ScreenHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - ScreenWidth / 2f) * unitsPerPixel, c.y + (p.y - ScreenHeight / 2f) * unitsPerPixel, c.z + p.z);
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
    }

    public class Animator : Behaviour
    {
        System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        System.Collections.Generic.HashSet<string> triggers = new System.Collections.Generic.HashSet<string>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This stub only prints a console line, and isPlaying stays true until Stop, whereas
        /// Unity's turns false when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"(sound: {name}, volume {volume:0.##})");
        }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never turns false in this stub, whereas in Unity it does once a non-looping
        /// system finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>The size from a PNG's header; null for anything else.</summary>
        internal static Texture2D FromPng(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return null;
            int Read(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            return new Texture2D(Read(16), Read(20));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => texture == null ? null : new Sprite { texture = texture, rect = rect };
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size to the path.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, while Unity writes the screenshot only after the frame
            // is rendered.
            using var file = File.Create(filename);
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            foreach (int v in new[] { Camera.ScreenWidth, Camera.ScreenHeight }) header.Write(BigEndian(v));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(file, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                z.Write(new byte[(1 + Camera.ScreenWidth * 3) * Camera.ScreenHeight]);
            Chunk(file, "IDAT", pixels.ToArray());
            Chunk(file, "IEND", new byte[0]);
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// This Volume has no members, unlike the render pipeline's, which holds a profile and weight.
    /// </summary>
    public class Volume : Behaviour { }
}
