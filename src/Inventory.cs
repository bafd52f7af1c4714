/*
 * Keeps the player's gold, four equipment items and a twelve-place backpack, saves them in
 * PlayerPrefs and builds on-screen cards for them. Awake keeps the object alive across scene loads
 * and reads the saved state once. Start, and later Update after level 1 is loaded again, turn the
 * in-memory items into prefab instances parented under tagged slot objects. The swap, set and
 * remove methods change the in-memory slots and then call Save, which rewrites every key, so
 * memory and prefs match after each change. Backpack positions passed in are 1-based, while the
 * array and the saved keys are 0-based.
 */
using UnityEngine;
using System.Text;

public class Inventory : MonoBehaviour {
	
	/// <summary>
	/// Equipped items, one per equipment Slot; null means the slot is empty and is saved as a
	/// missing HAS_ flag.
	/// </summary>
	private Item jewelry;
	private Item armor;
	private Item weapon;
	private Item shield;
	/// <summary>
	/// Twelve places, matching the loops over 0 to 11 and the slot tags INV1 to INV12; an empty
	/// place holds null.
	/// </summary>
	private Item[] backpack = new Item[12];
	/// <summary>
	/// Starts at zero and is replaced from the GOLD key in Awake; every change to it is saved at
	/// once.
	/// </summary>
	private int gold = 0;

	/// <summary>
	/// Every card is an instance of this prefab, and the populate methods fetch ItemBehavior and
	/// UI2DSprite from it, so it must carry both components.
	/// </summary>
	public GameObject itemPrefab;
	
	/// <summary>
	/// Set once cards are built; the first Update that finds it false builds them, and
	/// OnLevelWasLoaded clears it for level 1.
	/// </summary>
	private bool filledInv = false;
 
	/// <summary>
	/// Builds a separate SNSPlayer wired to this inventory, resets it and logs its bonus table; the
	/// inventory's own fields are not changed here.
	/// </summary>
	void DebugLogPlayerTable() {
		SNSPlayer sp = new SNSPlayer();
		sp.inventory = this;
		
		sp.Reset();
		sp.DebugLogBonusTable();
	}
	
	void Awake() {
      // Because the object survives scene loads, Awake and so this load run once per object; later
      // scenes reuse the in-memory items.
      DontDestroyOnLoad(this.gameObject);
			
			// Load the existing inventory when this inventory is created.
      LoadInventoryFromPrefs();
	}
    
    void OnLevelWasLoaded(int level)
    {
        // Clearing the flag makes the next Update call PopulateInventory again, building cards for
        // the newly loaded scene.
        if (level == 1)
        {
            filledInv = false;
        }
    }
    
	void Update ()
	{
		// Setting the flag before populating means the rebuild runs once per reset, even though
		// Update runs every frame.
		if(!filledInv)
		{
			filledInv = true;
			PopulateInventory();
		}
			
	}
	
	void Start ()
	{
		// Start runs before the first Update, so setting the flag here keeps Update from building
		// the same cards a second time.
		PopulateInventory();
        filledInv = true;
	}
	
