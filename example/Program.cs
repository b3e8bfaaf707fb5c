// The host's part for ModConcealRole: as BepInEx it creates the plugin and calls Load(), as the game it builds the
// screen with the theme's words from the arguments (each English:Japanese, the first the round's word), and as
// Unity it draws a frame after each command read from standard input and prints what the player sees.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using HarmonyLib;
using I2.Loc;
using ModApplyToggle;
using ModConcealRole;
using PPD;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Each argument splits on ':' into English and Japanese: "apple:りんご" gives apple and
            // りんご, "grape" gives grape and an empty Japanese, and any part after a second colon is
            // dropped.
            var words = args.Select(a => a.Split(':')).Select(p => new ThemesMasterData.WordData { English = p[0], Japanese = p.Length > 1 ? p[1] : "" }).ToArray();
            if (words.Length == 0)
            {
                Console.WriteLine("usage: example English:Japanese ... (the theme's words, the first the round's word)");
                // Exit code 2 is for a call with no words, 1 for a plugin that did not start, and
                // 0 for input read to its end.
                return 2;
            }

            // The screen is built only after the panel and the patches are in place, so the first
            // frame already draws the mod's panel.
            if (!LoadPlugin())
            {
                Console.WriteLine("The plugin did not start in 30 s.");
                return 1;
            }
            // The first word is the round's word, and it also stays in the theme, which is passed
            // with all the others.
            var game = GameScreen.Build(words[0], words);
            var decide = game.GetComponent<DecideWordComponent>();
            var generate = game.GetComponent<GenerateImageComponent>();
            Show(game, GUI.DrawFrame(null));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The line splits at most once: "click WordWolf OFF" gives the command click and
                // the argument "WordWolf OFF", a toggle's whole label.
                var command = line.Trim().Split(' ', 2);
                var arg = (command.Length > 1) ? command[1] : "";
                Console.WriteLine($"> {line}");
                switch (command[0])
                {
                    // A click does nothing here; its argument reaches DrawFrame below as the label
                    // to press.
                    case "click": break;
                    case "artist": decide.ProcessArtist(); break;
                    case "fake": decide.ProcessFakeArtist(); break;
                    case "open": generate.OnOpen(); break;
                    case "copy": GameObject.Find("Mod_WordCopy_Button")?.GetComponent<PPButton>().onClick.Invoke(); break;
                    case "lang": LocalizationManager.CurrentLanguage = arg; break;
                    // Any argument but "on", an empty one included, turns the switch off.
                    case "apply": ToggleUI.isApply = arg == "on"; break;
                    case "showui": ToggleUI.isShowUI = arg == "on"; break;
                    default: Console.WriteLine($"unknown command: {command[0]}"); break;
                }
                // Every line, an unknown command included, is followed by one frame and its
                // printout.
                Show(game, GUI.DrawFrame((command[0] == "click") ? arg : null));
            }
            return 0;
        }

        /// <summary>
        /// LoadPlugin waits until each of these has Harmony patch info, and the tests check that
        /// ModConcealRole owns a patch on each.
        /// </summary>
        public static readonly MethodBase[] Patched =
        {
            AccessTools.Method(typeof(DecideWordComponent), "ProcessArtist"),
            AccessTools.Method(typeof(DecideWordComponent), "ProcessFakeArtist"),
            AccessTools.Method(typeof(GenerateImageComponent), "OnOpen"),
        };

        // As BepInEx: creates the plugin, calls Load() and waits until its panel and its patches are in place.
        public static bool LoadPlugin()
        {
            new Plugin().Load();
            var clock = Stopwatch.StartNew();
            // GameObject.Find sees only objects active in the hierarchy, so an inactive panel
            // object also counts as not there.
            while (GameObject.Find("ConsealRollUI")?.GetComponent<ConsealRollUI>() == null || Patched.Any(m => Harmony.GetPatchInfo(m) == null))
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    return false;
                // Polling every 50 ms, the 30 s limit allows about 600 checks.
                Thread.Sleep(50);
            }
            return true;
        }

        static void Show(GameObject game, List<string> panel)
        {
            foreach (var drawn in panel)
                Console.WriteLine($"  panel: {drawn}");
            foreach (var board in new[] { "ThemeSet", "00_" })
            {
                var back = game.transform.Find(board + "/RequestWordBoardUI/Back");
                // The game's board starts with Question active and Word inactive, so Word is
                // printed only once something has activated it.
                var shown = back.Find("Word").gameObject.activeSelf ? "Word" : "Question";
                Console.WriteLine($"  {board} board: \"{back.Find("Word").GetComponent<TMP_Text>().text}\", {shown} shown");
            }
            foreach (var box in new[] { "InfoBox_Big_Artist", "InfoBox_Big_Fake" })
            {
                var text = game.transform.Find($"00_/{box}/Text (TMP)").GetComponent<TMP_Text>();
                Console.WriteLine($"  {box}: \"{text.text}\" {text.color}");
            }
            // The mod's copy button is looked for only under the image screen's board.
            if (game.transform.Find("00_/RequestWordBoardUI/Mod_WordCopy_Button") != null)
                Console.WriteLine("  button: WordCopy");
            Console.WriteLine($"  clipboard: \"{GUIUtility.systemCopyBuffer}\"");
        }
    }
}
