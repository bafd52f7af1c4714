/*
 * Makes an inventory item draggable between equipment slots, numbered backpack slots and shop
 * slots, built on NGUI's drag-and-drop item. On release it checks whether the target container
 * takes the item, then either swaps with the item already there or moves into the empty slot. It
 * reports the change to InventoryController or, for items taken from a shop, to StoreController.
 * Slot kinds are told apart only by GameObject tags, so the tag strings and their number suffixes
 * are part of the contract. The inherited mParent holds the slot the drag started from until near
 * the end of the release handler.
 */
using System.Linq;
using Prime31.GoKitLite;
using UnityEngine;

public class DragAndDroppable : UIDragDropItem
{
    /// <summary>
    /// Sibling component on the same object; its slot kind decides which equipment slots accept the
    /// drag.
    /// </summary>
    private ItemBehavior item;
    private InventoryController inventoryController;
    /// <summary>
    /// Looked up only when an item is taken from a shop slot, then kept.
    /// </summary>
    private StoreController store;

    /// <summary>
    /// Both lookups run before the base start-up, and an object tagged OverworldController carrying
    /// an InventoryController must exist or this throws.
    /// </summary>
    protected override void Start()
    {
        item = GetComponent<ItemBehavior>();
        inventoryController = GameObject.FindGameObjectWithTag("OverworldController").GetComponent<InventoryController>();
        base.Start();
    }