	void LoadInventoryFromPrefs()
	{
		// With no saved GOLD key the player starts with zero gold.
		gold = PlayerPrefs.HasKey("GOLD") ? PlayerPrefs.GetInt("GOLD") : 0;
		
		// Only the presence of the HAS_ key is tested; its stored value is never read. The field
		// keys are read only when that flag exists, and a missing int field comes back as 0 from
		// GetInt.
		if(PlayerPrefs.HasKey("HAS_JEWELRY"))
		{
			Item i = new Item();
			i.Key = "HAS_JEWELRY";
			i.ItemName = PlayerPrefs.GetString("JEWELRY_NAME");
			i.ItemSlot = PlayerPrefs.GetInt("JEWELRY_SLOT");
			i.Bonus = PlayerPrefs.GetInt("JEWELRY_BONUS");
			i.Type = PlayerPrefs.GetInt("JEWELRY_TYPE");
			i.Value = PlayerPrefs.GetInt("JEWELRY_VALUE");
			i.BaseValue = PlayerPrefs.GetInt("JEWELRY_BASE_VALUE");
			i.Cost = PlayerPrefs.GetInt("JEWELRY_COST");
			
			jewelry = i;
		}
		
		if(PlayerPrefs.HasKey("HAS_ARMOR"))
		{
			Item i = new Item();
			i.Key = "HAS_ARMOR";
			i.ItemName = PlayerPrefs.GetString("ARMOR_NAME");
			i.ItemSlot = PlayerPrefs.GetInt("ARMOR_SLOT");
			i.Bonus = PlayerPrefs.GetInt("ARMOR_BONUS");
			i.Type = PlayerPrefs.GetInt("ARMOR_TYPE");
			i.Value = PlayerPrefs.GetInt("ARMOR_VALUE");
			i.BaseValue = PlayerPrefs.GetInt("ARMOR_BASE_VALUE");
			i.Cost = PlayerPrefs.GetInt("ARMOR_COST");
			
			armor = i;
		}
		
		if(PlayerPrefs.HasKey("HAS_WEAPON"))
		{
			Item i = new Item();
			i.Key = "HAS_WEAPON";
			i.ItemName = PlayerPrefs.GetString("WEAPON_NAME");
			i.ItemSlot = PlayerPrefs.GetInt("WEAPON_SLOT");
			i.Bonus = PlayerPrefs.GetInt("WEAPON_BONUS");
			i.Type = PlayerPrefs.GetInt("WEAPON_TYPE");
			i.Value = PlayerPrefs.GetInt("WEAPON_VALUE");
			i.BaseValue = PlayerPrefs.GetInt("WEAPON_BASE_VALUE");
			i.Cost = PlayerPrefs.GetInt("WEAPON_COST");
			
			weapon = i;
		}
		
		if(PlayerPrefs.HasKey("HAS_SHIELD"))
		{
			Item i = new Item();
			i.Key = "HAS_SHIELD";
			i.ItemName = PlayerPrefs.GetString("SHIELD_NAME");
			i.ItemSlot = PlayerPrefs.GetInt("SHIELD_SLOT");
			i.Bonus = PlayerPrefs.GetInt("SHIELD_BONUS");
			i.Type = PlayerPrefs.GetInt("SHIELD_TYPE");
			i.Value = PlayerPrefs.GetInt("SHIELD_VALUE");
			i.BaseValue = PlayerPrefs.GetInt("SHIELD_BASE_VALUE");
			i.Cost = PlayerPrefs.GetInt("SHIELD_COST");
			
			shield = i;
		}
		
		// Backpack keys carry the 0-based array index, so place 3 is read from HAS_INVENTORY_3.
		// The type key has no underscore before the index, the same as in Save, so both must
		// change together.
		for(int j = 0; j < 12; j++)
		{
			if(PlayerPrefs.HasKey("HAS_INVENTORY_" + j))
			{
				Item i = new Item();
				i.Key = "HAS_INVENTORY_" + j;
				i.ItemName = PlayerPrefs.GetString("INVENTORY_NAME_" + j);
				i.ItemSlot = PlayerPrefs.GetInt("INVENTORY_SLOT_" + j);
				i.Bonus = PlayerPrefs.GetInt("INVENTORY_BONUS_" + j);
				i.Type = PlayerPrefs.GetInt("INVENTORY_TYPE" + j);
				i.Value = PlayerPrefs.GetInt("INVENTORY_VALUE_" + j);
				i.BaseValue = PlayerPrefs.GetInt("INVENTORY_BASE_VALUE_" + j);
				i.Cost = PlayerPrefs.GetInt("INVENTORY_COST_" + j);
				
				backpack[j] = i;
			}
		}
	}
	
	/// <summary>
	/// Create cards for items in the inventory 
	/// </summary>
	public void PopulateInventory()
	{
		// Each equipped item becomes one prefab instance. The scene must contain an object tagged
		// JewelrySlot, because FindGameObjectWithTag gives null otherwise and the parenting below
		// would then fail.
		if (jewelry != null) {
			GameObject jewelrySlot = GameObject.FindGameObjectWithTag ("JewelrySlot");
			GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);

			ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
			itemProperties.itemName = jewelry.ItemName;
			// Stored ints are cast back to their enums; slot and type are set before the sprite
			// line, which reads them.
			itemProperties.slot = (Slot)jewelry.ItemSlot;
			itemProperties.bonus = (ItemBonus)jewelry.Bonus;
			itemProperties.itemType = (ItemType)jewelry.Type;
			newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
			itemProperties.value = jewelry.Value;
			itemProperties.baseValue = jewelry.BaseValue;
			itemProperties.cost = jewelry.Cost;

			// Parenting and then zeroing local position and setting unit scale seats the card at
			// the slot's centre at the slot's own scale.
			newItem.transform.parent = jewelrySlot.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			
			// Only equipment cards are marked as equipped; the backpack cards built below skip
			// this call.
			itemProperties.Equipped(itemProperties.slot);
		}
		
