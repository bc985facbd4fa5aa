// Stand-in for the Unity engine's UI event system (UnityEngine.EventSystems): event data, the handler
// interfaces and EventSystem. Pointer events are sent by the host (EngineHost.Click, Hover, Drag),
// not found by a raycast.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates the engine's UI event types: handler interfaces, pointer event data that the host
    /// fills in, an EventTrigger that runs the entries matching an event type, and an EventSystem
    /// that becomes current while enabled.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, unlike Unity, which keeps it in the
        /// event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        /// <summary>
        /// A new event here counts one click, unlike Unity, where it starts at 0.
        /// </summary>
        public int clickCount { get; set; } = 1;
        public InputButton button { get; set; }
    }

    /// <summary>The object under the pointer and the point of it hit (the host's target, at its position).</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector3 worldPosition;
    }

    public enum EventTriggerType { PointerEnter = 0, PointerClick = 4 }

    /// <summary>Calls its entries' callbacks on pointer enter and click.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.Where(e => e.eventID == id).ToList()) e.callback.Invoke(data);
        }
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_Current;
        internal static bool pointerOverGameObject;

        /// <summary>The event system enabled last.</summary>
        public static EventSystem current { get { return m_Current; } set { m_Current = value; } }
        /// <summary>Whether the pointer is over UI; the host says so (EngineHost.PointerOverUI).</summary>
        public bool IsPointerOverGameObject() => pointerOverGameObject;

        protected override void OnEnable() { m_Current = this; }
        protected override void OnDisable() { if (m_Current == this) m_Current = null; }
        internal static void Reset() { m_Current = null; pointerOverGameObject = false; }
    }
}
