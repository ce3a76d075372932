// Stands in for the Unity engine: UI components, events and drag interfaces.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>HOST: what the Inspector wires, copied and remapped by Instantiate. With no
        /// arguments, a one-parameter method gets the event's own value.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            persistent.Add(new PersistentCall { target = target, method = method, args = args });

        protected void InvokePersistent(object value)
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (!call.target)
                    continue;
                MethodInfo m = call.target.GetType().GetMethod(call.method);
                object[] args = call.args.Length > 0 ? call.args : m.GetParameters().Length == 1 ? new[] { value } : null;
                m.Invoke(call.target, args);
            }
        }

        internal UnityEventBase CopyRemapped(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = (Object)Serializer.Remap(call.target, map),
                    method = call.method,
                    args = Array.ConvertAll(call.args, a => Serializer.Remap(a, map)),
                });
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        event UnityAction runtime;
        public void AddListener(UnityAction call) => runtime += call;

        public void Invoke()
        {
            InvokePersistent(null);
            runtime?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        event UnityAction<T0> runtime;
        public void AddListener(UnityAction<T0> call) => runtime += call;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            runtime?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
    }

    public class LayoutElement : Behaviour { }
}

namespace UnityEngine
{
    /// <summary>
    /// This stub reads sizeDelta as the full width and height and ignores pivot, scale and
    /// rotation. Unity instead tests the point against the transform's rect in its local space.
    /// </summary>
    public static class RectTransformUtility
    {
        /// <summary>The rect is centred on its transform's position.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            Math.Abs(screenPoint.x - rect.position.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - rect.position.y) <= rect.sizeDelta.y / 2;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This stub's PointerEventData is empty. In Unity it carries the pointer's position, delta and
    /// button.
    /// </summary>
    public class PointerEventData { }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
