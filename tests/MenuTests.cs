/*
 * Covers the menus around play: the sound and music toggles, sign-in with its achievement and
 * leaderboard buttons, the back key's quit prompt, reset, the winner screen's Continue and the
 * credits buttons. Each test drives Game with commands and checks labels, screen names or the last
 * printed line, which LastPrinted picks out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        private static string LastPrinted(Game game)
        {
            // TrimEnd drops the final newline, so the last element is the last printed line rather
            // than an empty string.
            return game.Printed.TrimEnd().Split('\n').Last();
        }

        [Fact]
        public void SoundAndMusicTogglesShowTurnDownAndSaveTheirState()
        {
            using (var game = new Game(OverworldTests.Saved(OverworldTests.Pack(0, "Locket of Strength", 1, 2, 2, 2))))
            {
                // The toggles are clicked on the title, before Start.
                game.Run("click SoundButton", "click MusicButton");
                Assert.Equal(("Sound: Off", "Music: Off"), (game.Label("SoundLabel"), game.Label("MusicLabel")));
                game.Run("click StartButton", "click INV1");
                Assert.Equal(("Sound: Off", "Music: Off"), (game.Label("SoundLabel"), game.Label("MusicLabel")));
                // Muted audio still plays, at volume 0.01, and the toggle state carries over into
                // the overworld.
                Assert.Contains("music: sns-overworld-loop (volume 0.01)", game.Printed);
                Assert.Contains("sound: Click_03 (volume 0.01)", game.Printed);
                game.Run("click SoundButton", "click MusicButton", "click INV1");
                Assert.Equal(("Sound: On", "Music: On"), (game.Label("SoundLabel"), game.Label("MusicLabel")));
                // Unmuted, the click sound prints with no volume part.
                Assert.Equal("sound: Click_03", LastPrinted(game));
                Assert.Equal((0, 0), (PlayerPrefs.GetInt("MUTE_SOUND"), PlayerPrefs.GetInt("MUTE_MUSIC")));
            }
        }

        [Fact]
        public void GooglePlaySignsInThenReportsAndShowsAchievementsAndLeaderboards()
        {
            using (var game = new Game(OverworldTests.Saved(OverworldTests.Weapon, OverworldTests.Key("COMBAT_DUNGEON", 3))))
            {
                game.Run("click StartButton");
                // Before sign-in the achievements button is not shown.
                Assert.DoesNotContain("AchievementsButton", game.Screen);
                game.Run("click GooglePlayButton");
                Assert.Contains("signed in", game.Printed);
                Assert.True(PlayerPrefs.HasKey("AUTH"));
                game.Run("click DungeonButton");
                // A Boss Zone win with the saved weapon gives achievements and leaderboard entries
                // to report.
                game.PlayTurns(60, "== winner ==");
                game.Run("click ContinueButton", "click AchievementsButton");
                // Once signed in, the sign-in button is gone.
                Assert.DoesNotContain("GooglePlayButton", game.Screen);
                Assert.StartsWith("achievements: LichKingKill", LastPrinted(game));
                game.Run("click LeaderboardButton");
                Assert.Equal("leaderboards: HighestDamage 101, HonorLevel 2, MostGold 325", LastPrinted(game));
            }
        }

        [Fact]
        public void BackQuitsOnTheTitleAndAsksFirstElsewhere()
        {
            using (var game = new Game(("COMBAT_TUTORIAL", "")))
            {
                // With COMBAT_TUTORIAL saved, Start leaves the title, and back then asks for
                // confirmation first.
                game.Run("click StartButton", "key escape");
                Assert.NotNull(game.Label("AreYouSureText"));
                Assert.Contains("YesButton, NoButton", game.Screen);
                game.Run("click NoButton");
                Assert.Null(game.Label("AreYouSureText"));
                game.Run("key escape", "click YesButton");
                Assert.True(game.Current.Ended);
                // A fresh session opens on the title, where back quits at once.
                game.Restart();
                game.Run("key escape");
                Assert.True(game.Current.Ended);
            }
        }

        [Fact]
        public void ResetWipesEverythingButTheSignInAndReturnsToTheTitle()
        {
            using (var game = new Game(("COMBAT_TUTORIAL", ""), ("GOLD", 500), ("AUTH", "yes")))
            {
                Assert.Contains("== title ==", game.Run("click StartButton", "click ResetButton"));
                Assert.True(PlayerPrefs.HasKey("AUTH"));
                // Reset wiped the tutorial flag and the gold, so Start now opens combat with 0
                // gold, while AUTH was kept.
                Assert.Contains("== combat ==", game.Run("click StartButton"));
                Assert.Equal("0", game.Label("PlayerGold"));
            }
        }

        [Fact]
        public void ContinueOnTheWinnerScreenLoadsTheOverworld()
        {
            using (var game = new Game(OverworldTests.Weapon.Append(("COMBAT_DUNGEON", 3)).ToArray()))
            {
                game.Run("click StartButton");
                game.PlayTurns(60, "== winner ==");
                Assert.Contains("== overworld ==", game.Run("click ContinueButton"));
            }
        }

        [Fact]
        public void EachCreditsButtonOpensItsLink()
        {
            // Each entry is a button suffix and an address without its scheme, separated by one
            // space.
            string[] links =
            {
                "ZenlebexTwitter twitter.com/example_developer", "ZenlebexWebsite developer.example/",
                "AltalixTwitter twitter.com/example_programmer", "AltalixWebsite programmer.example/",
                "IanTwitter twitter.com/example_designer", "IanWebsite designer.example/",
                "ShoeTwitter twitter.com/example_artist", "ShoeWebsite artist.example/",
                "EltatorTwitter twitter.com/example_composer", "EltatorWebsite www.google.com/"
            };
            using (var game = new Game())
            {
                foreach (string[] link in links.Select(l => l.Split(' ')))
                {
                    game.Run("click Click" + link[0]);
                    Assert.Equal("open url: http://" + link[1], LastPrinted(game));
                }
            }
        }
    }
}
