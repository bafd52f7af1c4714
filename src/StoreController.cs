/*
 * Runs a four-position shop and its buy and sell flow. TryCreateNewStoreItems rolls one item per
 * position, using difficulty and dungeon values from PlayerPrefs to set value ranges and prices,
 * and spawns a display object under each object tagged SHOP1 to SHOP4. SetItemSelected records
 * selectedItem and selectedCost, and AttemptPurchase and AttemptSell consume them, moving gold
 * through the Inventory found by the "Inventory" tag and refreshing the labels. The inventory is
 * looked up lazily only in TryCreateNewStoreItems, UpdateGoldCounter and AddGold, so
 * AttemptPurchase and AttemptSell need one of those to have run first.
 */
using UnityEngine;
using System.Text;
using System;

public class StoreController : MonoBehaviour
{
    public UILabel descLine1;
    public UILabel descLine2;
    public UILabel costLine;
    public UILabel goldLine;
    /// <summary>
    /// Set on the first populating toggle and never cleared in this class, so the items are rolled
    /// only once per component instance.
    /// </summary>
    private bool storePopulated = false;
    /// <summary>
    /// Cached Inventory component; it stays null until a method that looks it up by tag runs.
    /// </summary>
    private Inventory inventory;

    /// <summary>
    /// The item clicked most recently. Purchase, sell and the cost label all act on it, and the
    /// reset clears it to null.
    /// </summary>
    private ItemBehavior selectedItem = null;
    /// <summary>
    /// Kept apart from selectedItem so AttemptSell can still compute the refund after it has
    /// destroyed the item and cleared the reference.
    /// </summary>
    private int selectedCost = 0;

