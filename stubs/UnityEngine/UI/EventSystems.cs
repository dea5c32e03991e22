// Plain stand-in for Unity's EventSystems (engine not on any registry): members the game calls only.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() {}
        protected virtual void OnEnable() {}
        protected virtual void Start() {}
        protected virtual void OnDisable() {}
        protected virtual void OnDestroy() {}
        protected virtual void OnRectTransformDimensionsChange() {}
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler {}
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it and
        /// reads and sets the selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) {}
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    // The host may send pointer events the way Unity's input module does, e.g.
    // ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler).
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, e) => h.OnSelect(e);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, e) => h.OnDeselect(e);

        // Calls every active and enabled handler on the object; a handler's exception is logged, as in Unity.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (var c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            // Entries that compare equal to null are pruned on every read here, while Unity
            // returns the first list entry as it stands and relies on OnDisable to remove it.
            get { m_EventSystems.RemoveAll(e => e == null); return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index < 0) return;
                m_EventSystems.RemoveAt(index);
                m_EventSystems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        // True when the mouse, or the touch with this finger id, is over a raycast-target Graphic.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// Here the check is a fresh RaycastAll at the mouse position, or at the position of the
        /// touch whose finger id matches. Unity instead asks the current input module whether its
        /// last pointer event for that id entered an object, and an id of -1 means the left mouse
        /// button there.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 position = Input.mousePosition;
            foreach (Touch t in Input.touches) if (t.fingerId == pointerId) position = t.position;
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, results);
            return results.Count > 0;
        }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        // Every active raycast-target Graphic under a Canvas whose screen rectangle holds the position.
        // Overlay canvases map world units to pixels; camera and world canvases go through worldCamera.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var corners = new Vector3[4];
            // Unity asks each raycaster module and sorts the hits by sort order and depth. This
            // loop takes Graphics in FindObjectsOfType order and ignores
            // CanvasGroup.blocksRaycasts, masks and physics colliders. It tests only the box
            // spanned by corners 0 and 2.
            foreach (var graphic in FindObjectsOfType<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.IsActive()) continue;
                Canvas canvas = graphic.canvas;
                RectTransform rt = graphic.rectTransform;
                if (canvas == null || rt == null) continue;
                rt.GetWorldCorners(corners);
                Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                if (cam != null)
                    for (int i = 0; i < 4; i++) corners[i] = cam.WorldToScreenPoint(corners[i]);
                Vector2 p = eventData.position;
                float minX = Mathf.Min(corners[0].x, corners[2].x), maxX = Mathf.Max(corners[0].x, corners[2].x);
                float minY = Mathf.Min(corners[0].y, corners[2].y), maxY = Mathf.Max(corners[0].y, corners[2].y);
                if (p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY)
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }

        protected override void OnEnable() { base.OnEnable(); m_EventSystems.Add(this); }
        protected override void OnDisable() { m_EventSystems.Remove(this); base.OnDisable(); }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    /// <summary>
    /// Only pointer down, up and click reach Execute here. Unity's EventTrigger also handles enter,
    /// exit, drag, scroll, select, submit and the other EventTriggerType values, so entries with
    /// those IDs never run in this stub.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [System.Serializable] public class TriggerEvent : UnityEvent<BaseEventData> {}

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ??= new List<Entry>(); }
            set { m_Delegates = value; }
        }

        // Unity's loop: the count is taken once, before any callback adds or removes entries.
        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            for (int i = 0, imax = triggers.Count; i < imax; ++i)
            {
                var ent = triggers[i];
                if (ent.eventID == id && ent.callback != null) ent.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }
}
