/*
 * Keeps the equipment bonus panel and item description panel of the inventory screen current, and
 * passes slot changes through to the Inventory component. It remembers the item equipped in each
 * of the four equipment kinds and rebuilds the four bonus labels from them every frame. Moves,
 * removals and swaps, which DragAndDroppable calls after a drop, are forwarded to the Inventory
 * found by tag. CreateBonusLine turns an item's bonus, type and value into the text shown in both
 * panels.
 */
using UnityEngine;
using System.Text;

public class InventoryController : MonoBehaviour
{
    public UILabel bonusLine1;
    public UILabel bonusLine2;
    public UILabel bonusLine3;
    public UILabel bonusLine4;

    public UILabel descLine1;
    public UILabel descLine2;

    /// <summary>
    /// Null means that equipment slot is empty, and its label shows (none).
    /// </summary>
    private ItemBehavior jewelry;
    private ItemBehavior armor;
    private ItemBehavior weapon;
    private ItemBehavior shield;

    private Inventory inventory;

    void Start()
    {
        UpdateBonus();
        ResetDescriptionAndSelectedItem();
    }

    /// <summary>
    /// Rebuilt every frame, so the labels follow Equipped and Unequipped without extra calls.
    /// </summary>
    void Update () 
    {
        UpdateBonus();
    }

    /// <summary>
    /// Clears both description lines and hides the selection highlight, if one exists.
    /// </summary>
    public void ResetDescriptionAndSelectedItem()
    {
        try
        {
            descLine1.text = string.Empty;
            descLine2.text = string.Empty;

            var go = GameObject.FindGameObjectWithTag("SELECTED");
            if (go != null)
            {
                go.GetComponent<UI2DSprite>().enabled = false;
            }
        }
        catch
        {
            // Any exception, for example from a label not assigned in the inspector, is swallowed
            // and only logged.
            Debug.LogWarning("Could not reset description");
        }
    }

    private Inventory GetInventory()
    {
        // Looked up on first use and cached; throws if no object tagged Inventory exists at that
        // moment.
        return inventory ?? (inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>());
    }

    public void UpdateDescription(string itemName, ItemBonus bonus, ItemType itemType, int value)
    {
        descLine1.text = itemName;
        descLine2.text = CreateBonusLine(bonus, itemType, value);
    }

    public void UpdateBonus()
    {
        bonusLine1.text = jewelry != null ? CreateBonusLine(jewelry.bonus, jewelry.itemType, jewelry.value) : "(none)";
        bonusLine2.text = armor != null ? CreateBonusLine(armor.bonus, armor.itemType, armor.value) : "(none)";
        bonusLine3.text = weapon != null ? CreateBonusLine(weapon.bonus, weapon.itemType, weapon.value) : "(none)";
        bonusLine4.text = shield != null ? CreateBonusLine(shield.bonus, shield.itemType, shield.value) : "(none)";
    }

    /// <summary>
    /// Keeps the behavior for the bonus label and records its converted Item in the matching
    /// Inventory equipment slot; a Slot value outside the four cases changes nothing.
    /// </summary>
    public void Equipped(ItemBehavior item, Slot slot)
    {
        switch (slot)
        {
            case Slot.Jewelry:
                jewelry = item;
                GetInventory().SetItemInSlot(Slot.Jewelry, item.ConvertToItem());
                break;
            case Slot.Armor:
                armor = item;
                GetInventory().SetItemInSlot(Slot.Armor, item.ConvertToItem());
                break;
            case Slot.Weapon:
                weapon = item;
                GetInventory().SetItemInSlot(Slot.Weapon, item.ConvertToItem());
                break;
            case Slot.Shield:
                shield = item;
                GetInventory().SetItemInSlot(Slot.Shield, item.ConvertToItem());
                break;
        }
    }

    /// <summary>
    /// Clears the slot whatever item is passed; the item is used only for the Inventory removal.
    /// </summary>
    public void Unequipped(ItemBehavior item, Slot slot)
    {
        switch (slot)
        {
            case Slot.Jewelry:
                jewelry = null;
                GetInventory().RemoveItemFromSlot(Slot.Jewelry, item.ConvertToItem());
                break;
            case Slot.Armor:
                armor = null;
                GetInventory().RemoveItemFromSlot(Slot.Armor, item.ConvertToItem());
                break;
            case Slot.Weapon:
                weapon = null;
                GetInventory().RemoveItemFromSlot(Slot.Weapon, item.ConvertToItem());
                break;
            case Slot.Shield:
                shield = null;
                GetInventory().RemoveItemFromSlot(Slot.Shield, item.ConvertToItem());
                break;
        }
    }

    public void MoveToInventorySlot(int position, Item item)
    {
        GetInventory().SetItemInSlot(position, item);
    }

    public void RemoveFromInventorySlot(int position, Item item)
    {
        GetInventory().RemoveItemFromSlot(position, item);
    }

    /// <summary>
    /// Has an empty body, so calling it records nothing.
    /// </summary>
    public void MoveToNonInventorySlot(string slotTag, Item item)
    {
    }

    public void SwapEquipmentForItem(Item item1, Slot slot, Item item2, int pos2)
    {
        GetInventory().SwapEquipmentForItem(item1, slot, item2, pos2);
    }

    public void SwapItemSlots(Item item1, int pos1, Item item2, int pos2)
    {
        GetInventory().SwapItemSlots(item1, pos1, item2, pos2);
    }

    public void SwapItemForEquipment(Item item1, int pos1, Item item2, string equipSlot)
    {
        GetInventory().SwapItemForEquipment(item1, pos1, item2, equipSlot);
    }

    /// <summary>
    /// A Plus bonus reads like +5 to Damage and any other bonus like x2 to Damage. Heal reads to
    /// Max HP when added and to Healing when multiplied. An item type outside the three cases
    /// leaves only the prefix and a trailing space, as in +5 followed by a space.
    /// </summary>
    private static string CreateBonusLine(ItemBonus bonus, ItemType itemType, int value)
    {
        var sb = new StringBuilder();

        if (bonus == ItemBonus.Plus)
        {
            sb.Append("+").Append(value).Append(" ");

            switch (itemType)
            {
                case ItemType.Damage:
                    sb.Append("to Damage");
                    break;
                case ItemType.Gold:
                    sb.Append("to Gold Collect");
                    break;
                case ItemType.Heal:
                    sb.Append("to Max HP");
                    break;
            }
        }
        else
        {
            sb.Append("x").Append(value).Append(" ");

            switch (itemType)
            {
                case ItemType.Damage:
                    sb.Append("to Damage");
                    break;
                case ItemType.Gold:
                    sb.Append("to Gold Collect");
                    break;
                case ItemType.Heal:
                    sb.Append("to Healing");
                    break;
            }
        }


        return sb.ToString();
    }
}
