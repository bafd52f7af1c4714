// Stand-in for NGUI's drag and drop (UIDragDropItem, UIDragDropContainer and the grids and scroll
// views it tidies) and the NGUITools helpers the scripts call.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIButton mButton;
    protected UIDragScrollView mDragScrollView;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected int mTouchID = int.MinValue;

    private bool mDragging;

    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    /// <summary>
    /// Only an enabled item drags. It is lifted out of its container while it is held.
    /// </summary>
    private void OnDragStart()
    {
        if (!enabled)
        {
            return;
        }
        mDragging = true;
        mTouchID = 0;
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        mParent = mTrans.parent;
        mTrans.parent = null;
    }

    private void OnDragEnd()
    {
        if (mDragging)
        {
            mDragging = false;
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}

public class UITable : MonoBehaviour
{
    public bool repositionNow;
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (; trans != null; trans = trans.parent)
        {
            T found = trans.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// NGUI re-links widgets to their new panel here; nothing is drawn, so there is nothing to do.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }

    public static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
