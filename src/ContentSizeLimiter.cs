/*
 * Sizes this RectTransform to fit at most a set number of a layout group's columns and rows, plus
 * its own padding, and can turn off ScrollRect scrolling on axes where everything already fits.
 * Update calls ResizeContent every frame, but it recomputes only when the group's child count
 * differs from the count recorded last time. ForceResize, called from OnEnable and RefitContent,
 * resets that count to zero so the next Update recomputes. Element size, spacing and counts come
 * from one of three helpers picked by the group's concrete type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ContentSizeLimiter : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private LayoutGroup layoutGroup;

    [SerializeField] private ScrollRect scrollRect;

    /// <summary>
    /// Caps on visible columns and rows; RefitContent clamps them to at least 1, but inspector
    /// values are used as set.
    /// </summary>
    [SerializeField] private int maxHorizontalLayoutElementsToFit;
    [SerializeField] private int maxVerticalLayoutElementsToFit;

    [Header("Settings")]
    [SerializeField] private bool shouldLimitScrollRectScrollability = true;

    /// <summary>
    /// Extra space around the fitted elements; the layout group's own padding is not part of the
    /// computed size.
    /// </summary>
    [SerializeField] private RectOffset padding = new RectOffset();

    private float preferredWidth;
    private float preferredHeight;

    /// <summary>
    /// Child count at the last recompute; 0 makes the next Update with children recompute.
    /// </summary>
    private int layoutElementCount;

    private RectTransform contentToResize;

    public int MaxHorizontalLayoutElementsToFit => maxHorizontalLayoutElementsToFit;

    public int MaxVerticalLayoutElementsToFit => maxVerticalLayoutElementsToFit;

    public void RefitContent(int maxHorizontalLayoutElements, int maxVerticalLayoutElements)
    {
        // With a cap of 0 the width would be padding alone, so the minimum of 1 keeps one element
        // visible.
        maxHorizontalLayoutElementsToFit = Math.Max(1, maxHorizontalLayoutElements);
        maxVerticalLayoutElementsToFit = Math.Max(1, maxVerticalLayoutElements);
        // Only marks the size stale; the actual resize happens in the next Update.
        ForceResize();
    }

    private void OnEnable()
    {
        contentToResize = GetComponent<RectTransform>();

        if (layoutGroup == null)
        {
            Debug.LogWarning("No Layout Group to derive data from is set!");
        }

        ForceResize();
    }

    private void Update()
    {
        ResizeContent();
    }

    private void ForceResize()
    {
        layoutElementCount = 0;
    }

    private void ResizeContent()
    {
        if (contentToResize == null || layoutGroup == null)
        {
            return;
        }

        preferredWidth = layoutGroup.preferredWidth;
        preferredHeight = layoutGroup.preferredHeight;

        // A near-zero preferred size returns before layoutElementCount is updated, so the check is
        // retried on later frames until the size is non-zero.
        if (Math.Abs(preferredWidth) < 0.01f || Math.Abs(preferredHeight) < 0.01f)
        {
            return;
        }

        int childCount = layoutGroup.transform.childCount;

        if (childCount == 0)
        {
            // There are no elements available to calculate the bounds => not resizing.
            return;
        }

        if (childCount == layoutElementCount)
        {
            // There wasnt any child added or removed => not resizing.
            return;
        }
        else
        {
            // Stored before computing, so the work runs once per child-count change; a change in
            // cell size or spacing alone waits for ForceResize.
            layoutElementCount = childCount;
        }

        // If the group is none of the three handled types these stay zero and the content shrinks
        // to its padding.
        float elementWidth = 0;  
        float elementHeight = 0;
        float horizontalSpacing = 0;
        float verticalSpacing = 0;
        int columnCount = 0;
        int rowCount = 0;

        RectOffset layoutGroupPadding = layoutGroup.padding;

        HorizontalLayoutGroup horizontalLayoutGroup = layoutGroup as HorizontalLayoutGroup;
        if (horizontalLayoutGroup != null)
        {
            CalculateHorizontalLayoutDimensions(out elementWidth, out elementHeight, out horizontalSpacing, out columnCount, out rowCount, layoutGroupPadding, horizontalLayoutGroup);
        }

        VerticalLayoutGroup verticalLayoutGroup = layoutGroup as VerticalLayoutGroup;
        if (verticalLayoutGroup != null)
        {
            CalculateVerticalLayoutDimensions(out elementWidth, out elementHeight, out verticalSpacing, out columnCount, out rowCount, layoutGroupPadding, verticalLayoutGroup);
        }

        GridLayoutGroup gridLayoutGroup = layoutGroup as GridLayoutGroup;
        if (gridLayoutGroup != null)
        {
            CalculateGridLayoutDimensions(out elementWidth, out elementHeight, out horizontalSpacing, out verticalSpacing, out columnCount, out rowCount, gridLayoutGroup);
        }

        int horizontalColumnCount = Math.Min(columnCount, maxHorizontalLayoutElementsToFit);
        // Example: 5 elements 100 wide, spacing 10, cap 3, padding 20 in total: min(5, 3) = 3,
        // width = 20 + 300 + 10 * 2 = 340.
        float newWidth = padding.horizontal + ((elementWidth * Convert.ToSingle(horizontalColumnCount)) + (horizontalSpacing * (Convert.ToSingle(Math.Max(0, horizontalColumnCount - 1)))));

        int verticalRowCount = Math.Min(rowCount, maxVerticalLayoutElementsToFit);
        float newHeight = padding.vertical + ((elementHeight * Convert.ToSingle(verticalRowCount)) + (verticalSpacing * (Convert.ToSingle(Math.Max(0, verticalRowCount - 1)))));

        contentToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
        contentToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);

        if (scrollRect != null && shouldLimitScrollRectScrollability)
        {
            // An axis scrolls only when there are more elements than its cap; an axis that fits is
            // snapped to normalized position 0.
            bool shouldScrollHorizontal = columnCount > maxHorizontalLayoutElementsToFit;
            bool shouldSSsscrollVertical = rowCount > maxVerticalLayoutElementsToFit;
            scrollRect.horizontal = shouldScrollHorizontal;
            scrollRect.vertical = shouldSSsscrollVertical;

            if (!shouldScrollHorizontal)
            {
                scrollRect.horizontalNormalizedPosition = 0;
            }

            if (!shouldSSsscrollVertical)
            {
                scrollRect.verticalNormalizedPosition = 0;
            }
        }
    }

    private void CalculateHorizontalLayoutDimensions(out float elementWidth, out float elementHeight, out float horizontalSpacing, out int columnCount, out int rowCount, RectOffset layoutGroupPadding, HorizontalLayoutGroup horizontalLayoutGroup)
    {
        // The average element width is what remains after group padding and gaps. Example:
        // preferred 340, padding 20, spacing 10, 3 elements: (340 - 20 - 20) / 3 = 100.
        float combinedWidth = preferredWidth - layoutGroupPadding.horizontal - (horizontalLayoutGroup.spacing * Convert.ToSingle(Math.Max(0, layoutElementCount - 1)));

        elementWidth = combinedWidth / Convert.ToSingle(layoutElementCount);
        elementHeight = preferredHeight - layoutGroupPadding.vertical;
        horizontalSpacing = horizontalLayoutGroup.spacing;

        columnCount = layoutElementCount;
        rowCount = 1;
    }

    private void CalculateVerticalLayoutDimensions(out float elementWidth, out float elementHeight, out float verticalSpacing, out int columnCount, out int rowCount, RectOffset layoutGroupPadding, VerticalLayoutGroup verticalLayoutGroup)
    {
        // Same as the horizontal case with axes swapped: preferred 230, padding 10, spacing 5, 4
        // elements gives (230 - 10 - 15) / 4 = 51.25.
        float combinedHeight = preferredHeight - layoutGroupPadding.vertical - (verticalLayoutGroup.spacing * Convert.ToSingle(Math.Max(0, layoutElementCount - 1)));

        elementWidth = preferredWidth - layoutGroupPadding.horizontal;
        elementHeight = combinedHeight / Convert.ToSingle(layoutElementCount);
        verticalSpacing = verticalLayoutGroup.spacing;

        columnCount = 1;
        rowCount = layoutElementCount;
    }

    private void CalculateGridLayoutDimensions(out float elementWidth, out float elementHeight, out float horizontalSpacing, out float verticalSpacing, out int columnCount, out int rowCount, GridLayoutGroup gridLayoutGroup)
    {
        // Cell size and spacing are read directly; only the row and column counts are measured
        // from child positions.
        elementWidth = gridLayoutGroup.cellSize.x;
        elementHeight = gridLayoutGroup.cellSize.y;
        horizontalSpacing = gridLayoutGroup.spacing.x;
        verticalSpacing = gridLayoutGroup.spacing.y;

        Transform layoutGroupTransform = layoutGroup.transform;

        // Reads the children's current world positions, so counts follow wherever the grid last
        // placed them; child 0 exists because ResizeContent returns on zero children.
        var firstPosition = layoutGroupTransform.GetChild(0).transform.position;
        var lastFoundYUp = firstPosition.y;
        var lastFoundYDown = firstPosition.y;
        var lastFoundXUp = firstPosition.x;
        var lastFoundXDown = firstPosition.x;

        columnCount = 1;
        rowCount = 1;

        // Counts distinct world positions with a 0.01 tolerance. rowCount grows with each new
        // highest or lowest y, and columnCount with each new highest or lowest x. A position between
        // the current extremes is not counted.
        for (int i = 1; i < layoutElementCount; i++)
        {
            // Example: a 3x2 grid filled row by row from the top left: children 1 and 2 each set a
            // new highest x (3 columns), child 3 sets a new lowest y (2 rows), and the rest add
            // nothing.
            var currentPosition = layoutGroupTransform.GetChild(i).transform.position;

            if (currentPosition.y > lastFoundYUp + 0.01f)
            {
                lastFoundYUp = currentPosition.y;
                rowCount++;
            }
            else if (currentPosition.y < lastFoundYDown - 0.01f)
            {
                lastFoundYDown = currentPosition.y;
                rowCount++;
            }

            if (currentPosition.x > lastFoundXUp + 0.01f)
            {
                lastFoundXUp = currentPosition.x;
                columnCount++;
            }
            else if (currentPosition.x < lastFoundXDown - 0.01f)
            {
                lastFoundXDown = currentPosition.x;
                columnCount++;
            }
        }
    }
}
