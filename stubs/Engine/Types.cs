// Stand-in for the game engine, written from what src/ and the host program call: plain data types, input, sound, drawing, 2D triggers and WWW.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public record struct Vector2Int(int x, int y)
    {
        public static Vector2Int operator *(Vector2Int a, int d) => new Vector2Int(a.x * d, a.y * d);
    }

    public record struct Vector3Int(int x, int y, int z)
    {
        public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3Int operator -(Vector3Int a, Vector3Int b) => new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct BoundsInt(int xMin, int yMin, int xMax, int yMax);

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public enum KeyCode { Escape, S }

    /// <summary>Keys and mouse buttons pressed or released by the host read as down or up for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }

        public static void Press(string key) { down.Add(key); held.Add(key); }
        public static void Release(string key) { up.Add(key); held.Remove(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("mouse" + button);
        /// <summary>
        /// An unknown key name just gives false in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString().ToLowerInvariant());
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float started = float.NegativeInfinity;
        public bool isPlaying => clip != null && Time.time < started + clip.length;
        /// <summary>
        /// Play only records Time.time and makes no sound, unlike Unity. isPlaying stays true for
        /// the clip's length and is false while clip is null.
        /// </summary>
        public void Play() => started = Time.time;
        public void Stop() => started = float.NegativeInfinity;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Animator : Behaviour
    {
        public string state;
        public float speed = 1;
        /// <summary>
        /// Only the state name is stored and layer is ignored, so no animation runs, unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer) => state = stateName;
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material;
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public enum TextAnchor { MiddleCenter }

    [RequireComponent(typeof(Renderer))]
    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        public string text;
    }

    public class Canvas : Behaviour { }

    /// <summary>A box a little under one cell around its object, so objects in neighbouring cells do not touch.</summary>
    public class Collider2D : Behaviour
    {
        internal bool Overlaps(Collider2D o)
        {
            Vector3 a = transform.position, b = o.transform.position;
            return Math.Abs(a.x - b.x) < 0.9f && Math.Abs(a.y - b.y) < 0.9f;
        }
    }

    /// <summary>An HTTP GET of its URL; a coroutine that yields it goes on once the answer is in.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text = string.Empty;
        public string error;

        public WWW(string url)
        {
            try
            {
                // The request blocks the constructor until the answer or the ten-second timeout.
                // Unity's WWW instead loads in the background while isDone is false.
                var answer = client.GetAsync(url).GetAwaiter().GetResult();
                text = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