		// Create the armor card.
		if (armor != null) {
			// Same build as the jewelry card, parented under the object tagged ArmorSlot.
			GameObject armorSlot = GameObject.FindGameObjectWithTag ("ArmorSlot");
			GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			
			ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
			
			itemProperties.itemName = armor.ItemName;
			itemProperties.slot = (Slot)armor.ItemSlot;
			itemProperties.bonus = (ItemBonus)armor.Bonus;
			itemProperties.itemType = (ItemType)armor.Type;
			newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
			itemProperties.value = armor.Value;
			itemProperties.baseValue = armor.BaseValue;
			itemProperties.cost = armor.Cost;
			
			newItem.transform.parent = armorSlot.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			
			itemProperties.Equipped(itemProperties.slot);
		}
		
		// Create a card for the weapon.
		if (weapon != null) {
			GameObject weaponSlot = GameObject.FindGameObjectWithTag ("WeaponSlot");
			GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			
			ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
			itemProperties.itemName = weapon.ItemName;
			itemProperties.slot = (Slot)weapon.ItemSlot;
			itemProperties.bonus = (ItemBonus)weapon.Bonus;
			itemProperties.itemType = (ItemType)weapon.Type;
			newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
			itemProperties.value = weapon.Value;
			itemProperties.baseValue = weapon.BaseValue;
			itemProperties.cost = weapon.Cost;
			
			newItem.transform.parent = weaponSlot.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			
			itemProperties.Equipped(itemProperties.slot);
		}
		
		// Create a card for the shield.
		if (shield != null) {
			GameObject shieldSlot = GameObject.FindGameObjectWithTag ("ShieldSlot");
			GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
			itemProperties.itemName = shield.ItemName;
			itemProperties.slot = (Slot)shield.ItemSlot;
			itemProperties.bonus = (ItemBonus)shield.Bonus;
			itemProperties.itemType = (ItemType)shield.Type;
			newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
			itemProperties.value = shield.Value;
			itemProperties.baseValue = shield.BaseValue;
			itemProperties.cost = shield.Cost;
			
			newItem.transform.parent = shieldSlot.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			
			itemProperties.Equipped(itemProperties.slot);
		}
		
		// Create a card for each item in the backpack.
		for (int i = 0; i < 12; i ++) {
			if (backpack[i] != null) {
				// Slot tags are 1-based, so array place 0 goes under INV1 and place 11 under
				// INV12.
				int index = i + 1;
				GameObject invSlot = GameObject.FindGameObjectWithTag ("INV" + index);
				GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
				
				ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
				itemProperties.itemName = backpack[i].ItemName;
				itemProperties.slot = (Slot)backpack[i].ItemSlot;
				itemProperties.bonus = (ItemBonus)backpack[i].Bonus;
				itemProperties.itemType = (ItemType)backpack[i].Type;
				newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
				itemProperties.value = backpack[i].Value;
				itemProperties.baseValue = backpack[i].BaseValue;
				itemProperties.cost = backpack[i].Cost;

				newItem.transform.parent = invSlot.transform;
				newItem.transform.localPosition = Vector3.zero;
				newItem.transform.localScale = Vector3.one;
			}
		}
		
