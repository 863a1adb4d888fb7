// Stand-in for the Unity engine, the host program that runs the game's scripts; it is not rebuilt here.
// Only the members that the project calls, doing their work plainly on the console.
using System;
using System.Collections;
using System.Net.Http;
using System.Reflection;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    public class Object
    {
        public static Object Instantiate(Object original)
        {
            Object copy = (Object)original.MemberwiseClone();
            Texture2D texture = copy as Texture2D;
            if (texture != null)
            {
                texture.pixels = (Color[])texture.pixels.Clone();
            }
            return copy;
        }
    }

    public class MonoBehaviour : Object
    {
        /// <summary>
        /// Runs the routine to its end at once, unlike Unity, which resumes it across frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }

        public void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }

    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum SystemLanguage { English }

    public class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// A fixed, writable folder here; in Unity it is read-only and set per platform.
        /// </summary>
        public static string persistentDataPath = ".";

        /// <summary>
        /// Only prints the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// t is not clamped here, unlike Unity, which clamps it to 0..1.
        /// </summary>
        public static Color Lerp(Color from, Color to, float t)
        {
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            colors.CopyTo(pixels, 0);
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>
        /// Does nothing here; in Unity it uploads the pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                Resize(image.Width, image.Height);
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = new Color(image.Data[i * 4] / 255f, image.Data[i * 4 + 1] / 255f, image.Data[i * 4 + 2] / 255f, image.Data[i * 4 + 3] / 255f);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class GUI
    {
        // A tap at this point, set by a start or a test; the first button under it takes it.
        public static Vector2? tap;

        public static bool Button(Rect position, string text)
        {
            Vector2 point = tap.GetValueOrDefault();
            if (tap == null || point.x < position.x || point.y < position.y || point.x >= position.x + position.width || point.y >= position.y + position.height)
            {
                return false;
            }
            tap = null;
            return true;
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            Console.WriteLine("DrawTexture " + position.x + " " + position.y + " " + position.width + " " + position.height);
        }
    }

    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        public string error;
        public string text;
        public byte[] bytes;

        public WWW(string url) : this(url, null)
        {
        }

        /// <summary>
        /// Blocks until the whole response is in, unlike Unity, whose WWW downloads in the
        /// background until yielded on.
        /// </summary>
        public WWW(string url, byte[] postData)
        {
            try
            {
                HttpResponseMessage response = postData == null ? client.GetAsync(url).Result : client.PostAsync(url, new ByteArrayContent(postData)).Result;
                bytes = response.Content.ReadAsByteArrayAsync().Result;
                text = Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