    /// <summary>
    /// Lifts the sprite one depth step while held so it draws above neighbouring items, and lowers
    /// it again on release; a disabled component changes neither.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (enabled)
        {
            if (pressed)
            {
                GetComponent<UI2DSprite>().depth++;
                AudioController.Play("Click_03");
            }
            else
                GetComponent<UI2DSprite>().depth--;
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // With cloneOnDrag the dragged object is a copy, and it is destroyed in the else branch
        // instead of being placed.
        if (!cloneOnDrag)
        {
            // As an extra precaution, clear the touch ID so there won't be any more OnPress events until the button/collider is pressed again
            mTouchID = int.MinValue;

            // Re-enable the button/collider
            if (mButton != null) mButton.isEnabled = true;
            else if (mCollider != null) mCollider.enabled = true;

            // Find a container under the mouse
            var parentContainer = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

            // Is there a valid container that will take this item?
            if (parentContainer != null)
            {
                // For an equipment slot of the item's own kind, this check also equips the item as
                // a side effect, before anything is moved.
                var canReceiveItem = DoesContainerAcceptItem(item, parentContainer.transform);
                if (canReceiveItem)
                {
                    // An occupant is any direct child tagged Item; other children are ignored.
                    bool thereIsItem = DoesContainerHaveItem(parentContainer.transform);

                    // This repeats the canReceiveItem check with the same arguments, so it adds
                    // nothing beyond thereIsItem. It also calls Equipped a second time for
                    // equipment slots.
                    bool canBeReciprocated = thereIsItem && DoesContainerAcceptItem(item, parentContainer.transform);

                    if (thereIsItem && canBeReciprocated)
                    {
                        Debug.Log("SWAPPING");
                        // If a slot holds several Item children, only the first is swapped.
                        var itemInContainer =
                            parentContainer.transform.Cast<Transform>().First(child => child.CompareTag("Item"));

                        var itemInContainerBehavior = itemInContainer.GetComponent<ItemBehavior>();
                        // The occupant must fit the slot the drag started from: a shop origin
                        // refuses it, and an equipment origin takes it only if its kind matches,
                        // equipping it in that case.
                        var otherItemCanBeReciprocated = DoesContainerAcceptItem(itemInContainerBehavior, mParent);

                        if (!otherItemCanBeReciprocated)
                        {
                            // Snaps the dragged item back to its origin. The early return skips
                            // the mParent refresh and grid reposition at the end of the method.
                            // The occupant's own container check equips it again in place of the
                            // dragged item that the checks above marked equipped.
                            DoesContainerAcceptItem(itemInContainerBehavior, parentContainer.transform);
                            mTrans.parent = mParent;
                            AudioController.Play("Denied_01");
                            return; // no swap happened
                        }


                        // The occupant moves into the origin first, then the dragged item takes
                        // the target, so each slot ends up holding the other's item.
                        itemInContainer.parent = mParent;
                        itemInContainer.localPosition = Vector3.zero;

                        // A container may redirect children to its reparentTarget; when it has
                        // none, the container itself is used.
                        mTrans.parent = parentContainer.reparentTarget != null
                            ? parentContainer.reparentTarget
                            : parentContainer.transform;
                        mTrans.localPosition = Vector3.zero;

                        AudioController.Play("Move_03");

                        // mParent is still the origin here, so these branches choose the
                        // bookkeeping by where the drag began, while mTrans.parent is already the
                        // target.
                        if (mParent.CompareTag("JewelrySlot"))
                        {
                            item.Unequipped(Slot.Jewelry);
                            itemInContainerBehavior.Equipped(Slot.Jewelry);
                            // The item landed in mTrans.parent; when that is a backpack slot
                            // ("INV" and its number) the saved backpack and equipment are synced.
                            if (mTrans.parent.tag.Substring(0, 3).Equals("INV"))
                            {
                                // The slot number is everything after the three-letter prefix, so
                                // tag INV12 gives 12; a tag shorter than three characters, or one
                                // with no number after INV, makes Substring or int.Parse throw.
                                var pos = int.Parse(mTrans.parent.tag.Substring(3));
                                inventoryController.SwapEquipmentForItem(item.ConvertToItem(), Slot.Jewelry,
                                    itemInContainerBehavior.ConvertToItem(),
                                    pos);
                            }
                        }
                        else if (mParent.CompareTag("ArmorSlot"))
                        {
                            item.Unequipped(Slot.Armor);
                            itemInContainerBehavior.Equipped(Slot.Armor);
                            if (mTrans.parent.tag.Substring(0, 3).Equals("INV"))
                            {
                                var pos = int.Parse(mTrans.parent.tag.Substring(3));
                                inventoryController.SwapEquipmentForItem(item.ConvertToItem(), Slot.Armor,
                                    itemInContainerBehavior.ConvertToItem(), pos);
                            }
                        }
                        else if (mParent.CompareTag("WeaponSlot"))
                        {
                            item.Unequipped(Slot.Weapon);
                            itemInContainerBehavior.Equipped(Slot.Weapon);
                            if (mTrans.parent.tag.Substring(0, 3).Equals("INV"))
                            {
                                var pos = int.Parse(mTrans.parent.tag.Substring(3));
                                inventoryController.SwapEquipmentForItem(item.ConvertToItem(), Slot.Weapon,
                                    itemInContainerBehavior.ConvertToItem(), pos);
                            }
                        }
                        else if (mParent.CompareTag("ShieldSlot"))
                        {
                            item.Unequipped(Slot.Shield);
                            itemInContainerBehavior.Equipped(Slot.Shield);
                            if (mTrans.parent.tag.Substring(0, 3).Equals("INV"))
                            {
                                var pos = int.Parse(mTrans.parent.tag.Substring(3));
                                inventoryController.SwapEquipmentForItem(item.ConvertToItem(), Slot.Shield,
                                    itemInContainerBehavior.ConvertToItem(), pos);
                            }
                        }
                        else if (mParent.tag.Substring(0, 3).Equals("INV"))
                        {
                            Debug.Log("Taken From Inventory");
                            // The origin's backpack position is read the same way, so INV3 gives
                            // 3.
                            var pos = int.Parse(mParent.tag.Substring(3));
                            // Only the first three letters of the target tag are compared, so
                            // JewelrySlot, WeaponSlot, ArmorSlot and ShieldSlot become Jew, Wea,
                            // Arm and Shi, and that short form is what SwapItemForEquipment
                            // receives.
                            var swaptag = mTrans.parent.tag.Substring(0, 3);
                            Debug.Log("swaptag " + swaptag);
                            if (swaptag.Equals("INV"))
                            {
                                Debug.Log("Inv to Inv Swapping");
                                var posSwap = int.Parse(mTrans.parent.tag.Substring(3));
                                inventoryController.SwapItemSlots(item.ConvertToItem(), pos,
                                    itemInContainerBehavior.ConvertToItem(), posSwap);
                            }
                            else if (swaptag.Equals("Jew") || swaptag.Equals("Wea") || swaptag.Equals("Arm") ||
                                     swaptag.Equals("Shi"))
                            {
                                Debug.Log("Inv to Equip Swapping");


                                inventoryController.SwapItemForEquipment(item.ConvertToItem(), pos,
                                    itemInContainerBehavior.ConvertToItem(), swaptag);
                            }
                        }
                        else
                        {
                            Debug.Log("Taken From Shop");
                            // Shop tags carry the slot number after four characters, so SHOP2
                            // gives 2.
                            var posShop = int.Parse(mParent.tag.Substring(4));
                            if (store == null)
                                store =
                                    GameObject.FindGameObjectWithTag("OverworldController")
                                        .GetComponent<StoreController>();

                            store.RemoveItemFromShop(posShop, item.ConvertToItem());
                        }
                    }
                    else
                    {
                        Debug.Log("NO SWAPPING");
                        // The ?? here compares C# references, so a destroyed but non-null Unity
                        // target would still be picked. The swap branch uses Unity's != instead.
                        mTrans.parent = parentContainer.reparentTarget ?? parentContainer.transform;
                        mTrans.localPosition = Vector3.zero;

                        // Every accepting target must carry a SlotBehavior, or GetComponent yields
                        // null and this throws; position 0 marks a slot outside the numbered
                        // backpack.
                        var invPos = mTrans.parent.GetComponent<SlotBehavior>().position;
                        AudioController.Play("Move_03");

                        // Leaving an equipment slot unequips the item from the origin's kind, then
                        // writes it into the target position.
                        if (mParent.CompareTag("JewelrySlot"))
                        {
                            item.Unequipped(Slot.Jewelry);
                            inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                        }
                        else if (mParent.CompareTag("ArmorSlot"))
                        {
                            item.Unequipped(Slot.Armor);
                            inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                        }
                        else if (mParent.CompareTag("WeaponSlot"))
                        {
                            item.Unequipped(Slot.Weapon);
                            inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                        }
                        else if (mParent.CompareTag("ShieldSlot"))
                        {
                            item.Unequipped(Slot.Shield);
                            inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                        }
                        else if (mParent.tag.Substring(0, 3).Equals("INV"))
                        {
                            Debug.Log("Taken From Inventory");
                            // The item is removed from its old backpack position before being
                            // written to the new one, so it is not listed twice.
                            var pos = int.Parse(mParent.tag.Substring(3));
                            inventoryController.RemoveFromInventorySlot(pos, item.ConvertToItem());

                            // Zero sends the item through the target's tag instead of a position.
                            if (invPos != 0)
                            {
                                inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                            }
                            else
                            {
                                inventoryController.MoveToNonInventorySlot(
                                    mTrans.parent.tag, item.ConvertToItem());
                            }
                        }
                        else
                        {
                            Debug.Log("Taken From Shop");
                            var pos = int.Parse(mParent.tag.Substring(4));
                            if (store == null)
                                store =
                                    GameObject.FindGameObjectWithTag("OverworldController")
                                        .GetComponent<StoreController>();

                            // The shop gives up the item before the inventory records it at the
                            // target.
                            store.RemoveItemFromShop(pos, item.ConvertToItem());
                            if (invPos != 0)
                            {
                                inventoryController.MoveToInventorySlot(invPos, item.ConvertToItem());
                            }
                            else
                            {
                                inventoryController.MoveToNonInventorySlot(
                                    mTrans.parent.tag, item.ConvertToItem());
                            }
                        }
                    }
                }
                else
                {
                    // Refused drop: the item goes back under its origin and a denial sound plays.
                    mTrans.parent = mParent;
                    AudioController.Play("Denied_01");
                }
            }
            else // Invalid container
            {
                // Released over nothing that is, or sits under, a UIDragDropContainer, so the item
                // silently returns to its origin.
                mTrans.parent = mParent;
            }

            // The slot the item ends in becomes the origin of the next drag, and the grid or table
            // above it is found again so its layout can be refreshed.
            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            // Re-enable the drag scroll view
            if (mDragScrollView != null) mDragScrollView.enabled = true;

            // Notify the widgets that the parent has changed
            NGUITools.MarkParentAsChanged(gameObject);

            // Setting these flags makes the grid or table lay out its children again on its next
            // update.
            if (mTable != null) mTable.repositionNow = true;
            if (mGrid != null) mGrid.repositionNow = true;
        }
        else
            NGUITools.Destroy(gameObject);
    }

