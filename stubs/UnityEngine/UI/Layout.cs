// Plain stand-in for Unity's UI layout (layout groups, LayoutElement, LayoutRebuilder) and ScrollRect (engine not on any registry): members the game calls only.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController {}
    public interface ILayoutSelfController : ILayoutController {}
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    // Groups report the sizes Unity's layout pass would compute; they do not move their children.
    // A controlled child's size comes from its LayoutElement (0 without one), an uncontrolled child's from its sizeDelta.
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public abstract float preferredWidth { get; }
        public abstract float preferredHeight { get; }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = transform.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy) continue;
                    bool ignored = false;
                    foreach (var ignorer in child.GetComponents<ILayoutIgnorer>())
                        if (!(ignorer is Behaviour b) || b.isActiveAndEnabled) ignored |= ignorer.ignoreLayout;
                    if (!ignored) list.Add(child);
                }
                return list;
            }
        }

        protected static float ChildPreferred(RectTransform child, int axis, bool controlSize)
        {
            if (!controlSize) return axis == 0 ? child.sizeDelta.x : child.sizeDelta.y;
            float size = 0f;
            // Unity's LayoutUtility also asks other layout elements, such as Image and Text, for
            // their content size and picks a value by layoutPriority. Here only LayoutElement
            // components count, and their unset value of -1 ends up as 0 through the Max with 0.
            foreach (var e in child.GetComponents<LayoutElement>())
            {
                if (!e.isActiveAndEnabled || e.ignoreLayout) continue;
                size = Mathf.Max(size, Mathf.Max(axis == 0 ? e.minWidth : e.minHeight, axis == 0 ? e.preferredWidth : e.preferredHeight));
            }
            return size;
        }

        public virtual void SetLayoutHorizontal() {}
        public virtual void SetLayoutVertical() {}
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

        protected float PreferredAlong(int axis, bool isVertical)
        {
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            float total = axis == 0 ? padding.horizontal : padding.vertical;
            var children = rectChildren;
            float size = 0f;
            foreach (var child in children)
            {
                float p = ChildPreferred(child, axis, control);
                size = (axis == 1) == isVertical ? size + p : Mathf.Max(size, p);
            }
            if ((axis == 1) == isVertical && children.Count > 1) size += m_Spacing * (children.Count - 1);
            return total + size;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return PreferredAlong(0, false); } }
        public override float preferredHeight { get { return PreferredAlong(1, false); } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return PreferredAlong(0, true); } }
        public override float preferredHeight { get { return PreferredAlong(1, true); } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        public override float preferredWidth
        {
            get
            {
                int count = rectChildren.Count;
                int columns = m_Constraint == Constraint.FixedColumnCount ? m_ConstraintCount
                    : m_Constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(count / (float)m_ConstraintCount - 0.001f)
                    : Mathf.CeilToInt((float)System.Math.Sqrt(count));
                return padding.horizontal + (m_CellSize.x + m_Spacing.x) * columns - m_Spacing.x;
            }
        }

        public override float preferredHeight
        {
            get
            {
                int count = rectChildren.Count;
                int rows;
                if (m_Constraint == Constraint.FixedColumnCount) rows = Mathf.CeilToInt(count / (float)m_ConstraintCount - 0.001f);
                else if (m_Constraint == Constraint.FixedRowCount) rows = m_ConstraintCount;
                else
                {
                    float width = rectTransform != null ? rectTransform.rect.width : 0f;
                    int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                    rows = Mathf.CeilToInt(count / (float)cellCountX);
                }
                return padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
            }
        }
    }

    // There is no end of frame to batch rebuilds into: a marked layout is rebuilt at once.
    // A rebuild calls SetLayoutHorizontal, then SetLayoutVertical, on the active layout controllers of
    // the rect and its children, self-controllers before the others, as Unity's pass does.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Unity runs CalculateLayoutInputHorizontal before the horizontal control pass and
            // CalculateLayoutInputVertical before the vertical one. No such input pass exists
            // here, so a group's preferred sizes are computed only when its getters are read.
            PerformLayoutControl(layoutRoot, c => c.SetLayoutHorizontal());
            PerformLayoutControl(layoutRoot, c => c.SetLayoutVertical());
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            RectTransform layoutRoot = rect;
            while (layoutRoot.parent is RectTransform parent && HasActiveLayoutGroup(parent)) layoutRoot = parent;
            if (layoutRoot == rect && !HasActiveController(rect)) return;
            ForceRebuildLayoutImmediate(layoutRoot);
        }

        private static bool HasActiveLayoutGroup(RectTransform rect)
        {
            foreach (var g in rect.GetComponents<ILayoutGroup>()) if (!(g is Behaviour b) || b.isActiveAndEnabled) return true;
            return false;
        }

        private static bool HasActiveController(RectTransform rect)
        {
            foreach (var c in rect.GetComponents<ILayoutController>()) if (!(c is Behaviour b) || b.isActiveAndEnabled) return true;
            return false;
        }

        private static void PerformLayoutControl(RectTransform rect, System.Action<ILayoutController> action)
        {
            if (rect == null) return;
            var controllers = new List<ILayoutController>();
            foreach (var c in rect.GetComponents<ILayoutController>()) if (!(c is Behaviour b) || b.isActiveAndEnabled) controllers.Add(c);
            if (controllers.Count == 0) return;
            foreach (var c in controllers) if (c is ILayoutSelfController) action(c);
            foreach (var c in controllers) if (!(c is ILayoutSelfController)) action(c);
            for (int i = 0; i < rect.childCount; i++) PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
        }
    }

    // Content keeps moving by its velocity after a drag, slowed by the deceleration rate, as in Unity.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        private Vector2 m_Velocity;
        private float m_HorizontalNormalizedPosition, m_VerticalNormalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>
        /// These are stored numbers only. Setting one does not move the content, and LateUpdate
        /// never updates them, while Unity's setters reposition the content within the viewport and
        /// its getters read the current bounds.
        /// </summary>
        public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float deltaTime = Time.unscaledDeltaTime;
            if (!m_Horizontal) m_Velocity.x = 0f;
            if (!m_Vertical) m_Velocity.y = 0f;
            if (!m_Inertia || deltaTime <= 0f || m_Velocity == Vector2.zero) { if (!m_Inertia) m_Velocity = Vector2.zero; return; }
            m_Velocity *= (float)System.Math.Pow(m_DecelerationRate, deltaTime);
            if (Mathf.Abs(m_Velocity.x) < 1f) m_Velocity.x = 0f;
            if (Mathf.Abs(m_Velocity.y) < 1f) m_Velocity.y = 0f;
            // Unity also clamps the content, or springs it back, against the viewport bounds
            // according to movementType and elasticity, and it skips this while a drag is in
            // progress. Here the content moves by velocity with no limits.
            m_Content.anchoredPosition += m_Velocity * deltaTime;
        }

        protected override void OnDisable() { m_Velocity = Vector2.zero; base.OnDisable(); }
    }
}
