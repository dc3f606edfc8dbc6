// Part of the plain stand-in for Unity's engine API (not Unity's code): UI components, UnityEvent,
// EventSystem and the SceneManagement namespace. Clicks are routed by Host.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try
                {
                    call?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                try
                {
                    call?.Invoke(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        public static EventSystem current
        {
            get
            {
                for (int i = Engine.behaviours.Count - 1; i >= 0; i--)
                {
                    if (Engine.behaviours[i] is EventSystem es && Engine.Live(es))
                    {
                        return es;
                    }
                }
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        // kept only: the screen view does not cut the texture
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite highlightedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public SpriteState spriteState { get; set; }

        public void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => clicked;

        internal override void OnCloned()
        {
            base.OnCloned();
            clicked = new ButtonClickedEvent();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        SliderEvent changed = new SliderEvent();
        float current;

        public SliderEvent onValueChanged => changed;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1;

        public float value
        {
            get { return current; }
            // Setting value here only clamps it into the minValue..maxValue range and never raises
            // onValueChanged, unlike Unity's Slider, which invokes onValueChanged when the value
            // changes.
            set { current = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue)); }
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            changed = new SliderEvent();
        }
    }
}
