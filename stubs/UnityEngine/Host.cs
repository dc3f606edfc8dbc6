// Not part of Unity's API: what the stand-in player needs to drive the stand-in engine (frames, input,
// clicks, the drawing order, registrations and settings).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Queue<(bool down, float x, float y, int button)> mouse = new Queue<(bool, float, float, int)>();
        static KeyCode? key;

        public static string[] ResourcesFolders = new string[0];
        public static Action<string> LogSink = Console.WriteLine;
        public static Action OnQuit;

        // Drops every object, behaviour, coroutine, registration, log callback and input state; time and
        // settings go back to their defaults (LogSink stays).
        public static void Reset()
        {
            Engine.Clear();
            Resources.prefabs.Clear();
            AndroidJavaObject.statics.Clear();
            Application.Defaults();
            mouse.Clear();
            Input.mouse = Vector3.zero;
            Input.held = Input.down = Input.up = false;
            Input.keyDown = key = null;
            Time.frames = 0;
            Screen.w = 1280;
            Screen.h = 720;
            ResourcesFolders = new string[0];
            OnQuit = null;
        }

        // One frame in Unity's order: input, Start, click routing (EventSystem), Update, coroutines, end of frame, time.
        public static void RunFrame()
        {
            Engine.inFrame = true;
            try
            {
                Frame();
            }
            finally
            {
                Engine.inFrame = false;
            }
        }

        static void Frame()
        {
            Input.down = Input.up = false;
            Input.keyDown = key;
            key = null;
            bool click = false;
            if (mouse.Count > 0)
            {
                (bool down, float x, float y, int button) e = mouse.Dequeue();
                Input.mouse = new Vector3(e.x, e.y, 0);
                Input.button = e.button;
                Input.held = Input.down = e.down;
                Input.up = !e.down;
                click = Input.up && e.button == 0;    // buttons take left clicks only
            }
            foreach (Behaviour b in Engine.behaviours.ToArray())
            {
                if (b is MonoBehaviour m && m.awoken && !m.started && Engine.Live(m))
                {
                    m.started = true;
                    Engine.Send(m, "Start");
                }
            }
            // The EventSystem runs first (execution order -1000): the click reaches its button before the scripts' Update.
            if (click)
            {
                Route(Input.mouse.x, Input.mouse.y);
            }
            foreach (Behaviour b in Engine.behaviours.ToArray())
            {
                if (b is MonoBehaviour m && m.started && Engine.Live(m))
                {
                    Engine.Send(m, "Update");
                }
            }
            Engine.Resume(false);
            Engine.Resume(true);
            Time.frames++;
            Engine.behaviours.RemoveAll(b => b.destroyed);
        }

        // button: 0 left, 1 right (as Input.GetMouseButton*)
        public static void MouseDown(float x, float y, int button = 0)
        {
            mouse.Enqueue((true, x, y, button));
        }

        public static void MouseUp(float x, float y, int button = 0)
        {
            mouse.Enqueue((false, x, y, button));
        }

        public static void Click(float x, float y, int button = 0)
        {
            MouseDown(x, y, button);
            RunFrame();
            MouseUp(x, y, button);
            RunFrame();
        }

        // A key goes down in one frame and up in the next (the phone's back key is KeyCode.Escape).
        public static void KeyPress(KeyCode k)
        {
            key = k;
            RunFrame();
            RunFrame();
        }

        // The topmost active interactable Button or Slider under the point gets the click.
        static void Route(float x, float y)
        {
            Selectable hit = null;
            foreach (GameObject go in DrawOrder())
            {
                Selectable s = go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Slider>();
                Rect r = ScreenRect(go.transform);
                if (s != null && s.interactable && x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height)
                {
                    hit = s;
                }
            }
            if (hit is Button button)
            {
                button.onClick.Invoke();
            }
            else if (hit is Slider slider)
            {
                Rect r = ScreenRect(slider.transform);
                slider.value = slider.minValue + (slider.maxValue - slider.minValue) * Mathf.Clamp01(r.width > 0 ? (x - r.x) / r.width : 0);
                slider.onValueChanged.Invoke(slider.value);
            }
        }

        // x = left, y = bottom, in screen pixels; the element's position is its top-left corner.
        public static Rect ScreenRect(Transform t)
        {
            Vector3 p = t.position;
            Vector3 s = t.lossyScale;
            Vector2 size = t is RectTransform rt ? rt.sizeDelta : Vector2.zero;
            float w = size.x * s.x;
            float h = size.y * s.y;
            return new Rect(p.x, p.y - h, w, h);
        }

        public static IEnumerable<GameObject> DrawOrder()
        {
            return Engine.DrawOrder();
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.SetParent(null, true);
            prefab.prefab = true;
            Engine.roots.Remove(prefab);
            Resources.prefabs[path] = prefab;
        }

        public static void RegisterJava(string className, string field, object target)
        {
            AndroidJavaObject.statics[className + "." + field] = target;
        }

        public static void SetScreen(int w, int h)
        {
            Screen.w = w;
            Screen.h = h;
        }

        public static void SetPlatform(RuntimePlatform p)
        {
            Application.platformValue = p;
        }

        public static void SetDataPath(string dataPath, string persistentDataPath)
        {
            Application.data = dataPath;
            Application.persistent = persistentDataPath;
        }
    }
}
