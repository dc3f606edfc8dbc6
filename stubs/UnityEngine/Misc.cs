// Part of the plain stand-in for Unity's engine API (not Unity's code): Debug, Application, Screen, Time,
// Input, Camera, audio and text assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public static class Debug
    {
        static bool inCallback;

        public static void Log(object message)
        {
            Write(Text(message), "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(Text(message), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(string condition, string stackTrace, LogType type)
        {
            string line = type == LogType.Log ? condition : type + ": " + condition;
            Host.LogSink?.Invoke(stackTrace.Length > 0 ? line + "\n" + stackTrace : line);
            if (inCallback)
            {
                return;
            }
            inCallback = true;
            try
            {
                foreach (Application.LogCallback callback in Application.callbacks.ToArray())
                {
                    try
                    {
                        callback(condition, stackTrace, type);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                inCallback = false;
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static readonly List<LogCallback> callbacks = new List<LogCallback>();
        internal static RuntimePlatform platformValue;
        internal static string data;
        internal static string persistent;

        static Application()
        {
            Defaults();
        }

        internal static void Defaults()
        {
            callbacks.Clear();
            platformValue = RuntimePlatform.Android;
            data = Directory.GetCurrentDirectory();
            persistent = Path.Combine(Path.GetTempPath(), "unity-persistent");
            targetFrameRate = -1;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            if (handler == null)
            {
                callbacks.Clear();
            }
            else
            {
                callbacks.Add(handler);
            }
        }

        public static RuntimePlatform platform => platformValue;

        public static int targetFrameRate { get; set; }

        public static string persistentDataPath => persistent;

        public static string dataPath => data;

        public static void Quit()
        {
            Host.OnQuit?.Invoke();
        }
    }

    public static class Screen
    {
        internal static int w = 1280;
        internal static int h = 720;

        public static int width => w;

        public static int height => h;
    }

    public static class Time
    {
        internal static int frames;

        public static float time => (float)(frames / 60.0);

        public static float realtimeSinceStartup => (float)(frames / 60.0);

        public static int frameCount => frames;
    }

    public struct Touch
    {
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held;
        internal static bool down;
        internal static bool up;
        internal static int button;
        internal static KeyCode? keyDown;

        public static Vector3 mousePosition => mouse;

        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            return default;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == Input.button && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == Input.button && up;
        }

        public static bool GetMouseButton(int button)
        {
            return button == Input.button && held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == keyDown;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Behaviour b in Engine.behaviours)
                {
                    if (b is Camera c && Engine.Live(c))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;

        public bool loop { get; set; }

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying => playing && clip != null;

        // Prints (as the player's activity prints playAudio) the object, which of its sources, the clip and volume.
        public void Play()
        {
            playing = clip != null;
            int n = gameObject.components.FindAll(c => c is AudioSource).IndexOf(this);
            Host.LogSink?.Invoke("[audio] play " + name + " #" + n + " " + (clip != null ? clip.name : "(no clip)") + " " + volume.ToString(CultureInfo.InvariantCulture));
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text => content;
    }
}
