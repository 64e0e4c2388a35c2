/*
 * Lets the user drag a UI panel, the parent of this object's RectTransform, around its enclosing
 * canvas. On pointer down the panel is brought to the front and the grab point inside the panel is
 * recorded. Each drag event clamps the pointer to the canvas corners, converts it to canvas-local
 * space and places the panel so the grab offset is kept.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragPanel : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    private Vector2 pointerOffset;
    private RectTransform canvasRectTransform;
    private RectTransform panelRectTransform;

    private void Awake()
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            canvasRectTransform = canvas.transform as RectTransform;
            // The panel is this object's parent, so a child such as a header bar can act as the
            // drag handle for the whole panel.
            panelRectTransform = transform.parent as RectTransform;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Moving the panel to the last sibling makes it draw above its siblings.
        panelRectTransform.SetAsLastSibling();

        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out pointerOffset);
    }

    public void OnDrag(PointerEventData data)
    {
        // The panel stays null when no parent Canvas was found in Awake, and then dragging does
        // nothing.
        if (panelRectTransform == null)
            return;

        Vector2 clampToScreen = ClampToWindow(data);

        Vector2 localPointerPosition;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, clampToScreen, data.pressEventCamera, out localPointerPosition))
        {
            // For example, with a grab offset of (10,5) and a pointer at (200,100) in canvas
            // space, the panel's localPosition becomes (190,95).
            panelRectTransform.localPosition = localPointerPosition - pointerOffset;
        }
    }

    Vector2 ClampToWindow(PointerEventData data)
    {
        Vector2 rawPointerPosition = data.position;

        Vector3[] canvasCorners = new Vector3[4];
        canvasRectTransform.GetWorldCorners(canvasCorners);

        // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so index 0 gives
        // the minimum and index 2 the maximum for both axes.
        float clampedX = Mathf.Clamp(rawPointerPosition.x, canvasCorners[0].x, canvasCorners[2].x);
        float clampedY = Mathf.Clamp(rawPointerPosition.y, canvasCorners[0].y, canvasCorners[2].y);

        Vector2 newPointerPosition = new Vector2(clampedX, clampedY);
        return newPointerPosition;

    }
}
