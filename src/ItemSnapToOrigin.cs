/*
 * Glides an item back to the centre of its slot when a press ends, then moves the shared selection
 * highlight onto that slot.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class ItemSnapToOrigin : MonoBehaviour
{
    private UI2DSprite selectSprite;
    private ItemBehavior item;

    void Start()
    {
        // An object tagged SELECTED must exist at start-up, or this throws.
        selectSprite = GameObject.FindGameObjectWithTag("SELECTED").GetComponent<UI2DSprite>();
        item = GetComponent<ItemBehavior>();
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            selectSprite.enabled = false;
        }
        else
        {
            // The tween lasts 0.2 seconds with ease-out, and Clicked runs at once rather than
            // after the tween finishes.
            GoKitLite.instance.localPositionTo(transform, 0.2f, Vector3.zero, 0f, GoKitLiteEasing.Quadratic.EaseOut,
                false).setCompletionHandler(EnableSelected);
            item.Clicked();
        }
    }

    void EnableSelected(Transform obj)
    {
        selectSprite.transform.parent = transform.parent;
        selectSprite.transform.localPosition = Vector3.zero;
        selectSprite.enabled = true;
    }
}
