// Stand-in for Unity: UnityEngine.Events (UnityEvent) and UnityEngine.EventSystems (pointer and drag handlers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time. They are not serialized, so a clone starts without them.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only listeners added by code are kept here; Unity's events also hold persistent
        /// listeners set in the Inspector, which RemoveAllListeners leaves in place.
        /// </summary>
        protected List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The base of the UI components.
    /// </summary>
    public class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Only the pressed button is carried; Unity's PointerEventData also holds position, delta,
    /// click count and more, and is built with an EventSystem.
    /// </summary>
    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle,
        }

        public InputButton button = InputButton.Left;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
