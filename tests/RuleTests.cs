/*
 * Checks the combat rules, some on objects built directly and some through a running Game. They
 * cover tile and card merging, a dungeon's round plan, the action queue, swipes and taps on the
 * board, turn timing, enemy scaling with the saved difficulty and dungeon, and enemy health
 * limits. Game runs scripted commands and exposes screen labels and all printed text. The private
 * helpers build touches and tiles, drain the action queue, collect active components and pull
 * reported achievement names out of the printed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SampleClassLibrary;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void EqualTilesMergeIntoOneTileWithTheDoubledNumber()
        {
            using (new Game())
            {
                Tile tile = NewTile();
                Tile other = NewTile();
                other.tileType = tile.tileType;
                tile.tileNumber = other.tileNumber = 2;
                Assert.True(tile.CheckCompatibility(other));
                Assert.Same(tile, tile.AbsorbOtherTile(other));
                // One frame lets the absorbed tile be destroyed and the text refresh. The other
                // tile then compares equal to null through Unity's equality for destroyed objects.
                Engine.Frame();
                Assert.Equal((4, "4"), (tile.tileNumber, tile.tileNumberText.text));
                Assert.True(other == null);
            }
        }

        [Fact]
        public void ADungeonGivesEachRoundItsEnemiesFallsBackToItsWholePoolAndKnowsItsLastRound()
        {
            // A Cave dungeon with 3 rounds: goblin is placed in rounds 1 and 2, and orc only in
            // round 2.
            var dungeon = new Dungeon(DungeonLevel.Cave, 3);
            var goblin = new Enemy();
            var orc = new Enemy();
            dungeon.AddEnemyToRound(goblin, new[] { 1, 2 });
            dungeon.AddEnemyToRound(orc, 2);
            Assert.Equal(new[] { goblin }, dungeon.GetEnemiesInRound(1));
            Assert.Equal(new[] { goblin, orc }, dungeon.GetEnemiesInRound(2));
            // Round 3 got no enemies, so it returns the whole pool, and only round 3 is the last.
            Assert.Equal(new[] { goblin, orc }, dungeon.GetEnemiesInRound(3));
            Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(dungeon.isLastRound));
        }

        [Fact]
        public void TheActionQueueFillsFreeSlotsPopsInSlotOrderAndResetsToTheBaseAction()
        {
            var queue = new ActionQueue();
            // The base action takes slot 0 of 3, so the two enqueues get slots 1 and 2, and the
            // third finds none and gets -1.
            queue.Init(CardType.BaseDamage, 1, 3);
            queue.EnqueueAction(CardType.Attack, 2, out int first);
            queue.EnqueueAction(CardType.Potion, 4, out int second);
            queue.EnqueueAction(CardType.Gold, 8, out int full);
            Assert.Equal((1, 2, -1), (first, second, full));
            // Pops come out in slot order, and once the queue is empty a pop yields (_None, 0).
            Assert.Equal(new[] { (CardType.BaseDamage, 1), (CardType.Attack, 2), (CardType.Potion, 4), (CardType._None, 0) }, Pops(queue, 4));
            Assert.False(queue.HasActions());
            queue.EnqueueAction(CardType.Gold, 8, out int _);
            // Resetting drops the queued Gold and keeps only the base action.
            queue.ResetActions();
            Assert.Equal(new[] { (CardType.BaseDamage, 1), (CardType._None, 0) }, Pops(queue, 2));
        }

        [Fact]
        public void MergingDoublesACardAndReportsTheCardAchievementsWhenSignedIn()
        {
            // AUTH set to yes signs the player in, so achievements are reported.
            using (var game = new Game(("AUTH", "yes")))
            {
                game.Run("click StartButton");
                Card[] cards = Live<Card>().Where(c => c.IsSet()).ToArray();
                // The first card becomes gold 2, and each MergeCard with cards[1] doubles it: 4,
                // 8, 16, 32, then 64 after five merges. The sprite name follows the value.
                cards[0].SetCard(CardType.Gold, 2, null);
                var reached = new List<string>();
                for (int merge = 0; merge < 5; merge++)
                {
                    cards[0].MergeCard(cards[1]);
                    reached.Add(cards[0].Value + " " + cards[0].GetComponent<SpriteRenderer>().sprite.name);
                }
                Assert.Equal(new[] { "4 gold_4", "8 gold_8", "16 gold_16", "32 gold_32", "64 gold_64" }, reached);
                // Only the values 8, 16 and 32 report an achievement; 4 and 64 do not.
                Assert.Equal(new[] { "Card8", "Card16", "Card32" }, Reported(game));
            }
        }

        [Fact]
        public void ASwipeMergesOnlyEqualCardsAndSpawnsACardOnlyAfterAMoveOrOnAnEmptyBoard()
        {
            using (var game = new Game())
            {
                game.Run("click StartButton", "swipe left", "swipe left", "swipe left");
                var cards = game.Cards();
                // After three left swipes a fourth moves nothing, so the cards stay the same and
                // no card spawns.
                game.Run("swipe left");
                Assert.Equal(cards, game.Cards());
                game.Run("swipe up", "swipe up");
                Assert.Equal(8, game.Cards().Count);
                Assert.Contains((-2f, 2.17f, "attack_1"), game.Cards());
                Assert.Contains((-2f, 0.51f, "gold_2"), game.Cards());
            }
            using (var game = new Game())
            {
                game.Run("click StartButton");
                // Each tap removes the first listed card, so four taps clear the board, and a
                // swipe on the empty board still spawns one card.
                for (int tap = 0; tap < 4; tap++)
                {
                    game.Run(FormattableString.Invariant($"tap {game.Cards()[0].x} {game.Cards()[0].y}"));
                }
                Assert.Empty(game.Cards());
                game.Run("swipe left");
                Assert.Single(game.Cards());
            }
        }

        [Fact]
        public void ATouchInsideTheDeadZoneIsATapAndOtherwiseTheLargerAxisDecidesWithTiesVertical()
        {
            using (var game = new Game())
            {
                game.Run("click StartButton");
                // A move of 20 by -20 counts as a tap and removes the card at (2, 0.51), leaving
                // three.
                Touch(game, 20f, -20f, new Vector3(2f, 0.507f, 0f));
                Assert.Equal(3, game.Cards().Count);
                Assert.DoesNotContain(game.Cards(), c => c.x == 2f && c.y == 0.51f);
                // At 30 by -25 the horizontal part is larger, so the card moves sideways. At 25 by
                // -25 the tie goes vertical, and the card moves down to y 0.51.
                Touch(game, 30f, -25f, Vector3.zero);
                Assert.Contains((0.67f, 2.17f, "attack_1"), game.Cards());
                Touch(game, 25f, -25f, Vector3.zero);
                Assert.Contains((0.67f, 0.51f, "attack_1"), game.Cards());
            }
        }

        [Fact]
        public void ThePlayerQueueFiresEveryThirdTurnAndTheEnemyActsOnTheSameTurn()
        {
            using (var game = new Game())
            {
                game.Run("click StartButton");
                var turns = new List<string>();
                foreach (string swipe in new[] { "left", "left", "left", "up", "up", "right" })
                {
                    // Only text printed during each swipe is inspected: Attack_07 marks the
                    // player's action and Hurt_05 the enemy's.
                    int printed = game.Printed.Length;
                    game.Run("swipe " + swipe);
                    string sounds = game.Printed.Substring(printed);
                    turns.Add((sounds.Contains("Attack_07") ? "player" : "") + (sounds.Contains("Hurt_05") ? " enemy" : ""));
                }
                // The player fires on the third and sixth swipes and the enemy only on the third,
                // leaving 4 of 5 HP.
                Assert.Equal(new[] { "", "", "player enemy", "", "", "player" }, turns);
                Assert.Equal("4/5", game.Label("PlayerHP"));
            }
        }

        [Fact]
        public void EnemiesScaleWithDifficultyAndClearingADungeonSavesTheNextOne()
        {
            using (var game = new Game(("AUTH", "yes"), ("COMBAT_TUTORIAL", ""), ("COMBAT_DIFFICULTY", 2), ("COMBAT_DUNGEON", 3)))
            {
                game.Run("click StartButton", "click DungeonButton");
                EnemyController enemies = Live<EnemyController>().Single();
                // At difficulty 2, dungeon 3 fields a demon with 17 damage, 43 health and 240
                // loot, and the labels show the same values.
                Assert.Equal(("demon", 17, 43, 240), (enemies.enemy.slug, enemies.enemy.damage, enemies.enemy.maxHealth, enemies.enemy.GetLoot()));
                Assert.Equal(("43/43", "17"), (game.Label("EnemyHP"), game.Label("EnemyAttack")));
                // Clearing dungeon 3 is a win: difficulty rises to 3, the dungeon resets to 1, and
                // the new honor level is reported as an achievement and a score.
                enemies.AdvanceToNextDungeonLevel(out bool won);
                Assert.True(won);
                Assert.Equal((3, 1), (PlayerPrefs.GetInt("COMBAT_DIFFICULTY"), PlayerPrefs.GetInt("COMBAT_DUNGEON")));
                Assert.Equal(new[] { "Honor3" }, Reported(game));
                Assert.Contains("score reported: HonorLevel 3", game.Printed);
                // Advancing from the Cave is no win: it moves to the Graveyard, whose last round
                // is 15, and the restart shows dungeon 2 saved.
                enemies.currentDungeon = DungeonLevel.Cave;
                enemies.AdvanceToNextDungeonLevel(out won);
                Assert.False(won);
                Assert.Equal((DungeonLevel.Graveyard, 15), (enemies.currentDungeon, enemies.getLastRound()));
                game.Restart();
                Assert.Equal((3, 2), (PlayerPrefs.GetInt("COMBAT_DIFFICULTY"), PlayerPrefs.GetInt("COMBAT_DUNGEON")));
            }
        }

        [Fact]
        public void EnemyHealthStaysBetweenZeroAndItsMaximum()
        {
            var enemy = new Enemy();
            enemy.CopyEnemy(new Enemy { maxHealth = 10 });
            // From 10 health, -4 gives 6 and +3 gives 9. A further +5 stops at the maximum of 10,
            // and 15 damage stops at 0.
            enemy.TakeDamage(4);
            enemy.Heal(3);
            Assert.Equal(9, enemy.health);
            enemy.Heal(5);
            Assert.Equal(10, enemy.health);
            enemy.TakeDamage(15);
            Assert.Equal(0, enemy.health);
        }

        private static void Touch(Game game, float dx, float dy, Vector3 end)
        {
            // The touch starts at end's screen point minus the delta and moves by the delta.
            // Waiting one step lets the game handle it.
            Vector3 point = Camera.main.WorldToScreenPoint(end);
            UICamera.Touch(null, new Vector2(point.x - dx, point.y - dy), new Vector2(dx, dy), null);
            game.Run("wait 1");
        }

        private static Tile NewTile()
        {
            // The object stays inactive while the tile and its text meshes are set, so Unity runs
            // the tile's Awake and OnEnable only once both fields are filled.
            var go = new GameObject("Tile");
            go.SetActive(false);
            var tile = go.AddComponent<Tile>();
            tile.tileNumberText = new GameObject().AddComponent<TextMesh>();
            tile.tileTypeText = new GameObject().AddComponent<TextMesh>();
            go.SetActive(true);
            return tile;
        }

        private static (CardType, int)[] Pops(ActionQueue queue, int count)
        {
            // Pops count times, so pops on an empty queue come back as (_None, 0).
            return Enumerable.Range(0, count).Select(_ =>
            {
                queue.PopAction(out CardType type, out int value);
                return (type, value);
            }).ToArray();
        }

        internal static T[] Live<T>()
        {
            // Only components on objects active in the hierarchy are returned.
            return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
        }

        private static string[] Reported(Game game)
        {
            // Achievement names are returned in the order they were printed.
            return Regex.Matches(game.Printed, @"achievement reported: (\w+)").Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