    /// <summary>
    /// Entry i-1 holds the item rolled for shop position i (1 to 4).
    /// </summary>
    private Item[] saleItems = new Item[4];
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void TryCreateNewStoreItems()
    {
        int difficulty = 1;
        if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY"))
        {
            difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");
        }
        // UIToggle.current is the toggle whose callback is running now; the store fills only when
        // that toggle is switched on and has not filled before.
        if (UIToggle.current != null && UIToggle.current.value && !storePopulated)
        {
            storePopulated = true;
            // Each position has a fixed role: 1 is damage, 2 is gold, 3 is heal, and 4 is a
            // premium item of any of these types.
            for (int i = 1; i <= 4; ++i)
            {
                Item item = new Item();
                // With ints the upper bound is exclusive, so this yields 1 or 2 (Multi or Plus)
                // and never None.
                item.Bonus = UnityEngine.Random.Range(1, Enum.GetNames(typeof(ItemBonus)).Length);
                if (i == 1)
                {
                    int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Weapon };
                    item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                    item.Type = (int)ItemType.Damage;
                }
                if (i == 2)
                {
                    int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Shield, (int)Slot.Weapon };
                    item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                    item.Type = (int)ItemType.Gold;
                }
                if (i == 3)
                {
                    int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Shield };
                    item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                    item.Type = (int)ItemType.Heal;
                }
                if (i == 4)
                {
                    // Range(1, 4) picks Heal, Damage or Gold, and the branches then rotate the
                    // pick (Heal to Damage, Damage to Gold, Gold to Heal), each using the slot
                    // list of its new type from positions 1 to 3.
                    item.Type = UnityEngine.Random.Range(1, Enum.GetNames(typeof(ItemType)).Length);
                    if (item.Type == (int)ItemType.Heal)
                    {
                        int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Weapon };
                        item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                        item.Type = (int)ItemType.Damage;
                    }
                    else if (item.Type == (int)ItemType.Damage)
                    {
                        int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Shield, (int)Slot.Weapon };
                        item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                        item.Type = (int)ItemType.Gold;
                    }
                    else if (item.Type == (int)ItemType.Gold)
                    {
                        int[] slots = new int[] { (int)Slot.Armor, (int)Slot.Jewelry, (int)Slot.Shield };
                        item.ItemSlot = slots[UnityEngine.Random.Range(0, slots.Length)];
                        item.Type = (int)ItemType.Heal;
                    }
                }
                // Damage items outside the Weapon slot are forced to Plus, overriding the bonus
                // rolled earlier; the bonus must be settled here because the value range and cost
                // depend on it.
                if (item.Type == (int)ItemType.Damage && item.ItemSlot != (int)Slot.Weapon)
                {
                    item.Bonus = (int)ItemBonus.Plus;
                }
                int minValue = MinItemValue(item);
                int maxValue = MaxItemValue(item);
                // Position 4 is shifted above the normal band. At difficulty 1 and dungeon 0 a
                // Plus item goes from 1–3 to 5–6 (min 3+1+1, max 3+(3−1)+1), and a Multi item from
                // 2–3 to exactly 5.
                if (i == 4)
                {
                    int diffBonus = 1;
                    minValue = maxValue + 1 + diffBonus;
                    maxValue += maxValue - MinItemValue(item) + diffBonus;
                }
                // The +1 makes maxValue inclusive, because the int overload of Range excludes its
                // upper bound.
                item.BaseValue = UnityEngine.Random.Range(minValue, maxValue + 1);
                item.Value = item.BaseValue;
                // Value is the amount shown and applied, while BaseValue drives the cost. For
                // example, a Plus heal with base 2 shows "+20 to Max HP", and a Plus gold item
                // with base 2 shows +10.
                if (item.Type == (int)ItemType.Heal && item.Bonus == (int)ItemBonus.Plus)
                {
                    item.Value *= 10;
                }
                if (item.Type == (int)ItemType.Gold && item.Bonus == (int)ItemBonus.Plus)
                {
                    item.Value *= 5;
                }
                item.Cost = CalculateCost(item);
                if (i == 4)
                {
                    // The premium position costs 1.5 times its computed cost, rounded down; 3750
                    // becomes 5625.
                    item.Cost = Mathf.FloorToInt(item.Cost * 1.5f);
                }
                item.ItemName = item.ConstructName();
                saleItems[i-1] = item;

                if (inventory == null) {
                    // FindGameObjectWithTag returns null when no object has the tag, so the
                    // GetComponent call then throws.
                    inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
                }
                // The scene needs objects tagged SHOP1 to SHOP4 to act as parents for the spawned
                // items.
                GameObject newSpot = GameObject.FindGameObjectWithTag("SHOP" + i);
                GameObject newObj = (GameObject)Instantiate(inventory.itemPrefab, Vector3.zero, Quaternion.identity);
                ItemBehavior ib = newObj.GetComponent<ItemBehavior>();
                ib.itemName = item.ItemName;
                ib.slot = (Slot)item.ItemSlot;
                ib.bonus = (ItemBonus)item.Bonus;
                ib.itemType = (ItemType)item.Type;
                ib.cost = item.Cost;
                newObj.GetComponent<UI2DSprite>().sprite2D = inventory.GetItemSprite(ib.slot, ib.itemType);
                // Shop items can't be dragged; AttemptPurchase re-enables dragging once the item
                // moves into the inventory.
                newObj.GetComponent<DragAndDroppable>().enabled = false;
                ib.value = item.Value;
                ib.baseValue = item.BaseValue;
                // After the object is re-parented, resetting its local position and scale centers
                // it in the slot at unit scale.
                newObj.transform.parent = newSpot.transform;
                newObj.transform.localPosition = Vector3.zero;
                newObj.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Cost = (Plus ? 75 : 150) × BaseValue × ceil(1.75^(BaseValue − min)) × difficulty. At
    /// difficulty 1, a Plus base 3 item costs 75×3×ceil(3.06)=900, and a Multi base 2 item costs
    /// 150×2×1=300.
    /// </summary>
    private int CalculateCost(Item item)
    {
        int difficulty = 1;
        int dungeon = 0;

        if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY"))
        {
            difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");
        }
        if (PlayerPrefs.HasKey("COMBAT_DUNGEON"))
        {
            dungeon = PlayerPrefs.GetInt("COMBAT_DUNGEON");
        }

        int cost = item.Bonus == (int)ItemBonus.Plus ? 75 : 150;
        cost *= item.BaseValue;
        int minVal = MinItemValue(item);
        // The exponent counts how far the roll sits above the lowest possible value, so a roll at
        // the minimum multiplies by 1. A base of 5 with a minimum of 1 multiplies by
        // ceil(9.38)=10.
        cost *= Mathf.CeilToInt(Mathf.Pow(1.75f, item.BaseValue - minVal));
        cost *= difficulty;

        return cost;
    }

    /// <summary>
    /// Plus items start at 1 and others at 2; the dungeon adds (dungeon − 1) when positive, and
    /// difficulty adds its bonus. At dungeon 3 and difficulty 2, a Plus item's minimum is 1+2+1=4.
    /// </summary>
    private int MinItemValue(Item item)
    {
        int minVal = 0;
        int difficulty = 1;
        int dungeon = 0;

        minVal = item.Bonus == (int)ItemBonus.Plus ? 1 : 2;

        if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY"))
        {
            difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");
        }
        if (PlayerPrefs.HasKey("COMBAT_DUNGEON"))
        {
            dungeon = PlayerPrefs.GetInt("COMBAT_DUNGEON");
        }

        minVal += Mathf.Max(0, dungeon - 1);

        minVal += itemValueDifficultyBonus(difficulty);

        return minVal;
    }

    /// <summary>
    /// Starts at 3 and adds the same dungeon and difficulty terms as MinItemValue, so the normal
    /// band is 3 values wide for Plus items and 2 for others.
    /// </summary>
    private int MaxItemValue(Item item)
    {
        int maxVal = 0;
        int difficulty = 1;
        int dungeon = 0;

        maxVal = 3;

        if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY"))
        {
            difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");
        }
        if (PlayerPrefs.HasKey("COMBAT_DUNGEON"))
        {
            dungeon = PlayerPrefs.GetInt("COMBAT_DUNGEON");
        }

        maxVal += Mathf.Max(0, dungeon - 1);

        maxVal += itemValueDifficultyBonus(difficulty);

        return maxVal;
    }

    /// <summary>
    /// Returns 0 at difficulty 1 or below, otherwise difficulty − 1; difficulty 3 gives 2.
    /// </summary>
    private int itemValueDifficultyBonus(int difficulty)
    {
        int bonus = 0;
        if (difficulty > 1)
        {
            bonus = Mathf.Max(1, Mathf.FloorToInt(1 * (difficulty - 1)));
        }

        return bonus;
    }

    public void UpdateGoldCounter()
    {
        if (inventory == null)
        {
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
        }

        // Shows the gold total from Inventory.GetGold as plain digits.
        goldLine.text = inventory.GetGold().ToString();
    }

    /// <summary>
    /// Position is 1-based like the SHOP tags; a value outside 1 to 4 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void RemoveItemFromShop(int position, Item item)
    {
        saleItems[position - 1] = null;
    }

    public void ResetDescriptionAndSelectedItem()
    {
        // Any exception here, such as an unassigned label, is caught and logged as a warning
        // instead of being thrown.
        try
        {
            descLine1.text = string.Empty;
            descLine2.text = string.Empty;
            costLine.text = string.Empty;
            selectedCost = 0;
            selectedItem = null;
            GameObject selectedObj = GameObject.FindGameObjectWithTag("SELECTED");
            if (selectedObj != null) {
                // The highlight is hidden by disabling its sprite, not destroyed, so a later
                // selection can show it again.
                selectedObj.GetComponent<UI2DSprite>().enabled = false;
            }
        }
        catch
        {
            Debug.LogWarning("Could not reset description and selected item");
        }
    }

    public void UpdateDescription(string itemName, ItemBonus bonus, ItemType itemType, int value)
    {
        descLine1.text = itemName;
        descLine2.text = CreateBonusLine(bonus, itemType, value);
    }

    /// <summary>
    /// Plus bonuses read as additions, such as "+5 to Damage"; any other bonus reads as a
    /// multiplier, such as "x2 to Healing". A Plus bonus on an item type with no case yields an
    /// empty string.
    /// </summary>
    private static string CreateBonusLine(ItemBonus bonus, ItemType itemType, int value)
    {
        StringBuilder builder = new StringBuilder();
        if (bonus == ItemBonus.Plus)
        {
            switch (itemType)
            {
                case ItemType.Damage: builder.Append("+").Append(value).Append(" to Damage"); break;
                case ItemType.Gold: builder.Append("+").Append(value).Append(" to Gold Collect"); break;
                case ItemType.Heal: builder.Append("+").Append(value).Append(" to Max HP"); break;
            }
        }
        else
        {
            builder.Append("x").Append(value).Append(" ");
            switch (itemType)
            {
                case ItemType.Damage: builder.Append("to Damage"); break;
                case ItemType.Gold: builder.Append("to Gold Collect"); break;
                case ItemType.Heal: builder.Append("to Healing"); break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// The item must be parented under an object with a SlotBehavior, because UpdateCostGUI reads
    /// the slot position from it.
    /// </summary>
    public void SetItemSelected(ItemBehavior item) {
        selectedItem = item;
        selectedCost = item.cost;
        UpdateCostGUI();
    }

    private void UpdateCostGUI() {
        int slotPos = selectedItem.transform.parent.GetComponent<SlotBehavior>().position;
        int buyCost = selectedItem.cost;
        // A nonzero slot position shows the sell refund, half the cost rounded up in green (cost
        // 225 shows "+113"); position 0 shows the full purchase price in white.
        if (slotPos != 0) {
            costLine.text = "+" + Mathf.CeilToInt(buyCost / 2f);
            costLine.color = new Color(0.6f, 0.88f, 0.36f, 1);
        } else {
            costLine.text = buyCost.ToString();
            costLine.color = Color.white;
        }
    }

    public void AddGold() {
        if (inventory == null) {
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
        }

        // Grants a flat 10000 gold and refreshes the counter label.
        inventory.AddGold(10000);
        UpdateGoldCounter();
    }

    public void AttemptPurchase() {
        // Checks run in order: something is selected, gold covers the cost, the inventory has a
        // free slot (-1 means none), and the item's parent tag begins with "SHOP". A parent tag
        // shorter than four characters makes Substring throw.
        if (selectedItem == null) {
            return;
        }
        if (selectedCost > inventory.GetGold()) {
            return;
        }
        int emptyIdx = inventory.GetEmptySlot();
        if (emptyIdx == -1) {
            return;
        }
        if (selectedItem.transform.parent.tag.Substring(0,4) != "SHOP") {
            return;
        }

        // The same emptyIdx + 1 serves both SetItemInSlot and the "INV" tag lookup, so the stored
        // item and the moved object end up in matching slots.
        inventory.SetItemInSlot(emptyIdx + 1, selectedItem.ConvertToItem());
        selectedItem.transform.parent = GameObject.FindGameObjectWithTag("INV" + (emptyIdx + 1)).transform;
        selectedItem.transform.localPosition = Vector3.zero;
        selectedItem.GetComponent<DragAndDroppable>().enabled = true;
        inventory.RemoveGold(selectedCost);
        UpdateGoldCounter();
        AudioController.Play("Buy_01");
        selectedItem = null;
        ResetDescriptionAndSelectedItem();
    }

    /// <summary>
    /// Only items whose slot position is nonzero can be sold. The refund uses the cached
    /// selectedCost, which is read after selectedItem has been cleared.
    /// </summary>
    public void AttemptSell() {
        if (selectedItem != null) {
            int slotPos = selectedItem.transform.parent.GetComponent<SlotBehavior>().position;
            if (slotPos != 0) {
                inventory.RemoveItemFromSlot(slotPos, selectedItem.ConvertToItem());
                Destroy(selectedItem.gameObject);
                selectedItem = null;
                inventory.AddGold(Mathf.CeilToInt(selectedCost / 2f));
                UpdateGoldCounter();
                AudioController.Play("Buy_02");

                ResetDescriptionAndSelectedItem();
            }
        }
    }
}
