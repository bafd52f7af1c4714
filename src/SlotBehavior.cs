/*
 * Gives a slot its numeric position, which DragAndDroppable reads after a drop; 0 means a slot
 * outside the numbered backpack.
 */
using UnityEngine;

public class SlotBehavior : MonoBehaviour {
    public int position;
}
