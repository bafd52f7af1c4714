/*
 * Drives whole combat sessions through Game. Each test fixes the random board with a seed and
 * saves starting PlayerPrefs keys. It then feeds click, key, swipe and tap commands and reads
 * labels, card positions, printed output or saved keys. Sword and Board only build the inputs and
 * the expected values. Cards seen here sit at x -2, -0.67, 0.67 or 2 and at y 2.17, 0.51, -1.16 or
 * -2.83, so a tap at one of those points hits the card there. Exact boards and label values hold
 * only for the seeds and saved keys given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        /// <summary>
        /// Returns the saved keys of an equipped weapon named Sword, with the given damage as
        /// WEAPON_VALUE. The extra keys are appended so a test can add others, such as
        /// COMBAT_DUNGEON. Game saves the ints as ints and HAS_WEAPON's empty string as a string.
        /// </summary>
        private static (string, object)[] Sword(int damage, params (string, object)[] more)
        {
            var sword = new (string, object)[] { ("HAS_WEAPON", ""), ("WEAPON_NAME", "Sword"), ("WEAPON_SLOT", 3), ("WEAPON_TYPE", 2), ("WEAPON_BONUS", 2), ("WEAPON_VALUE", damage) };
            return sword.Concat(more).ToArray();
        }

        /// <summary>
        /// Lets an expected board be written inline; list equality is order-sensitive, so the
        /// tuples must follow the order in which Cards reads the screen.
        /// </summary>
        private static List<(float, float, string)> Board(params (float, float, string)[] cards)
        {
            return cards.ToList();
        }

        [Fact]
        public void SwipesSlideCardsOneCellMergeEqualOnesSpawnOneAndEndTheTurn()
        {
            using (var game = new Game(29))
            {
                game.Run("click StartButton");
                List<(float x, float y, string sprite)> start = game.Cards();
                string turnsLeft = game.Label("TurnsLeft");
                // Key d acts as a swipe right. On this board it moves nothing, so neither the
                // cards nor the turn counter may change: a move that changes nothing costs no
                // turn.
                game.Run("key d");
                Assert.Equal(start, game.Cards());
                Assert.Equal(turnsLeft, game.Label("TurnsLeft"));
                game.Run("key w");
                // Key w swipes up; the attack_2 is two equal attack_1 cards merged, and the move
                // takes one turn.
                Assert.Equal(Board((2f, 2.17f, "gold_1"), (0.67f, 0.51f, "potion_1"), (2f, 0.51f, "attack_2"), (0.67f, -2.83f, "attack_1")), game.Cards());
                Assert.Equal("2", game.Label("TurnsLeft"));
                game.Run("swipe left");
                // Each card moves one cell rather than to the wall: gold_1 goes from x 2 to 0.67,
                // not to -2. A single new attack_1 appears at (2, -2.83) as the fifth card.
                Assert.Equal(Board((0.67f, 2.17f, "gold_1"), (-0.67f, 0.51f, "potion_1"), (0.67f, 0.51f, "attack_2"), (-0.67f, -2.83f, "attack_1"), (2f, -2.83f, "attack_1")), game.Cards());
                Assert.Equal("1", game.Label("TurnsLeft"));
            }
        }

        [Fact]
        public void TappingACardQueuesItsActionRemovesItAndEndsTheTurn()
        {
            using (var game = new Game(2))
            {
                game.Run("click StartButton");
                // The queue row starts with basedamage_1 in the slot at x -3.30 and an empty slot
                // at -2.70.
                Assert.Contains("QueueCard(Clone) (-3.30, 5.40) basedamage_1", game.Screen);
                Assert.Contains("QueueCard(Clone) (-2.70, 5.40) (none)", game.Screen);
                // -2.829 falls on the card shown at -2.83. The tapped card fills the first empty
                // queue slot (now potion_1), leaves the board and costs one turn.
                game.Run("tap -2 -2.829");
                Assert.Contains("QueueCard(Clone) (-2.70, 5.40) potion_1", game.Screen);
                Assert.Equal(Board((0.67f, -1.16f, "attack_1"), (2f, -1.16f, "attack_1"), (2f, -2.83f, "attack_1")), game.Cards());
                Assert.Equal("2", game.Label("TurnsLeft"));
            }
        }

        [Fact]
        public void EveryThirdTurnThePlayerQueueFiresWithItemBonusesAndThenTheEnemyAttacks()
        {
            using (var game = new Game(5, Sword(1, ("COMBAT_DUNGEON", 1))))
            {
                game.Run("click StartButton");
                // PlayerAttack already shows 2 when combat starts with the Sword(1) equipped.
                Assert.Equal("2", game.Label("PlayerAttack"));
                // Two queued cards leave one turn; the enemy is still at 6/6 because the queue has
                // not fired yet.
                game.Run("tap -2 2.175", "tap 0.667 -1.161");
                Assert.Equal("1", game.Label("TurnsLeft"));
                Assert.Equal("6/6", game.Label("EnemyHP"));
                // The third action fires the queue: the enemy drops by 4, from 6 to 2, and gold
                // shows 1. The enemy then hits the player from 5 to 4, and the queue slot is empty
                // again.
                game.Run("tap -0.667 -1.161");
                Assert.Equal("2/6", game.Label("EnemyHP"));
                Assert.Equal("1", game.Label("PlayerGold"));
                Assert.Equal("4/5", game.Label("PlayerHP"));
                Assert.Contains("QueueCard(Clone) (-2.70, 5.40) (none)", game.Screen);
                // After firing, the count starts over, so one swipe leaves 2.
                game.Run("swipe up");
                Assert.Equal("2", game.Label("TurnsLeft"));
            }
        }

        [Fact]
        public void KilledEnemiesGiveLootAndTheNextRoundAndTheLastOneTheNextDungeon()
        {
            using (var game = new Game(Sword(100)))
            {
                // The three swipes fire the queue once, and 100 damage kills the first enemy: its
                // HP label is gone and gold shows 6.
                game.Run("click StartButton", "swipe left", "swipe right", "swipe left");
                Assert.Null(game.Label("EnemyHP"));
                Assert.Equal("6", game.Label("PlayerGold"));
                Assert.Equal("4", game.Label("TurnsLeft"));
                // One more swipe brings round 2 with an enemy at 2/2.
                game.Run("swipe right");
                Assert.Equal("2/2", game.Label("EnemyHP"));
                Assert.Equal("Round 2", game.Label("Round"));
                Assert.Equal("1", game.Label("RoundCount"));
                game.PlayTurns(20, "Dungeon: Cave");
                // Finishing the dungeon saves the run gold: the label and the saved GOLD both read
                // 38.
                Assert.Equal(("38", 38), (game.Label("PlayerGold"), PlayerPrefs.GetInt("GOLD")));
                Assert.Contains("Environment/CaveTiles", game.Screen);
                Assert.DoesNotContain("TutorialTiles", game.Screen);
                Assert.Equal("Round 1", game.Label("Round"));
                Assert.Equal("6/6", game.Label("EnemyHP"));
                game.PlayTurns(20, "Round: Round 2");
                // The run gold grows to 54 in the Cave while the saved GOLD stays at 38, so ending
                // a round does not save gold.
                Assert.Equal(("54", 38), (game.Label("PlayerGold"), PlayerPrefs.GetInt("GOLD")));
                game.Restart();
                // A run that started with no dungeon key has saved COMBAT_DUNGEON 1 after reaching
                // the Cave.
                Assert.Equal(1, PlayerPrefs.GetInt("COMBAT_DUNGEON"));
            }
        }

        [Fact]
        public void BeatingTheBossZoneRaisesTheDifficultyAndShowsTheWinner()
        {
            // COMBAT_DUNGEON 3 starts the fight in the Boss Zone.
            using (var game = new Game(Sword(100, ("COMBAT_DUNGEON", 3))))
            {
                game.Run("click StartButton");
                Assert.Equal("Boss Zone", game.Label("Dungeon"));
                game.PlayTurns(40, "== winner ==");
                Assert.Contains("== winner ==", game.Screen);
                game.Restart();
                // The win is saved: after a restart the difficulty reads 2 and the dungeon is back
                // to 1.
                Assert.Equal(2, PlayerPrefs.GetInt("COMBAT_DIFFICULTY"));
                Assert.Equal(1, PlayerPrefs.GetInt("COMBAT_DUNGEON"));
            }
        }

        [Fact]
        public void AFaintedPlayerBanksTheRunGoldAndReturnsToTheOverworld()
        {
            // The player has no weapon, faces the Boss Zone and has 500 gold saved, so this fight
            // is lost.
            using (var game = new Game(("COMBAT_DUNGEON", 3), ("GOLD", 500)))
            {
                game.Run("click StartButton", "tap 2 0.507", "tap -2 -2.829");
                // After an A key press, frames run until the fainted message shows, at most 300
                // frames.
                Engine.PressKey(KeyCode.A);
                for (int frame = 0; frame < 300 && !game.Current.Show().Contains("Fainted: You fainted!"); frame++)
                {
                    Engine.Frame();
                }
                Assert.Contains("PlayerHP: 0/5", game.Current.Show());
                Assert.Contains("Fainted: You fainted!", game.Current.Show());
                Assert.Contains("== overworld ==", game.Run("wait 5"));
                game.Restart();
                // The 2 gold gained in the run are added to the saved 500.
                Assert.Equal(502, PlayerPrefs.GetInt("GOLD"));
            }
            // A helmet's 4 more HP outlast the first enemy queue; the next queue's first hit kills and ends it.
            using (var game = new Game(OverworldTests.Saved(OverworldTests.Equip("ARMOR", "Helmet of Healing", 2, 1, 2, 4), OverworldTests.Key("COMBAT_DUNGEON", 3))))
            {
                game.Run("click StartButton", "click DungeonButton", "key a", "key d", "key a", "key d", "key a", "key d");
                Assert.Contains("== overworld ==", game.Screen);
                Assert.Single(Regex.Matches(game.Printed, "sound: Death_01"));
            }
        }

        [Fact]
        public void RestartDealsANewBoardAndStartsTheFightAgain()
        {
            using (var game = new Game())
            {
                // The three key swipes complete a cycle and fire the queue (enemy 1/2, player
                // 4/5). The tap then queues attack_1 into the emptied second slot.
                game.Run("click StartButton", "key a", "key s", "key d", "tap 2 2.175");
                Assert.Equal("4/5", game.Label("PlayerHP"));
                Assert.Equal("1/2", game.Label("EnemyHP"));
                Assert.Contains("QueueCard(Clone) (-2.70, 5.40) attack_1", game.Screen);
                List<(float x, float y, string sprite)> before = game.Cards();
                // Restart restores both HP bars, deals four cards in a different layout and clears
                // the queue's second slot.
                game.Run("click RestartButton");
                Assert.Equal("5/5", game.Label("PlayerHP"));
                Assert.Equal("2/2", game.Label("EnemyHP"));
                Assert.Equal(4, game.Cards().Count);
                Assert.NotEqual(before, game.Cards());
                Assert.Contains("QueueCard(Clone) (-2.70, 5.40) (none)", game.Screen);
            }
        }

        [Fact]
        public void TheCameraFitsTheScreenAndShakesOnAHit()
        {
            using (var game = new Game(2))
            {
                // The camera starts at the origin with size 5.625.
                Assert.Contains("camera: (0.00, 0.00) size 5.625", game.Run("click StartButton", "key d", "swipe down"));
                Engine.PressKey(KeyCode.A);
                bool shook = false;
                for (int frame = 0; frame < 120; frame++)
                {
                    Engine.Frame();
                    // The first frame on which the camera leaves the origin marks a hit's shake.
                    if (!shook && !Camera.main.transform.position.Equals(Vector3.zero))
                    {
                        // A second hit while the camera is still shaking.
                        Camera.main.GetComponent<Screenshake>().Shake();
                        shook = true;
                    }
                }
                Assert.True(shook);
                // Even with the shake restarted partway through, the camera is back at the origin
                // by frame 120.
                Assert.Equal(Vector3.zero, Camera.main.transform.position);
            }
        }

        [Fact]
        public void AnalyticsReportCombatBeginWinAndDeath()
        {
            using (var game = new Game(Sword(100, ("COMBAT_DUNGEON", 3))))
            {
                game.Run("click StartButton");
                Assert.Contains("analytics: Combat Summary / Combat Begin Summary / 1|101|5|0 / -1", game.Printed);
                game.PlayTurns(40, "== winner ==");
                Assert.Contains("analytics: Combat Stats / Combat Win / Difficulty / 1", game.Printed);
                // Continue to the overworld, move the sword to the first backpack slot and enter a
                // fight again, now at difficulty 2 with no weapon.
                game.Run("click ContinueButton", "drag WeaponSlot INV1", "click DungeonButton");
                Assert.Contains("analytics: Combat Stats / Combat Begin / Difficulty / 2", game.Printed);
                game.PlayTurns(3, "== overworld ==");
                // Without the sword the player dies within 3 turns, and the death is reported at
                // difficulty 2 in round 1.
                Assert.Contains("analytics: Combat Stats / Player Death / Difficulty / 2", game.Printed);
                Assert.Contains("analytics: Combat Stats / Player Death / Round Number / 1", game.Printed);
            }
        }
    }
}
