// The example host's session: it starts the engine stand-in at the title, turns typed commands into
// keys and touches, runs frames until the scripts' coroutines are done and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Drives the game from typed commands. Each input command is fed to the engine, then frames
    /// run until things settle, then the screen is rendered as text.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// The settle times are in game seconds. The swipe length is in screen units.
        /// </summary>
        private const float minSettle = 1f;
        private const float maxSettle = 30f;
        private const float afterCoroutines = 0.3f;
        private const float swipeLength = 200f;

        /// <summary>
        /// The keys are lowercase; Lookup lowercases the typed word, so "W" and "Up" work too.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
        {
            { "w", KeyCode.W }, { "a", KeyCode.A }, { "s", KeyCode.S }, { "d", KeyCode.D },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
            { "right", KeyCode.RightArrow }, { "escape", KeyCode.Escape }
        };

        /// <summary>
        /// The unit directions are scaled by swipeLength. On the 1920×1080 screen, "swipe left"
        /// starts at (960, 540) and moves (-200, 0).
        /// </summary>
        private static readonly Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>
        {
            { "up", new Vector2(0f, 1f) }, { "down", new Vector2(0f, -1f) },
            { "left", new Vector2(-1f, 0f) }, { "right", new Vector2(1f, 0f) }
        };

        /// <summary>
        /// The engine is reset before the random seed and screen size are set, and those come
        /// before the scenes are registered and the title loads. Settle runs last, so the first
        /// screen shown is already settled.
        /// </summary>
        public Session(int seed, string playerPrefsPath)
        {
            Engine.Reset(playerPrefsPath);
            UnityEngine.Random.InitState(seed);
            Screen.width = 1920;
            Screen.height = 1080;
            new Scenes().Register();
            Application.LoadLevel("title");
            Settle();
        }

        /// <summary>
        /// Program's read loop stops once this turns true.
        /// </summary>
        public bool Ended
        {
            get { return Engine.quitRequested; }
        }

        /// <summary>
        /// Carries out one command and returns the screen, or why the command could not be done.
        /// </summary>
        public string Run(string line)
        {
            // Splitting on spaces and tabs drops empty entries. A blank line returns an empty
            // string without running any frame.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            // Only CommandException is caught and its message returned as the answer. Any other
            // exception leaves Run.
            try
            {
                switch (words[0])
                {
                    case "key":
                        Engine.PressKey(Lookup(keys, Word(words, 1)));
                        break;
                    case "swipe":
                        // A swipe is a touch with no target object that starts at the screen
                        // centre.
                        var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
                        UICamera.Touch(null, middle, Lookup(directions, Word(words, 1)) * swipeLength, null);
                        break;
                    case "tap":
                        // tap takes world coordinates, not pixels. The camera turns them into a
                        // screen point, and the touch does not move.
                        UICamera.Touch(null, ScreenPoint(new Vector3(Number(words, 1), Number(words, 2), 0f)), Vector2.zero, null);
                        break;
                    case "click":
                        GameObject target = Find(Word(words, 1));
                        // A click touches the found object at its own screen point, with no
                        // movement.
                        UICamera.Touch(target, ScreenPoint(target.transform.position), Vector2.zero, null);
                        break;
                    case "drag":
                        GameObject from = Find(Word(words, 1));
                        GameObject to = Find(Word(words, 2));
                        Vector2 start = ScreenPoint(from.transform.position);
                        // The drag's movement is the target's screen point minus the start. From
                        // (960, 540) to a slot at (1160, 540), the movement is (200, 0), and the
                        // target object is passed along.
                        UICamera.Touch(from, start, ScreenPoint(to.transform.position) + -start, to);
                        break;
                    // wait runs frames for the given time without Settle and returns the screen at
                    // once.
                    case "wait":
                        RunFor(Number(words, 1));
                        return Show();
                    case "show":
                        return Show();
                    // quit returns "bye"; Program's loop then ends because Ended is true.
                    case "quit":
                        Application.Quit();
                        return "bye";
                    default:
                        return "unknown command '" + words[0] + "' (key, swipe, tap, click, drag, wait, show, quit)";
                }
            }
            catch (CommandException e)
            {
                return e.Message;
            }
            // Reached only after a key, swipe, tap, click or drag. The frames run first, so the
            // screen shows their result.
            Settle();
            return Engine.quitRequested ? Show() + Environment.NewLine + "(the game quit)" : Show();
        }

        /// <summary>
        /// Marks errors in the typed command, so Run can return them as text.
        /// </summary>
        private class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// index counts from the command word. A drag with one name fails with "'drag' needs 2
        /// argument(s)".
        /// </summary>
        private static string Word(string[] words, int index)
        {
            if (index >= words.Length)
            {
                throw new CommandException("'" + words[0] + "' needs " + index + " argument(s)");
            }
            return words[index];
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse whatever the machine's locale. words[index] is
        /// safe here, because Word has already checked the bound.
        /// </summary>
        private static float Number(string[] words, int index)
        {
            if (!float.TryParse(Word(words, index), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                throw new CommandException("not a number: " + words[index]);
            }
            return value;
        }

        /// <summary>
        /// The error lists the table's keys, for example the four directions for a bad swipe.
        /// </summary>
        private static T Lookup<T>(Dictionary<string, T> table, string word)
        {
            if (!table.TryGetValue(word.ToLowerInvariant(), out T value))
            {
                throw new CommandException("'" + word + "' is not one of: " + string.Join(", ", table.Keys));
            }
            return value;
        }

        /// <summary>
        /// The z value of the camera's screen point is dropped.
        /// </summary>
        private static Vector2 ScreenPoint(Vector3 world)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                throw new CommandException("no camera in this scene");
            }
            Vector3 point = camera.WorldToScreenPoint(world);
            return new Vector2(point.x, point.y);
        }

        /// <summary>
        /// A shown object by name, else by tag; a slot stands for the item in it.
        /// </summary>
        private static GameObject Find(string name)
        {
            // The name is tried before the tag, each among shown objects only, and the first match
            // in Engine.Objects order wins. After that, any found object with a child tagged Item
            // resolves to that child. So "click INV3" touches the item in slot 3, or the slot
            // itself if it is empty.
            GameObject found = Engine.Objects.FirstOrDefault(go => go.name == name && TabPanel.Shows(go)) ?? Engine.Objects.FirstOrDefault(go => go.CompareTag(name) && TabPanel.Shows(go));
            if (found == null)
            {
                throw new CommandException("nothing called '" + name + "' is shown");
            }
            foreach (Transform child in found.transform)
            {
                if (child.CompareTag("Item"))
                {
                    return child.gameObject;
                }
            }
            return found;
        }

        /// <summary>
        /// The loop stops early if the game quits. A wait of 0 runs no frame.
        /// </summary>
        private static void RunFor(float seconds)
        {
            for (float t = 0f; t < seconds && !Engine.quitRequested; t += Engine.frameTime)
            {
                Engine.Frame();
            }
        }

        /// <summary>
        /// Runs frames until no coroutine of the scripts has run for a moment (so the last label
        /// tweens end), for at least 1 s and at most 30 s of game time; a scene that loads meanwhile
        /// gets its own second.
        /// </summary>
        private static void Settle()
        {
            // until starts at 1 second. Each frame with a running coroutine pushes it to at least
            // 0.3 s later, and each level load to at least 1 s later. If coroutines last run at t
            // 2.0, settling stops near 2.3. maxSettle stops it at 30 regardless.
            float t = 0f;
            float until = minSettle;
            int loads = Engine.levelLoads;
            while (!Engine.quitRequested && t < maxSettle && t < until)
            {
                Engine.Frame();
                t += Engine.frameTime;
                if (loads != Engine.levelLoads)
                {
                    loads = Engine.levelLoads;
                    until = Math.Max(until, t + minSettle);
                }
                if (Engine.runningCoroutines > 0)
                {
                    until = Math.Max(until, t + afterCoroutines);
                }
            }
        }

        /// <summary>
        /// The scene name, the visible labels, the shown sprites (sorted top to bottom, then left to
        /// right), the animators' last triggers, the camera and the buttons.
        /// </summary>
        public string Show()
        {
            // Show is built from the objects that TabPanel.Shows accepts, so anything under a
            // hidden tab or inactive parent is left out.
            var text = new StringBuilder();
            text.AppendLine("== " + Application.loadedLevelName + " ==");
            List<GameObject> shown = Engine.Objects.Where(TabPanel.Shows).ToList();
            foreach (GameObject go in shown)
            {
                var label = go.GetComponent<UILabel>();
                // A label is printed only when it is enabled, its alpha is above 0, and its text
                // is not empty.
                if (label != null && label.enabled && label.alpha > 0f && label.text.Length > 0)
                {
                    text.AppendLine("  " + go.name + ": " + label.text);
                }
            }
            var sprites = new List<KeyValuePair<Vector3, string>>();
            foreach (GameObject go in shown)
            {
                var renderer = go.GetComponent<SpriteRenderer>();
                var uiSprite = go.GetComponent<UI2DSprite>();
                Sprite sprite;
                // When an object has both, an enabled SpriteRenderer takes precedence over the
                // UI2DSprite.
                if (renderer != null && renderer.enabled)
                {
                    sprite = renderer.sprite;
                }
                else if (uiSprite != null && uiSprite.enabled)
                {
                    sprite = uiSprite.sprite2D;
                }
                else
                {
                    continue;
                }
                Transform parent = go.transform.parent;
                // Each line reads parent/name, world position, then the sprite name, or "(none)"
                // when no sprite is set.
                string line = (parent == null ? "" : parent.name + "/") + go.name + " " + go.transform.position + " " + (sprite == null ? "(none)" : sprite.name);
                var animator = go.GetComponent<Animator>();
                if (animator != null && animator.lastTrigger != null)
                {
                    line += " [" + animator.lastTrigger + "]";
                }
                sprites.Add(new KeyValuePair<Vector3, string>(go.transform.position, line));
            }
            text.AppendLine("sprites:");
            // y is rounded to two decimals before the descending sort, so sprites on the same row
            // sort left to right by x.
            foreach (KeyValuePair<Vector3, string> sprite in sprites.OrderByDescending(s => Math.Round(s.Key.y, 2)).ThenBy(s => s.Key.x))
            {
                text.AppendLine("  " + sprite.Value);
            }
            Camera camera = Camera.main;
            if (camera != null)
            {
                text.AppendLine("camera: " + camera.transform.position + " size " + camera.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture));
            }
            var buttons = new List<string>();
            foreach (GameObject go in shown)
            {
                var button = go.GetComponent<UIButton>();
                var toggle = go.GetComponent<UIToggle>();
                // An enabled button is listed by name, and a toggle is listed with [on] or [off].
                // An object whose button is disabled and that has no toggle is left out.
                if (button != null && button.isEnabled)
                {
                    buttons.Add(go.name);
                }
                else if (toggle != null)
                {
                    buttons.Add(go.name + (toggle.value ? " [on]" : " [off]"));
                }
            }
            text.Append("buttons: " + string.Join(", ", buttons));
            return text.ToString();
        }
    }
}
