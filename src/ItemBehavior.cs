/*
 * Represents items in two forms: Item, a plain data object that stores enum values as ints and can
 * build its own display name, and ItemBehavior, the component on an item in the overworld.
 * ItemBehavior finds the inventory and store controllers on the object tagged OverworldController
 * the first time it needs them and caches them. A click sends the item's name, bonus, type and
 * value to both controllers and makes it the store's selected item. Equip and unequip calls go
 * only to the inventory controller, and ConvertToItem copies the component's fields into a new
 * Item.
 */
using UnityEngine;
using System;
using System.Text;


[System.Serializable]
public class Item
{
    public Item() { }
    public string Key { get; set;}
    public string ItemName { get; set;}
    /// <summary>
    /// Holds a Slot value cast to int, the form ConstructName compares against.
    /// </summary>
    public int ItemSlot { get; set;}
    /// <summary>
    /// Holds an ItemType value cast to int.
    /// </summary>
    public int Type { get; set;}
    public int Bonus { get; set;}
    public int Value { get; set;}
    public int Cost { get; set; }
    public int BaseValue { get; set; }
    /// <summary>
    /// Builds the display name from Type and ItemSlot: Heal items are of Healing, Damage items of
    /// Strength and Gold items of Wealth. Any other pair returns an empty string, not null.
    /// </summary>
    public string ConstructName()
    {
        StringBuilder sb = new StringBuilder();
        
        // Cases are matched by value, so their order here does not matter. Gold with the Armor
        // slot gives "Crown of Wealth".
        switch(Type)
        {
        case (int)ItemType.Gold: //Wealth Items
            switch(ItemSlot)
            {
            case (int)Slot.Jewelry:
                sb.Append("Brooch of Wealth");
                break;
            case (int)Slot.Armor:
                sb.Append("Crown of Wealth");
                break;
            case (int)Slot.Weapon:
                sb.Append("Hammer of Wealth");
                break;
            case (int)Slot.Shield:
                sb.Append("Shield of Wealth");
                break;
            }
            break;
        case (int)ItemType.Heal: //Healing Items
            switch(ItemSlot)
            {
            case (int)Slot.Jewelry:
                sb.Append("Ring of Healing");
                break;
            case (int)Slot.Armor:
                sb.Append("Helmet of Healing");
                break;
            case (int)Slot.Weapon:
                sb.Append("Axe of Healing");
                break;
            case (int)Slot.Shield:
                sb.Append("Shield of Healing");
                break;
            }
            break;
        case (int)ItemType.Damage: //Strength Items
            switch(ItemSlot)
            {
            case (int)Slot.Jewelry:
                sb.Append("Locket of Strength");
                break;
            case (int)Slot.Armor:
                sb.Append("Armor of Strength");
                break;
            case (int)Slot.Weapon:
                sb.Append("Sword of Strength");
                break;
            case (int)Slot.Shield:
                sb.Append("Shield of Strength");
                break;
            }
            break;
        }

        return sb.ToString();
    }
    
}

//Helper class to attach to each item on the overworld
public class ItemBehavior : MonoBehaviour 
{
    
    public string itemName; //Name of the item
    public Slot slot;
    public ItemBonus bonus;
    public ItemType itemType;
    public int value;
    public int cost;
    public int baseValue;
    /// <summary>
    /// Both caches start null and are filled by the getters below on first use.
    /// </summary>
    private InventoryController invController;
    private StoreController storeController;

    public string GetItemName()
	{

		return itemName;
	}

    private StoreController GetStoreController()
    {
        // Searches for the object tagged OverworldController only while the cache is null; if no
        // such object exists, calling GetComponent on the null result throws.
        return storeController ?? (storeController = GameObject.FindGameObjectWithTag("OverworldController").GetComponent<StoreController>());
    }

    private InventoryController GetInventoryController()
    {
        return invController ?? (invController = GameObject.FindGameObjectWithTag("OverworldController").GetComponent<InventoryController>());
    }

    public void Clicked()
    {
        GetInventoryController().UpdateDescription(itemName, bonus, itemType, value);
        // Both controllers receive the same four values; only the store is also given this
        // component as its selected item.
        GetStoreController().UpdateDescription(itemName, bonus, itemType, value);
        GetStoreController().SetItemSelected(this);
    }
    public void Equipped(Slot s)
    {
        Debug.Log("equipping "+s.ToString()+" ItemBehavior");
        // Only the inventory controller learns of the change, along with the slot used.
        GetInventoryController().Equipped(this, s);
    }
    
    public void Unequipped(Slot s)
    {
        GetInventoryController().Unequipped(this, s);
    }

    public Item ConvertToItem()
    {
        // Enums are cast to int to fit Item, and Key is not set, so it stays null; each call
        // builds a new Item.
        return new Item() { ItemName = itemName, ItemSlot = (int)slot, Bonus = (int)bonus, Type = (int)itemType, Value = value, BaseValue = baseValue, Cost = cost };
    }
}
