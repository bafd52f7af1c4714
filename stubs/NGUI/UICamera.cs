// Stand-in for NGUI's UICamera, the event system: the host hands it touches, which it sends as
// OnPress, OnDragStart, OnDragEnd and OnClick to the object touched, or to fallThrough when none.
using UnityEngine;

public static class UICamera
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
    }

    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Vector2 lastTouchPosition;

    /// <summary>
    /// One touch from press to release at a screen position. It is a drag when it moved or when it
    /// is dropped on an object; a touch that did not drag is a click.
    /// </summary>
    public static void Touch(GameObject target, Vector2 position, Vector2 delta, GameObject dropTarget)
    {
        GameObject touched = target != null ? target : fallThrough;
        if (touched == null)
        {
            return;
        }
        bool dragged = dropTarget != null || delta.x != 0f || delta.y != 0f;
        currentTouch = new MouseOrTouch { totalDelta = delta };
        lastTouchPosition = position + delta;
        touched.SendMessage("OnPress", true);
        if (dragged)
        {
            touched.SendMessage("OnDragStart");
            hoveredObject = dropTarget;
            touched.SendMessage("OnDragEnd");
            hoveredObject = null;
        }
        touched.SendMessage("OnPress", false);
        if (!dragged)
        {
            touched.SendMessage("OnClick");
        }
    }
}
