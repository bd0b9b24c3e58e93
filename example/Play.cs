// The console host's commands: start the game, taps, holds, drags, keys, waiting, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Play
    {
        /// <summary>
        /// Every command advances the engine in frames of this length, which is 1/60 of a second.
        /// </summary>
        public const float Step = 1f / 60f;
        public const string Commands = "screen, click NAME, hold NAME, release NAME, drag NAME DX DY, key KEY, wait SECONDS, quit";
        /// <summary>
        /// These count how many errors, URLs and interstitials Reports has already printed, so each
        /// one is printed only once.
        /// </summary>
        static int errorsSeen, urlsSeen, adsSeen;
        static bool quitSeen;

        /// <summary>Starts in S0_MainMenu with the PlayerPrefs of the named file (null: in memory).</summary>
        public static void Start(string prefsFile, int seed = 1, string logFile = null)
        {
            // Reset runs first, and the seed, prefs and log are then set on the fresh host before
            // any scene is built.
            EngineHost.Reset();
            EngineHost.Seed(seed);
            EngineHost.UsePrefsFile(prefsFile);
            EngineHost.UseLogFile(logFile);
            // Errors and URLs count from zero again. The interstitial count is read from
            // AdmobManager instead, so only interstitials shown after this start are reported.
            errorsSeen = urlsSeen = 0;
            adsSeen = AdmobManager.InterstitialsShown;
            quitSeen = false;
            // The scene builders must be registered before LoadScene can build MainMenu.
            Scenes.Register();
            EngineHost.LoadScene(global::Scenes.MainMenu);
            // One frame runs so that the loaded scene has been updated once before the first
            // Screen call.
            EngineHost.Frame(Step);
        }

        #region Commands
        /// <summary>Runs one typed command and returns what it did, then what the game reported.</summary>
        public static string Run(string line)
        {
            // Splitting with RemoveEmptyEntries collapses runs of spaces, so "click  Btn   Play"
            // gives the name "Btn Play".
            string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line returns an empty string and skips Reports, so anything the game
            // reported waits until the next command.
            if (p.Length == 0) return string.Empty;
            string name = p.Length > 1 ? string.Join(" ", p, 1, p.Length - 1) : null;
            string said;
            switch (p[0])
            {
                case "screen": said = Screen(); break;
                case "click": said = Said(name, Click(name), "clicked"); break;
                case "hold": said = Said(name, Hold(name), "held"); break;
                case "release": said = Said(name, Release(name), "released"); break;
                case "drag":
                    if (p.Length < 4) { said = "usage: drag NAME DX DY"; break; }
                    // For a drag, the last two words are DX and DY and everything between them and
                    // the verb is the name. For example, "drag Joystick Base 10 -5" gives the name
                    // "Joystick Base", dx 10 and dy -5.
                    name = string.Join(" ", p, 1, p.Length - 3);
                    said = Said(name, Drag(name, Num(p[p.Length - 2]), Num(p[p.Length - 1])), "dragged");
                    break;
                case "key":
                    // The key name is matched without regard to case. With no argument, name is
                    // null, TryParse fails, and the answer is "no key ".
                    said = Enum.TryParse(name, true, out KeyCode key) ? (Key(key) ? "pressed " + key : "") : "no key " + name;
                    break;
                // With no argument the wait is 1 second, and the reply echoes the text as typed,
                // for example "waited 2.5 s".
                case "wait": Wait(Num(name ?? "1")); said = "waited " + (name ?? "1") + " s"; break;
                // Quit leaves the game untouched; the host's input loop is what stops on it.
                case "quit": said = "bye"; break;
                default: said = "commands: " + Commands; break;
            }
            return said + Reports();
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way everywhere. A word that is not a
        /// number throws FormatException out of Run.
        /// </summary>
        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static string Said(string name, bool done, string verb) { return done ? verb + " " + name : name + " is not on screen"; }

        /// <summary>A tap: enter, down, up, click and exit, then one frame.</summary>
        public static bool Click(string name)
        {
            // GameObject.Find only returns active objects, so an inactive button is answered with
            // "is not on screen".
            if (GameObject.Find(name) == null) return false;
            EngineHost.PointerEnter(name);
            EngineHost.PointerDown(name);
            EngineHost.PointerUp(name);
            EngineHost.PointerClick(name);
            EngineHost.PointerExit(name);
            // The whole tap takes one frame, after all five pointer events have been sent.
            EngineHost.Frame(Step);
            return true;
        }

        /// <summary>Pointer enter and down; it stays held until Release.</summary>
        public static bool Hold(string name)
        {
            if (GameObject.Find(name) == null) return false;
            EngineHost.PointerEnter(name);
            EngineHost.PointerDown(name);
            EngineHost.Frame(Step);
            return true;
        }

        public static bool Release(string name)
        {
            // Release checks only the held state, not Find, so a held object that has since gone
            // inactive can still be released.
            if (!EngineHost.IsHeld(name)) return false;
            EngineHost.PointerUp(name);
            EngineHost.PointerExit(name);
            EngineHost.Frame(Step);
            return true;
        }

        /// <summary>Puts a pointer down (if not yet held) and drags it; it stays held until Release.</summary>
        public static bool Drag(string name, float dx, float dy)
        {
            if (GameObject.Find(name) == null) return false;
            // A second drag on an object that is already held carries on with the same press,
            // without a new enter or down.
            if (!EngineHost.IsHeld(name)) { EngineHost.PointerEnter(name); EngineHost.PointerDown(name); }
            EngineHost.Drag(name, new Vector2(dx, dy));
            EngineHost.Frame(Step);
            return true;
        }

        /// <summary>A key press: down for one frame, up the next.</summary>
        public static bool Key(KeyCode key)
        {
            // The key is down for one frame and up the next, so a press always costs two frames.
            EngineHost.SetKey(key, true);
            EngineHost.Frame(Step);
            EngineHost.SetKey(key, false);
            EngineHost.Frame(Step);
            return true;
        }

        /// <summary>
        /// The host is run for the given seconds, advanced in frames of Step.
        /// </summary>
        public static void Wait(float seconds) { EngineHost.Run(seconds, Step); }

        /// <summary>What the game reported since the last command: script errors, URLs, interstitials and quitting.</summary>
        static string Reports()
        {
            var sb = new StringBuilder();
            // Only the first line of each error is printed, so stack traces are dropped.
            for (; errorsSeen < EngineHost.Errors.Count; errorsSeen++) sb.Append("\n! script error: ").Append(EngineHost.Errors[errorsSeen].Split('\n')[0]);
            for (; urlsSeen < EngineHost.OpenedUrls.Count; urlsSeen++) sb.Append("\n> opened ").Append(EngineHost.OpenedUrls[urlsSeen]);
            for (; adsSeen < AdmobManager.InterstitialsShown; adsSeen++) sb.Append("\n> interstitial shown");
            // The quit notice is printed once, even though QuitRequested stays set.
            if (EngineHost.QuitRequested && !quitSeen) { quitSeen = true; sb.Append("\n> the game quit"); }
            return sb.ToString();
        }
        #endregion

        #region Screen
        /// <summary>The active scene, each visible UI object with its text, value, fill or state, and the world.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            GameObject canvas = GameObject.FindGameObjectWithTag(Tags.Canvas);
            // Only the canvas's children are listed, starting at depth 1, which is two spaces of
            // indent.
            if (canvas != null) foreach (Transform child in canvas.transform) Describe(child, 1, sb);
            // FindGameObjectWithTag finds only active objects, so a deactivated player is reached
            // through SceneManager.Player and is then reported as "down".
            GameObject player = GameObject.FindGameObjectWithTag(Tags.Player) ?? (global::SceneManager.Instance ? global::SceneManager.Instance.Player : null);
            if (player != null)
            {
                // The checks run in order: down, then driving, then aiming, then on foot. A player
                // who is both driving and aiming is reported as driving.
                string state = !player.activeInHierarchy ? "down" : global::SceneManager.Instance.IsPlayerDriving ? "driving " + PlayerManager.Instance.CurrentVehicle.name
                    : global::SceneManager.Instance.IsPlayerAiming ? "aiming" : "on foot";
                sb.Append("\nworld: player ").Append(Vec(player.transform.position)).Append(' ').Append(state)
                  .Append(", health ").Append(player.GetComponent<DamageHandler>().CurrentHealth)
                  .Append(", bank $ ").Append(PlayerPrefs.GetInt(Names.MoneyInBank));
                // The mission part is added only when a MissionManager exists.
                if (MissionManager.Instance)
                {
                    GameObject target = global::SceneManager.Instance.DirectionalArrowScript.Target;
                    sb.Append(", mission ").Append(MissionManager.Instance.MissionId)
                      .Append(global::SceneManager.Instance.IsMissionStarted ? " started" : " not started")
                      .Append(", arrow ").Append(target ? "-> " + target.name : "hidden");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each coordinate is printed with one decimal in the invariant culture, so (12.34, 0, -5)
        /// prints as "(12.3, 0.0, -5.0)".
        /// </summary>
        static string Vec(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z); }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append('\n').Append(' ', depth * 2).Append(t.name);
            var inv = CultureInfo.InvariantCulture;
            // A Text is shown only when it is enabled and not empty.
            if (t.GetComponent<Text>() is Text text && text.enabled && text.text.Length > 0) sb.Append(" \"").Append(text.text).Append('"');
            if (t.GetComponent<Image>() is Image img)
            {
                // Fill, alpha and scale are printed only when they differ from 1, so an untouched
                // image shows just its name. Scale is read only on objects that have an Image.
                if (img.fillAmount != 1) sb.Append(" fill ").Append(img.fillAmount.ToString("0.00", inv));
                if (img.color.a != 1) sb.Append(" alpha ").Append(img.color.a.ToString("0.00", inv));
                if (t.localScale.x != 1) sb.Append(" scale ").Append(t.localScale.x.ToString("0.00", inv));
            }
            if (t.GetComponent<RawImage>() is RawImage raw && raw.texture != null) sb.Append(" [").Append(raw.texture.name).Append(']');
            if (t.GetComponent<Slider>() is Slider slider) sb.Append(" value ").Append(slider.value.ToString("0.00", inv));
            if (t.GetComponent<Toggle>() is Toggle toggle) sb.Append(toggle.isOn ? " on" : " off");
            // Slider and Toggle are Selectables, so a locked slider shows both its value and
            // "(locked)".
            if (t.GetComponent<Selectable>() is Selectable s && !s.interactable) sb.Append(" (locked)");
            foreach (Transform child in t) Describe(child, depth + 1, sb);
        }
        #endregion
    }
}
