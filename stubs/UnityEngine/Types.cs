// Stand-in for the Unity engine's plain types and services: Time, Debug, Input, Random, Mathf, vectors,
// Quaternion (z-rotations), AnimationCurve, Application (settings read from ProjectSettings.asset),
// SystemInfo, and the parts with no renderer, physics or audio behind them, which only hold their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            // Goes to standard output like Log, without Unity's error level.
            Console.WriteLine(message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.IsDown(key);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // Draws from 1,000,001 evenly spaced values with both ends included; Unity is
            // inclusive too, but its values are not stepped.
            return min + random.Next(0, 1000001) / 1000000f * (max - min);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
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

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    // Rotations about z only, which is all the 2D screens turn by.
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Euler(Vector3 euler)
        {
            // Ignores x and y; z = 90 gives half = π/4, so z and w both come out at about 0.707.
            double half = euler.z * Math.PI / 360;
            return new Quaternion(0, 0, (float)Math.Sin(half), (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double z = Math.Atan2(2 * (w * this.z + x * y), 1 - 2 * (this.z * this.z + x * x)) * 180 / Math.PI;
                // x and y are always 0, unlike Unity; for Euler(z = 90), atan2(1, 0) gives 90.
                return new Vector3(0, 0, (float)((z + 360) % 360));
            }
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

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between its keys.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            // Straight lines only, where Unity follows key tangents; keys must be in time order.
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first Camera found, not the one tagged MainCamera as in Unity.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float w = orthographicSize * Screen.width / Screen.height;
            // Ignores rotation and keeps p.z, where Unity adds it to the camera's z; the screen
            // centre (540, 960) maps to the camera's position.
            return new Vector3(transform.position.x + (p.x / Screen.width * 2 - 1) * w, transform.position.y + (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Texture2D : Object
    {
        public byte[] data;

        public Texture2D(byte[] data)
        {
            this.data = data;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// MD5 of the machine name, not a device identifier.
        /// </summary>
        public static string deviceUniqueIdentifier = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static string deviceModel = "Stand-in Android phone";
        public static string operatingSystem = "Android OS 9 / API-28 (stand-in)";
    }

    public static class Application
    {
        static string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "ProjectSettings.asset"));

        public static string version { get { return Regex.Match(settings, @"bundleVersion: (\S+)").Groups[1].Value; } }
        public static string identifier { get { return Regex.Match(settings, @"Android: (\S+)").Groups[1].Value; } }
        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }

        public static void OpenURL(string url)
        {
            // Prints the link instead of opening it.
            Console.WriteLine("[url] " + url);
        }

        public static void Quit()
        {
            Host.quit = true;
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }
    }

    // Device stand-in: prints each call to the Android side and answers with a default.
    public class AndroidJavaObject
    {
        protected string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            Answer<object>("new " + className, args);
            this.className = className;
        }

        protected AndroidJavaObject()
        {
        }

        static T Answer<T>(string call, object[] args)
        {
            Console.WriteLine("[android] " + call + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = call } : default(T);
        }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(className + "." + methodName, args); }
        public void Call(string methodName, params object[] args) { Answer<object>(className + "." + methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(className + "." + methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(className + "." + fieldName, null); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }
}
