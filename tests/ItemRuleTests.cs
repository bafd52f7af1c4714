/*
 * Checks the item rules: what Inventory writes to PlayerPrefs for equipment, backpack slots and
 * gold; the shop's stock and price formulas; buying; dragging items between slots; and the stats
 * SNSPlayer derives from equipped items. Tests either drive Game with commands or call Inventory
 * and SNSPlayer directly. NewItem gives every field a distinct value, and Saved turns an item into
 * the keys it should have under a slot name. AssertSaved can then compare key by key after each
 * change or a restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ItemRuleTests
    {
        [Fact]
        public void TheInventorySavesEveryKeyOfItsItemsAndGoldAndLoadsThemBack()
        {
            // A saved COMBAT_TUTORIAL key makes Start open the overworld rather than a fight.
            using (var game = new Game(("COMBAT_TUTORIAL", ""), ("GOLD", 500)))
            {
                game.Run("click StartButton");
                Inventory inventory = RuleTests.Live<Inventory>().Single();
                // AddGold and RemoveGold return the new total: 500 + 30 = 530, then 530 - 50 =
                // 480.
                Assert.Equal(530, inventory.AddGold(30));
                Assert.Equal(480, inventory.RemoveGold(50));
                string[] equipment = { "JEWELRY", "ARMOR", "WEAPON", "SHIELD" };
                // Slots 1 to 4 follow the order of equipment, so NewItem(1) becomes the JEWELRY
                // keys and NewItem(3) the WEAPON keys.
                for (int slot = 1; slot <= 4; slot++)
                {
                    inventory.SetItemInSlot((Slot)slot, NewItem(slot));
                }
                // Slot number 12 is a backpack slot saved under index 11.
                inventory.SetItemInSlot(12, NewItem(5));
                var saved = equipment.SelectMany((name, i) => Saved(NewItem(i + 1), name, ""))
                    .Concat(Saved(NewItem(5), "INVENTORY", "11")).Append(("GOLD", 480)).ToArray();
                AssertSaved(saved);
                // After a restart the inventory must load the gold back and leave every key as it
                // was.
                game.Restart();
                game.Run("click StartButton");
                Assert.Equal(480, RuleTests.Live<Inventory>().Single().GetGold());
                AssertSaved(saved);
            }
        }

        [Fact]
        public void ShopItemsFollowTheValueAndPriceFormulasForTheDifficultyAndDungeon()
        {
            // Two cases: difficulty 1 in dungeon 1 with no raise, and difficulty 2 in dungeon 3,
            // where the value ranges rise by 3.
            foreach ((int seed, int difficulty, int dungeon, int raise) in new[] { (1, 1, 1, 0), (4, 2, 3, 3) })
            {
                using (var game = new Game(seed, ("COMBAT_TUTORIAL", ""), ("COMBAT_DIFFICULTY", difficulty), ("COMBAT_DUNGEON", dungeon)))
                {
                    game.Run("click StartButton", "click ShopTab");
                    ItemBehavior[] stock = Enumerable.Range(1, 4).Select(Stocked).ToArray();
                    // The first three spots must be damage, gold and heal; spot 4's type is not
                    // checked.
                    Assert.Equal(new[] { ItemType.Damage, ItemType.Gold, ItemType.Heal }, stock.Take(3).Select(item => item.itemType));
                    for (int spot = 1; spot <= 4; spot++)
                    {
                        ItemBehavior item = stock[spot - 1];
                        bool plus = item.bonus == ItemBonus.Plus;
                        // A Plus item's lowest base value is one less than a Multi item's: with
                        // raise 0, Plus rolls 1 to 3 and Multi rolls 2 to 3.
                        int min = (plus ? 1 : 2) + raise;
                        // With raise 0, spot 4 rolls 5 to 6 for Plus and exactly 5 for Multi.
                        int max = 3 + raise;
                        if (spot < 4)
                        {
                            Assert.InRange(item.baseValue, min, max);
                        }
                        else
                        {
                            // Spot 4 rolls above the usual maximum, over a range as wide as the usual one less one.
                            Assert.InRange(item.baseValue, max + 2, 2 * max - min + 1);
                        }
                        // Difficulty 1, raise 0: a Plus item with base 3 costs 75 * 3 *
                        // ceil(1.75^2 = 3.06) = 75 * 3 * 4 = 900, and a Multi item with base 3
                        // costs 150 * 3 * ceil(1.75) = 900 as well.
                        int cost = (plus ? 75 : 150) * item.baseValue * (int)Math.Ceiling(Math.Pow(1.75, item.baseValue - min)) * difficulty;
                        // Spot 4 costs half as much again, with integer division: a Plus item with
                        // base 5 at raise 0 costs 75 * 5 * 10 = 3750, so it is priced 5625.
                        Assert.Equal(spot < 4 ? cost : cost * 3 / 2, item.cost);
                        // A Plus Heal's value is ten times its base, a Plus Gold's five times, and
                        // any other item's equals its base: a Plus Heal with base 2 has value 20.
                        int times = plus && item.itemType == ItemType.Heal ? 10 : plus && item.itemType == ItemType.Gold ? 5 : 1;
                        Assert.Equal(item.baseValue * times, item.value);
                    }
                }
            }
        }

        [Fact]
        public void APurchaseIsRefusedWithoutEnoughGoldOrAFreeBackpackSlot()
        {
            // Eleven saved items fill backpack indices 0 to 10, leaving index 11 free.
            var saved = Enumerable.Range(0, 11).SelectMany(j => Saved(NewItem(j + 1), "INVENTORY", j.ToString()));
            using (var game = new Game(saved.Append(("COMBAT_TUTORIAL", "")).ToArray()))
            {
                game.Run("click StartButton", "click ShopTab");
                Inventory inventory = RuleTests.Live<Inventory>().Single();
                // No GOLD key is saved; the next assertion shows gold starting at 0, so after this
                // add it is exactly one short of the first item's price.
                int cost = Stocked(1).cost;
                inventory.AddGold(cost - 1);
                // One gold short: the purchase is refused, nothing is spent and index 11 stays
                // empty.
                game.Run("click SHOP1", "click BuyButton");
                Assert.Equal((cost - 1, false), (PlayerPrefs.GetInt("GOLD"), PlayerPrefs.HasKey("HAS_INVENTORY_11")));
                inventory.AddGold(1);
                // The selection survives the refusal, so with exact gold the same item is bought,
                // gold falls to 0 and the item lands in index 11.
                game.Run("click BuyButton");
                Assert.Equal((0, true), (PlayerPrefs.GetInt("GOLD"), PlayerPrefs.HasKey("HAS_INVENTORY_11")));
                inventory.AddGold(100000);
                ItemBehavior second = Stocked(2);
                game.Run("click SHOP2", "click BuyButton");
                // With the backpack now full, SHOP2's item is refused despite the gold: the gold
                // is unchanged and the item is still under the spot tagged SHOP2.
                Assert.Equal((100000, "SHOP2"), (PlayerPrefs.GetInt("GOLD"), second.transform.parent.tag));
            }
        }

        [Fact]
        public void DraggingEquipsUnequipsRefusesAWrongSlotAndSavesAnEquipmentSwap()
        {
            // NewItem(3) and NewItem(7) both have ItemSlot 3, the weapon slot; NewItem(2) has 2,
            // the armor slot.
            Item sword = NewItem(3), hammer = NewItem(7), helmet = NewItem(2);
            using (var game = new Game(Saved(sword, "WEAPON", "").Concat(Saved(hammer, "INVENTORY", "0")).Concat(Saved(helmet, "INVENTORY", "1")).Append(("COMBAT_TUTORIAL", "")).ToArray()))
            {
                // INV2 holds backpack index 1, the helmet. It does not fit the weapon slot, so a
                // denied sound plays and no key changes.
                game.Run("click StartButton", "drag INV2 WeaponSlot");
                Assert.Contains("sound: Denied_01", game.Printed);
                AssertSaved(Saved(sword, "WEAPON", "").Concat(Saved(helmet, "INVENTORY", "1")).ToArray());
                game.Run("drag INV2 ArmorSlot");
                // A null expected value means the key must be gone: equipping the helmet removes
                // its backpack keys.
                AssertSaved(Saved(helmet, "ARMOR", "").Append(("HAS_INVENTORY_1", null)).ToArray());
                game.Run("drag ArmorSlot INV5");
                // INV5 is backpack index 4.
                AssertSaved(Saved(helmet, "INVENTORY", "4").Append(("HAS_ARMOR", null)).ToArray());
                game.Run("drag WeaponSlot INV1");
                // Dropping the weapon on an occupied backpack slot swaps the two: the hammer
                // becomes the weapon and the sword takes index 0.
                AssertSaved(Saved(hammer, "WEAPON", "").Concat(Saved(sword, "INVENTORY", "0")).ToArray());
                // The hammer's Value 71 (10 * 7 + 1) and Type 2 (1 + 7 % 3) show in slot 3's bonus
                // label.
                Assert.Equal("+71 to Damage", game.Label("Bonus3"));
            }
        }

        [Fact]
        public void EquippedItemsAddTheirBonusesAndMultipliersAndPlusHealRaisesMaxHealth()
        {
            using (new Game())
            {
                // No commands run here; the test calls SNSPlayer directly with a fresh Inventory.
                var player = new SNSPlayer { inventory = new GameObject().AddComponent<Inventory>() };
                Equip(player, (ItemType.Heal, ItemBonus.Plus, 4), (ItemType.Heal, ItemBonus.Multi, 3), (ItemType.Damage, ItemBonus.Plus, 5), (ItemType.Heal, ItemBonus.Plus, 2));
                // The Plus Heal items raise max health from 5 by 4 and 2 to 11, and health matches
                // it, while the heal bonus stays 0. The single Heal multiplier gives 3, and Damage
                // Plus 5 gives the damage bonus.
                Assert.Equal((11, 11, 0, 3, 5, 1, 0, 1), Stats(player));
                Equip(player, (ItemType.Gold, ItemBonus.Plus, 7), (ItemType.Gold, ItemBonus.Multi, 2), (ItemType.Damage, ItemBonus.Multi, 2), (ItemType.Damage, ItemBonus.Multi, 3));
                // The second set replaces all four slots, and Reset recomputes from scratch.
                // Damage multipliers 2 and 3 add up to 5, kinds with no multiplier stay at 1, and
                // max health is back to 5.
                Assert.Equal((5, 5, 0, 1, 0, 5, 7, 2), Stats(player));
            }
        }

        /// <summary>
        /// Puts items 0 to 3 into slots 1 to 4, each with ItemSlot set to its slot, then lets Reset
        /// recompute the stats; items needs at least four entries.
        /// </summary>
        private static void Equip(SNSPlayer player, params (ItemType type, ItemBonus bonus, int value)[] items)
        {
            for (int slot = 1; slot <= 4; slot++)
            {
                player.inventory.SetItemInSlot((Slot)slot, new Item { ItemSlot = slot, Type = (int)items[slot - 1].type, Bonus = (int)items[slot - 1].bonus, Value = items[slot - 1].value });
            }
            player.Reset();
        }

        private static (int, int, int, int, int, int, int, int) Stats(SNSPlayer player)
        {
            return (player.maxHealth, player.health, player.healBonus, player.healMultiplier, player.damageBonus, player.damageMultiplier, player.goldBonus, player.goldMultiplier);
        }

        /// <summary>
        /// A shop spot is the object tagged SHOP1 to SHOP4, and its stocked item is the spot's
        /// first child.
        /// </summary>
        private static ItemBehavior Stocked(int spot)
        {
            return GameObject.FindGameObjectWithTag("SHOP" + spot).transform.GetChild(0).GetComponent<ItemBehavior>();
        }

        private static Item NewItem(int n)
        {
            // Every field changes with n, so a field saved under the wrong key fails. For n = 7:
            // ItemSlot 3, Bonus 2, Type 2, Value 71, BaseValue 72, Cost 73.
            return new Item { ItemName = "Item" + n, ItemSlot = (n - 1) % 4 + 1, Bonus = 1 + n % 2, Type = 1 + n % 3, Value = 10 * n + 1, BaseValue = 10 * n + 2, Cost = 10 * n + 3 };
        }

        /// <summary>
        /// The saved keys of an item: equipment has no index, a backpack slot j ends in "_j" except
        /// INVENTORY_TYPEj.
        /// </summary>
        private static (string, object)[] Saved(Item item, string name, string index)
        {
            string end = index.Length > 0 ? "_" + index : "";
            return new (string, object)[]
            {
                ("HAS_" + name + end, ""), (name + "_NAME" + end, item.ItemName), (name + "_SLOT" + end, item.ItemSlot),
                (name + "_BONUS" + end, item.Bonus), (name + "_TYPE" + index, item.Type), (name + "_VALUE" + end, item.Value),
                (name + "_BASE_VALUE" + end, item.BaseValue), (name + "_COST" + end, item.Cost)
            };
        }

        private static void AssertSaved((string key, object value)[] saved)
        {
            foreach ((string key, object value) in saved)
            {
                // An expected int is read with GetInt and anything else with GetString. A missing
                // key reads as null, which matches only an expected null. The key is in both
                // tuples so a failure names it.
                object found = !PlayerPrefs.HasKey(key) ? null : value is int ? PlayerPrefs.GetInt(key) : PlayerPrefs.GetString(key);
                Assert.Equal((key, value), (key, found));
            }
        }
    }
}