    /// <summary>
    /// Only direct children are checked for the Item tag; deeper descendants are not searched.
    /// </summary>
    private static bool DoesContainerHaveItem(Transform container)
    {
        return container.Cast<Transform>().Any(child => child.CompareTag("Item"));
    }

    /// <summary>
    /// Decides by the container's tag alone. Equipment tags accept only an item of the matching
    /// kind and call Equipped on it when they do, so every accepting call also changes state. SHOP1
    /// to SHOP4 always refuse, and any other tag, the numbered backpack tags included, accepts. A
    /// mismatched kind breaks out of the switch and reaches the final false.
    /// </summary>
    private static bool DoesContainerAcceptItem(ItemBehavior item, Transform container)
    {
        switch (container.tag)
        {
            case "ArmorSlot":
                if (item.slot == Slot.Armor)
                {
                    item.Equipped(Slot.Armor);
                    return true;
                }

                break;

            case "JewelrySlot":
                if (item.slot == Slot.Jewelry)
                {
                    item.Equipped(Slot.Jewelry);
                    return true;
                }

                break;

            case "WeaponSlot":
                if (item.slot == Slot.Weapon)
                {
                    item.Equipped(Slot.Weapon);
                    return true;
                }

                break;

            case "ShieldSlot":
                if (item.slot == Slot.Shield)
                {
                    item.Equipped(Slot.Shield);
                    return true;
                }

                break;
            case "SHOP1":
                return false;
            case "SHOP2":
                return false;
            case "SHOP3":
                return false;
            case "SHOP4":
                return false;
            default:
                return true;
        }

        return false;
    }
}