		// Save the current inventory.
		Save();
	}
	
	/// <summary>
	/// Create only visible cards for items in the inventory.
	/// </summary>
	public void PopulateTabbedInventory()
	{
		// Runs only while a toggle is being handled and that toggle is on; in any other case
		// nothing is cleared, rebuilt or saved.
		if (UIToggle.current != null && UIToggle.current.value == true) {
			// Display childs based on the visible panel
			for (int i = 0; i < 12; i ++) 
			{
				// Destory any children besides the "SELECTED" one.
				int index = i + 1;
				GameObject invSlot = GameObject.FindGameObjectWithTag ("INV" + index);
				
				if (invSlot.transform.childCount > 0) 
				{
					// A first child tagged SELECTED is kept and the child after it is removed; any
					// other first child is removed itself. Example: children SELECTED then a card
					// leaves only SELECTED before the new card is added.
					Transform child = invSlot.transform.GetChild (0);
					if (!child.CompareTag ("SELECTED")) {
						Destroy (child.gameObject);
					} else {
						if (invSlot.transform.childCount > 1) {
							Destroy (invSlot.transform.GetChild (1).gameObject);
						}
					}
				}
				
				// A null place is left with no card after the clearing above.
				if (backpack[i] != null) 
				{
					GameObject newItem = (GameObject) Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
					
					ItemBehavior itemProperties = newItem.GetComponent<ItemBehavior> ();
					itemProperties.itemName = backpack[i].ItemName;
					itemProperties.slot = (Slot)backpack[i].ItemSlot;
					itemProperties.bonus = (ItemBonus)backpack[i].Bonus;
					itemProperties.itemType = (ItemType)backpack[i].Type;
					newItem.GetComponent<UI2DSprite>().sprite2D = GetItemSprite(itemProperties.slot, itemProperties.itemType);
					itemProperties.value = backpack[i].Value;
					itemProperties.baseValue = backpack[i].BaseValue;
					itemProperties.cost = backpack[i].Cost;

					newItem.transform.parent = invSlot.transform;
					newItem.transform.localPosition = Vector3.zero;
					newItem.transform.localScale = Vector3.one;
				}
			}
		
			// Save the current inventory.
			Save();
		}
	}
	
	/// <summary>
	/// Builds a sprite name from "item_", a slot part and a colour part. Example: Weapon with
	/// Damage gives item_w_sword_blue, Armor with Heal gives item_a_chest_red. A slot or type
	/// matching none of the checks adds no part, giving a shorter name.
	/// </summary>
	public Sprite GetItemSprite(Slot slot, ItemType itemType)
	{
		StringBuilder sb = new StringBuilder ("item_");		
		
		if (slot == Slot.Armor)
			sb.Append ("a_chest_");
		
		if (slot == Slot.Jewelry)
			sb.Append ("j_necklace_");
		
		if (slot == Slot.Weapon)
			sb.Append ("w_sword_");
		
		if (slot == Slot.Shield)
			sb.Append ("s_shield_");
		
		if (itemType == ItemType.Damage)
			sb.Append ("blue");
		
		if (itemType == ItemType.Gold)
			sb.Append ("yellow");
		
		if (itemType == ItemType.Heal)
			sb.Append ("red");
		
		// The finished name is looked up through Deck.Instance, the same lookup used for card
		// sprites.
		return Deck.Instance.GetSprite(sb.ToString());		
	}
	
	/// <summary>
	/// Save gold and all items to the player prefs.
	/// </summary>
	public void Save()
	{		
		// Save gold.
		PlayerPrefs.SetInt("GOLD", gold);
		
		// Save equipped items.
		if (jewelry != null)
		{
			// The flag is written with an empty value because loading only tests whether the key
			// exists.
			PlayerPrefs.SetString("HAS_JEWELRY", string.Empty);
			PlayerPrefs.SetString("JEWELRY_NAME", jewelry.ItemName);
			PlayerPrefs.SetInt("JEWELRY_SLOT", jewelry.ItemSlot);
			PlayerPrefs.SetInt("JEWELRY_BONUS", jewelry.Bonus);
			PlayerPrefs.SetInt("JEWELRY_TYPE", jewelry.Type);
			PlayerPrefs.SetInt("JEWELRY_VALUE", jewelry.Value);
			PlayerPrefs.SetInt("JEWELRY_BASE_VALUE", jewelry.BaseValue);
			PlayerPrefs.SetInt("JEWELRY_COST", jewelry.Cost);
		}
		else
			PlayerPrefs.DeleteKey("HAS_JEWELRY");

		// For an empty slot only the flag key is deleted; the old field keys stay in prefs but are
		// skipped on load because the flag is gone.
		if (armor != null)
		{
			PlayerPrefs.SetString("HAS_ARMOR", string.Empty);
			PlayerPrefs.SetString("ARMOR_NAME", armor.ItemName);
			PlayerPrefs.SetInt("ARMOR_SLOT", armor.ItemSlot);
			PlayerPrefs.SetInt("ARMOR_BONUS", armor.Bonus);
			PlayerPrefs.SetInt("ARMOR_TYPE", armor.Type);
			PlayerPrefs.SetInt("ARMOR_VALUE", armor.Value);
			PlayerPrefs.SetInt("ARMOR_BASE_VALUE", armor.BaseValue);
			PlayerPrefs.SetInt("ARMOR_COST", armor.Cost);
		}
		else
			PlayerPrefs.DeleteKey("HAS_ARMOR");
		
		if (weapon != null)
		{
			PlayerPrefs.SetString("HAS_WEAPON", string.Empty);
			PlayerPrefs.SetString("WEAPON_NAME", weapon.ItemName);
			PlayerPrefs.SetInt("WEAPON_SLOT", weapon.ItemSlot);
			PlayerPrefs.SetInt("WEAPON_BONUS", weapon.Bonus);
			PlayerPrefs.SetInt("WEAPON_TYPE", weapon.Type);
			PlayerPrefs.SetInt("WEAPON_VALUE", weapon.Value);
			PlayerPrefs.SetInt("WEAPON_BASE_VALUE", weapon.BaseValue);
			PlayerPrefs.SetInt("WEAPON_COST", weapon.Cost);
		}
		else
			PlayerPrefs.DeleteKey("HAS_WEAPON");
		
		if (shield != null)
		{
			PlayerPrefs.SetString("HAS_SHIELD", string.Empty);
			PlayerPrefs.SetString("SHIELD_NAME", shield.ItemName);
			PlayerPrefs.SetInt("SHIELD_SLOT", shield.ItemSlot);
			PlayerPrefs.SetInt("SHIELD_BONUS", shield.Bonus);
			PlayerPrefs.SetInt("SHIELD_TYPE", shield.Type);
			PlayerPrefs.SetInt("SHIELD_VALUE", shield.Value);
			PlayerPrefs.SetInt("SHIELD_BASE_VALUE", shield.BaseValue);
			PlayerPrefs.SetInt("SHIELD_COST", shield.Cost);
		}
		else
			PlayerPrefs.DeleteKey("HAS_SHIELD");
		
		// Save backpack items.
		for (int i = 0; i < 12; i ++) 
		{
			if (backpack[i] != null) 
			{
				// Backpack keys use the 0-based array index, the same index LoadInventoryFromPrefs
				// reads back.
				PlayerPrefs.SetString("HAS_INVENTORY_" + i, string.Empty);
				PlayerPrefs.SetString("INVENTORY_NAME_" + i, backpack[i].ItemName);
				PlayerPrefs.SetInt("INVENTORY_SLOT_" + i, backpack[i].ItemSlot);
				PlayerPrefs.SetInt("INVENTORY_BONUS_" + i, backpack[i].Bonus);
				PlayerPrefs.SetInt("INVENTORY_TYPE" + i, backpack[i].Type);
				PlayerPrefs.SetInt("INVENTORY_VALUE_" + i, backpack[i].Value);
				PlayerPrefs.SetInt("INVENTORY_BASE_VALUE_" + i, backpack[i].BaseValue);
				PlayerPrefs.SetInt("INVENTORY_COST_" + i, backpack[i].Cost);
			}
			else
			{
				// Deleting just the flag is enough for the loader to treat this place as empty.
				PlayerPrefs.DeleteKey("HAS_INVENTORY_" + i);
			}
		}
		
		// Writes the prefs to disk now, so every method below that calls Save persists its change
		// at once.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The player dragged one inventory item onto another.
	/// Swap them.
	/// </summary>
	/// <param name="item1">Item1.</param>
	/// <param name="pos1">Pos1.</param>
	/// <param name="item2">Item2.</param>
	/// <param name="pos2">Pos2.</param>
	public void SwapItemSlots(Item item1, int pos1, Item item2, int pos2)
	{
		// pos1 and pos2 are 1-based, so INV1 maps to backpack[0]; each item lands in the other's
		// place. With equal positions item1 ends up there, since that write comes second.
		backpack[pos1 - 1] = item2;
		backpack[pos2 - 1] = item1;
		
		Save();
	}
	
	/// <summary>
	/// The player dragged a piece of equipment onto an inventory item.
	/// Swap them.
	/// </summary>
	/// <param name="item1">Item to drag</param>
	/// <param name="slot">Equip slot to put item1 in</param>
	/// <param name="item2">Item currently in the equip slot</param>
	/// <param name="pos2">Inv slot of item2.</param>
	public void SwapEquipmentForItem(Item item1, Slot slot, Item item2, int pos2)
	{		
		// item1 goes into backpack place pos2 and item2 into the equipment slot; a Slot value
		// matching no case changes only the backpack.
		backpack[pos2 - 1] = item1;
		
		switch(slot)
		{
			case Slot.Armor: armor = item2; break;
			case Slot.Jewelry: jewelry = item2; break;
			case Slot.Weapon: weapon = item2; break;
			case Slot.Shield: shield = item2; break;
		}
		
		Save();
	}
	
	/// <summary>
	/// The player dragged one item onto a piece of equipment.
	/// Swap them.
	/// </summary>
	/// <param name="item1">Item to drag into equipment slot</param>
	/// <param name="pos1">Current position of Item being dragged</param>
	/// <param name="item2">Item currently in the equipment slot</param>
	/// <param name="equipSlot">Equipment slot that is being swapped</param>
	public void SwapItemForEquipment(Item item1, int pos1, Item item2, string equipSlot)
	{
		backpack[pos1 - 1] = item2;
		
		// The equipment slot is picked by a three-letter code. An unknown code logs an error, but
		// the backpack write above has already happened and is still saved.
		switch(equipSlot)
		{
			case "Jew": jewelry = item1; break;
			case "Wea": weapon = item1; break;
			case "Arm": armor = item1; break;
			case "Shi": shield = item1; break;
			default: Debug.LogError("SwapItemForEquipment -> bad equipSlot string=" + equipSlot); break;
		}
		
		Save();
	}
	
	// Remove the specified item from the position.
	public void RemoveItemFromSlot(int position, Item item)
	{
		// position is 1-based like the other backpack methods, so 1 clears backpack[0]; 0 or
		// anything above 12 throws IndexOutOfRangeException.
		backpack[position - 1] = null;
		Save ();
	}

	// Set the item in the specified inventory slot.
	public void SetItemInSlot(int position, Item item)
	{
		// Overwrites whatever the place held; 1-based, so 12 sets backpack[11].
		backpack[position - 1] = item;
		Save ();
	}
	
	// Remove the specified item from the equipment slot.
	public void RemoveItemFromSlot(Slot slot, Item item)
	{
		// A Slot value matching none of the four cases changes nothing, though Save still runs.
		switch(slot)
		{
		case Slot.Armor: armor = null; break;
		case Slot.Jewelry : jewelry = null; break;
		case Slot.Weapon: weapon = null; break;
		case Slot.Shield: shield = null; break;
		}
		
		Save();
	}
	
	// Set the item in the specified equipment slot.
	public void SetItemInSlot(Slot slot, Item item)
	{
		switch(slot)
		{
		// Replaces the equipped item outright; the one it displaces is not moved anywhere by this
		// method.
		case Slot.Armor: armor = item; break;
		case Slot.Jewelry : jewelry = item; break;
		case Slot.Weapon: weapon = item; break;
		case Slot.Shield: shield = item; break;
		}
		
		Save();
	}

	// Get the item from the specified equipment slot.
	public Item GetItemInSlot(Slot slot)
	{
		// Stays null for an empty slot or for a Slot value matching no case.
		Item result = null;
		
		switch(slot)
		{
			case Slot.Armor: result = armor; break;
			case Slot.Jewelry: result = jewelry; break;
			case Slot.Weapon: result = weapon; break;
			case Slot.Shield: result = shield; break;
		}
		
		return result;
	}
	
	// Get how much gold they have accumulated.
	public int GetGold()
	{
		return gold;
	}

	// Add gold to the total.
	public int AddGold(int g)
	{
		// No bounds check is made; the new total is saved and also returned.
		gold += g;
		Save();
		return gold;
	}

	// Remove gold from the total.
	public int RemoveGold(int g)
	{
		// The amount is subtracted without a floor, so the saved total can drop below zero.
		gold -= g;
		Save();
		return gold;
	}
	
	/// <summary>
	/// Search through the backpack and see if there is an empty slot.
	/// </summary>
	/// <returns>The empty slot or -1 if there is no slot.</returns>
	public int GetEmptySlot()
	{
		for (int i = 0; i < 12; i ++) 
		{
			// Returns the 0-based array index, for example 0 for the first place, while
			// SetItemInSlot takes the 1-based position, one higher.
			if (backpack[i] == null)
				return i;
		}
		// -1 means all twelve places are filled.
		return -1;
	}
}
