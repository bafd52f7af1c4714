/*
 * Starting the first time opens combat and saves the tutorial key; after a restart the same button
 * opens the overworld.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests
    {
        [Fact]
        public void StartLoadsCombatTheFirstTimeAndTheOverworldAfter()
        {
            using (var game = new Game())
            {
                Assert.Contains("== combat ==", game.Run("click StartButton"));
                Assert.True(PlayerPrefs.HasKey("COMBAT_TUTORIAL"));
                game.Restart();
                Assert.Contains("== overworld ==", game.Run("click StartButton"));
            }
        }
    }
}
