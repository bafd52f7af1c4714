using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The host's session from the title on, with a fixed seed and a PlayerPrefs file of its own.
    /// It keeps what the game printed (sounds, analytics, reports, URLs) and the last screen.
    /// </summary>
    public sealed class Game : IDisposable
    {
        private readonly StringWriter printed = new StringWriter();
        private readonly TextWriter console = Console.Out;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        private readonly int seed;

        public string Screen;

        /// <summary>
        /// Saved keys to start with: an int value is saved as an int, anything else as a string.
        /// </summary>
        public Game(params (string key, object value)[] saved) : this(1, saved)
        {
        }

        public Game(int seed, params (string key, object value)[] saved)
        {
            this.seed = seed;
            Directory.CreateDirectory(folder);
            var file = new Dictionary<string, Dictionary<string, object>> { { "ints", new Dictionary<string, object>() }, { "strings", new Dictionary<string, object>() } };
            foreach ((string key, object value) in saved)
            {
                file[value is int ? "ints" : "strings"][key] = value is int ? value : value.ToString();
            }
            File.WriteAllText(PrefsPath, JsonConvert.SerializeObject(file));
            Console.SetOut(printed);
            Restart();
        }

        public string PrefsPath
        {
            get { return Path.Combine(folder, "prefs.json"); }
        }

        /// <summary>
        /// What the stand-ins printed so far.
        /// </summary>
        public string Printed
        {
            get { return printed.ToString(); }
        }

        /// <summary>
        /// Starts the program again on the same PlayerPrefs file.
        /// </summary>
        public void Restart()
        {
            var session = new Session(seed, PrefsPath);
            Current = session;
            Screen = session.Show();
        }

        public Session Current { get; private set; }

        public string Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Screen = Current.Run(command);
            }
            return Screen;
        }

        /// <summary>
        /// The text of a shown label, or null.
        /// </summary>
        public string Label(string name)
        {
            Match match = Regex.Match(Screen, "^  " + Regex.Escape(name) + ": (.*?)\r?$", RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// The board's cards as shown: position and sprite name.
        /// </summary>
        public List<(float x, float y, string sprite)> Cards()
        {
            return Regex.Matches(Screen, @"^  Card\(Clone\) \(([-\d.]+), ([-\d.]+)\) (\S+)", RegexOptions.Multiline)
                .Select(m => (float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), m.Groups[3].Value))
                .ToList();
        }

        /// <summary>
        /// Plays turns in combat, each by tapping the first card shown (a swipe when the board is
        /// empty), until the screen contains the text or the turns run out. Returns the turns played.
        /// </summary>
        public int PlayTurns(int most, string until)
        {
            for (int turn = 1; turn <= most; turn++)
            {
                List<(float x, float y, string sprite)> cards = Cards();
                Run(cards.Count == 0 ? "swipe left" : FormattableString.Invariant($"tap {cards[0].x} {cards[0].y}"));
                if (Screen.Contains(until))
                {
                    return turn;
                }
            }
            return most;
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Directory.Delete(folder, true);
        }
    }
}
