/*
 * Drives the overworld scene through Game from prepared save data. Equip, Pack and Key turn items
 * and settings into key/value pairs, and Saved joins them and marks the tutorial combat as done.
 * Each test then clicks or drags named screen objects and reads labels back. Icons condenses the
 * screen dump into slot:sprite pairs so that item placement can be compared as one string. Several
 * tests call Restart midway to check that their changes were saved and reloaded.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OverworldTests
    {
        /// <summary>
        /// An equipped sword entry used by the gold test, built from the same six keys as any Equip
        /// call.
        /// </summary>
        internal static readonly (string, object)[] Weapon = Equip("WEAPON", "Sword of Strength", 3, 2, 2, 100);

        /// <summary>
        /// Builds the six save entries for one equipped item, each key prefixed with the part:
        /// "JEWELRY" gives HAS_JEWELRY, then JEWELRY_NAME through JEWELRY_VALUE.
        /// </summary>
        internal static (string, object)[] Equip(string part, string name, int slot, int type, int bonus, int value)
        {
            return new (string, object)[]
            {
                ("HAS_" + part, ""), (part + "_NAME", name), (part + "_SLOT", slot), (part + "_TYPE", type),
                (part + "_BONUS", bonus), (part + "_VALUE", value)
            };
        }

        /// <summary>
        /// Builds the save entries for backpack index j. The icon checks below show index 0 in the
        /// slot labelled INV1 and index 1 in INV2. cost defaults to 0, and only the shop test sets
        /// it.
        /// </summary>
        internal static (string, object)[] Pack(int j, string name, int slot, int type, int bonus, int value, int cost = 0)
        {
            return new (string, object)[]
            {
                ("HAS_INVENTORY_" + j, ""), ("INVENTORY_NAME_" + j, name), ("INVENTORY_SLOT_" + j, slot), ("INVENTORY_TYPE" + j, type),
                ("INVENTORY_BONUS_" + j, bonus), ("INVENTORY_VALUE_" + j, value), ("INVENTORY_COST_" + j, cost)
            };
        }

        internal static (string, object)[] Key(string key, object value)
        {
            return new[] { (key, value) };
        }

        /// <summary>
        /// The parts together, past the first combat (COMBAT_TUTORIAL), so StartButton opens the overworld.
        /// </summary>
        internal static (string, object)[] Saved(params (string, object)[][] parts)
        {
            // The flattened pairs keep argument order, with COMBAT_TUTORIAL added last.
            return parts.SelectMany(p => p).Append(("COMBAT_TUTORIAL", "")).ToArray();
        }

        private static string Icons(Game game)
        {
            // Matches each screen line that starts with two spaces, a holder name, "/Item(Clone)",
            // a parenthesised part skipped lazily and the sprite token. A line for the ring in the
            // jewelry slot thus becomes "JewelrySlot:item_j_necklace_red". Multiline lets ^ anchor
            // at every line, and the pairs keep screen order.
            return string.Join(" ", Regex.Matches(game.Screen, @"^  (\w+)/Item\(Clone\) \(.*?\) (\S+)", RegexOptions.Multiline)
                .Select(m => m.Groups[1] + ":" + m.Groups[2]));
        }

        [Fact]
        public void OverworldGreetsOnceBobsTheQuestUntilTheDungeonAndKeepsOneInventory()
        {
            // Difficulty 3 in the save is what the honor label shows.
            using (var game = new Game(Saved(Key("COMBAT_DIFFICULTY", 3))))
            {
                game.Run("click StartButton");
                Assert.Equal("Honor Level: 3", game.Label("HonorLevel"));
                Assert.NotNull(game.Label("Dialogue1"));
                // The quest text is sampled over 30 frames; a vertical spread above 0.01 shows
                // that it moves.
                Transform quest = Engine.Objects.First(o => o.name == "QuestDescription").transform;
                float[] heights = Enumerable.Range(0, 30).Select(i => { Engine.Frame(); return quest.position.y; }).ToArray();
                Assert.True(heights.Max() - heights.Min() > 0.01f);
                Assert.Contains("== combat ==", game.Run("click DungeonButton"));
                // Plays up to 20 turns and stops once the overworld heading appears, so the checks
                // below see the scene on the way back from combat.
                game.PlayTurns(20, "== overworld ==");
                Assert.Contains("== overworld ==", game.Screen);
                // On return the greeting and quest are gone, and exactly one object tagged
                // Inventory exists.
                Assert.Null(game.Label("Dialogue1"));
                Assert.Null(game.Label("QuestDescription"));
                Assert.Single(Engine.Objects, o => o.CompareTag("Inventory"));
            }
        }

        [Fact]
        public void DraggingEquipsUnequipsSwapsAndRefusesAndEachItemStaysWherePut()
        {
            (string, object)[] ring = Equip("JEWELRY", "Ring of Healing", 1, 1, 2, 30);
            (string, object)[] locket = Pack(0, "Locket of Strength", 1, 2, 2, 2);
            // The ring is equipped, and the locket and sword sit in backpack entries 0 and 1.
            using (var game = new Game(Saved(ring, locket, Pack(1, "Sword of Strength", 3, 2, 1, 2))))
            {
                game.Run("click StartButton");
                Assert.Equal("JewelrySlot:item_j_necklace_red INV1:item_j_necklace_blue INV2:item_w_sword_blue", Icons(game));
                Assert.Equal("+30 to Max HP", game.Label("Bonus1"));
                // Equipping the sword fills Bonus3, and dragging it out to the empty INV5 sets
                // that label back to "(none)".
                game.Run("drag INV2 WeaponSlot");
                Assert.Equal("x2 to Damage", game.Label("Bonus3"));
                game.Run("drag WeaponSlot INV5");
                Assert.Equal("(none)", game.Label("Bonus3"));
                // The locket is jewelry, so the weapon slot refuses it. The icons are unchanged
                // apart from the sword now in INV5.
                game.Run("drag INV1 WeaponSlot");
                Assert.Equal("JewelrySlot:item_j_necklace_red INV1:item_j_necklace_blue INV5:item_w_sword_blue", Icons(game));
                // Dragging the equipped ring onto INV1 swaps it with the locket, whose bonus then
                // fills Bonus1.
                game.Run("drag JewelrySlot INV1");
                Assert.Equal("+2 to Damage", game.Label("Bonus1"));
                game.Run("click INV1");
                Assert.Equal(("Ring of Healing", "+30 to Max HP"), (game.Label("InvDesc1"), game.Label("InvDesc2")));
                // After the restart, the swapped items and the sword in INV5 are read back from
                // the save.
                game.Restart();
                game.Run("click StartButton");
                Assert.Equal("JewelrySlot:item_j_necklace_blue INV1:item_j_necklace_red INV5:item_w_sword_blue", Icons(game));
            }
        }

        [Fact]
        public void GoldItemsProgressMuteAndSignInSurviveARestart()
        {
            // Winning dungeon 3 leads on to the Cave at the next difficulty.
            using (var game = new Game(Saved(Weapon, Key("COMBAT_DUNGEON", 3))))
            {
                // Sound is turned off, the player signs in and buys SHOP1 with added gold, then
                // plays the dungeon for up to 60 turns until the winner screen.
                game.Run("click SoundButton", "click StartButton", "click GooglePlayButton", "click ShopTab", "click AddGoldButton",
                    "click SHOP1", "click BuyButton", "click DungeonButton");
                game.PlayTurns(60, "== winner ==");
                game.Restart();
                // Each check after the restart reads state that had to be saved: sound, the honor
                // level raised by the win, sign-in shown by the achievements button, the bought
                // chest beside the sword, and gold.
                Assert.Equal("Sound: Off", game.Label("SoundLabel"));
                game.Run("click StartButton");
                Assert.Equal("Honor Level: 2", game.Label("HonorLevel"));
                Assert.Contains("AchievementsButton", game.Screen);
                Assert.Equal("WeaponSlot:item_w_sword_blue INV1:item_a_chest_blue", Icons(game));
                game.Run("click ShopTab");
                Assert.Equal("9726", game.Label("Gold"));
                game.Run("click DungeonButton");
                Assert.Equal(("Cave", "Difficulty 2"), (game.Label("Dungeon"), game.Label("Difficulty")));
            }
        }

        [Fact]
        public void TheShopSellsFourItemsOnceChargesTheirPriceAndBuysBackAtHalf()
        {
            // The locket carries a cost of 75, and the purse holds only 100.
            using (var game = new Game(Saved(Pack(0, "Locket of Strength", 1, 2, 2, 2, 75), Key("GOLD", 100))))
            {
                game.Run("click StartButton", "click ShopTab");
                Assert.Equal("SHOP1:item_a_chest_blue SHOP2:item_s_shield_yellow SHOP3:item_s_shield_red SHOP4:item_a_chest_blue "
                    + "INV1:item_j_necklace_blue", Icons(game));
                // SHOP1 costs 300, more than the 100 held, so the purchase is refused: gold stays
                // 100 and the item stays on offer.
                game.Run("click SHOP1", "click BuyButton");
                Assert.Equal(("300", "100"), (game.Label("Cost"), game.Label("Gold")));
                Assert.Contains("SHOP1:", Icons(game));
                // AddGoldButton adds 10000, giving 10100, and buying the still-selected SHOP1
                // leaves 9800.
                game.Run("click AddGoldButton");
                Assert.Equal("10100", game.Label("Gold"));
                game.Run("click BuyButton");
                Assert.Equal("9800", game.Label("Gold"));
                // The sell price is half the saved cost: 75 / 2 = 37.5 shows as +38, so selling
                // raises 9800 to 9838 and empties INV1.
                game.Run("click INV1");
                Assert.Equal("+38", game.Label("Cost"));
                game.Run("click SellButton");
                Assert.Equal("9838", game.Label("Gold"));
                Assert.DoesNotContain("INV1:", Icons(game));
                // Leaving the shop tab and returning rebuilds it: SHOP1 is not offered again, and
                // the chest bought earlier sits in INV2.
                game.Run("click InventoryTab", "click ShopTab");
                Assert.Equal("SHOP2:item_s_shield_yellow SHOP3:item_s_shield_red SHOP4:item_a_chest_blue INV2:item_a_chest_blue",
                    Icons(game));
            }
        }

        [Fact]
        public void TheInventoryTabRebuildsTheBackpackIconsReadyToSelect()
        {
            using (var game = new Game(Saved(Pack(0, "Locket of Strength", 1, 2, 2, 2), Equip("ARMOR", "Armor of Strength", 2, 1, 2, 50), Key("GOLD", 1000))))
            {
                // Switching to the inventory tab hides the shop, so a later click on SHOP2 is
                // reported as not shown.
                game.Run("click StartButton", "click ShopTab", "click SHOP2", "click InventoryTab");
                Assert.Equal("nothing called 'SHOP2' is shown", game.Run("click SHOP2"));
                game.Run("click INV1");
                Assert.Equal("ArmorSlot:item_a_chest_red INV1:item_j_necklace_blue", Icons(game));
                Assert.Equal("Locket of Strength", game.Label("InvDesc1"));
                // Buying SHOP2 for 300 leaves 700 and puts the shield into INV2 behind the locket.
                game.Run("click ArmorSlot", "click ShopTab", "click SHOP2", "click BuyButton");
                Assert.Equal("700", game.Label("Gold"));
                Assert.Contains("INV2:item_s_shield_yellow", Icons(game));
            }
        }
    }
}
