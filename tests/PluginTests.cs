// ModConcealRole's jobs as a player meets them: the plugin is loaded once as BepInEx loads it, and each test deals
// a round on a new screen of the game's stand-in. The tests share the plugin's static state, so they stay in one
// class, which xunit runs one test at a time.
using System.Threading;
using HarmonyLib;
using I2.Loc;
using ModApplyToggle;
using PPD;
using TMPro;
using UnityEngine;
using Xunit;

namespace ModConcealRole.Tests
{
    /// <summary>
    /// xunit builds this fixture once for PluginTests and hands the same instance to each test, so
    /// the plugin is loaded once.
    /// </summary>
    public class LoadedPlugin
    {
        public bool Started;

        // Loaded on a thread of its own with no synchronization context, as the host loads it on the engine's main thread.
        public LoadedPlugin()
        {
            // A new Thread is not a thread-pool thread, so the GameObjects the plugin creates pass
            // the stub's main-thread check; Join makes the constructor wait for the result.
            var main = new Thread(() => Started = Example.Program.LoadPlugin());
            main.Start();
            main.Join();
        }
    }

    public class PluginTests : IClassFixture<LoadedPlugin>
    {
        readonly LoadedPlugin plugin;
        static readonly ThemesMasterData.WordData Apple = Word("apple", "りんご");
        static readonly ThemesMasterData.WordData Pear = Word("pear", "なし");
        DecideWordComponent decide;
        GenerateImageComponent generate;

        public PluginTests(LoadedPlugin plugin)
        {
            this.plugin = plugin;
        }

        static ThemesMasterData.WordData Word(string english, string japanese)
        {
            return new ThemesMasterData.WordData { English = english, Japanese = japanese };
        }

        // A new screen for the round's word, apple, and the theme given, with the mod's switches set so.
        void NewRound(bool apply, bool streaming, bool wordWolf, string language, params ThemesMasterData.WordData[] theme)
        {
            // These switches are static and outlive a test, so each round sets all four rather
            // than rely on what an earlier test left.
            ToggleUI.isApply = apply;
            ConsealRollUI.isStreaming = streaming;
            ConsealRollUI.isWordWolf = wordWolf;
            LocalizationManager.CurrentLanguage = language;
            // Build destroys the last GamePlay object, so later Find calls see only this round's
            // screen.
            var game = GameScreen.Build(Apple, theme);
            decide = game.GetComponent<DecideWordComponent>();
            generate = game.GetComponent<GenerateImageComponent>();
        }

        static void AssertBoard(WordBoard board, string word, bool wordShown)
        {
            Assert.Equal(word, board.word.text);
            // Exactly one of Word and Question must be active: wordShown true expects Word on and
            // Question off.
            Assert.Equal(wordShown, board.word.gameObject.activeSelf);
            Assert.Equal(!wordShown, board.question.gameObject.activeSelf);
        }

        static string PressWordCopy()
        {
            // The buffer is cleared first, so a press that copies nothing yields an empty string,
            // not an earlier test's text.
            GUIUtility.systemCopyBuffer = "";
            // Find sees only objects active in the hierarchy, and the image screen 00_ is built
            // closed, so the button is found only after OnOpen has opened it; with no button this
            // throws.
            GameObject.Find("Mod_WordCopy_Button").GetComponent<PPButton>().onClick.Invoke();
            return GUIUtility.systemCopyBuffer;
        }

        [Fact]
        public void LoadAddsThePanelAndPatchesTheGame()
        {
            Assert.True(plugin.Started);
            Assert.NotNull(GameObject.Find("ConsealRollUI").GetComponent<ConsealRollUI>());
            foreach (var method in Example.Program.Patched)
                Assert.Contains("ModConcealRole", Harmony.GetPatchInfo(method).Owners);
        }

        [Fact]
        public void PanelDrawsBothTogglesAndTakesClicks()
        {
            ConsealRollUI.isStreaming = true;
            ConsealRollUI.isWordWolf = false;
            // DrawFrame returns only the repaint pass: the panel's area at 110,10, then each
            // toggle with its label and the colour for its state.
            Assert.Equal(new[] { "[box at 110,10]", "[x] Streaming ON RGBA(0.500, 1.000, 0.500, 1.000)", "[ ] WordWolf OFF RGBA(1.000, 0.375, 0.375, 1.000)" },
                GUI.DrawFrame(null));
            // Clicking "Streaming ON" flips it in the first pass, so the repaint already draws it
            // off, with the off colour.
            Assert.Equal(new[] { "[box at 110,10]", "[ ] Streaming OFF RGBA(1.000, 0.375, 0.375, 1.000)", "[ ] WordWolf OFF RGBA(1.000, 0.375, 0.375, 1.000)" },
                GUI.DrawFrame("Streaming ON"));
            GUI.DrawFrame("WordWolf OFF");
            Assert.True(ConsealRollUI.isWordWolf);
            Assert.False(ConsealRollUI.isStreaming);

            ToggleUI.isShowUI = false;
            // With isShowUI off, nothing is drawn and the click on "WordWolf ON" is not taken, so
            // isWordWolf stays true.
            Assert.Empty(GUI.DrawFrame("WordWolf ON"));
            Assert.True(ConsealRollUI.isWordWolf);
            ToggleUI.isShowUI = true;
        }

        [Fact]
        public void StreamingConcealsTheArtistsWordAndShowsTheTips()
        {
            NewRound(true, true, false, "English", Pear);
            decide.ProcessArtist();
            AssertBoard(decide.commonWordBoard, "?", false);
            // The tips were built inactive at every level, so this holds only after
            // ThemeBoardUI_Tips, Tip and Text have all been activated.
            Assert.True(decide.commonWordBoard.transform.Find("ThemeBoardUI_Tips/Tip/Text").gameObject.activeInHierarchy);

            // With isApply off, the game's own work comes through: the artist sees apple.
            ToggleUI.isApply = false;
            decide.ProcessArtist();
            AssertBoard(decide.commonWordBoard, "apple", true);
        }

        [Fact]
        public void StreamingDealsTheFakeArtistTheArtistsBoard()
        {
            NewRound(true, true, false, "English", Pear);
            decide.ProcessFakeArtist();
            AssertBoard(decide.commonWordBoard, "?", false);
            // Under streaming, the fake artist's board matches the artist's, "?" with the question
            // shown, and the copy button gives "?" too, while an artist's copy gives apple.
            generate.OnOpen();
            Assert.Equal("?", PressWordCopy());
        }

        [Fact]
        public void WordWolfGivesTheFakeArtistAnotherWordOfTheTheme()
        {
            // Each case has a one-word theme in Japanese: pear shows なし, grape with no Japanese
            // falls back to grape, and a theme word equal to apple, or only sharing its Japanese
            // りんご, gives "?".
            foreach (var (theme, shown) in new[] { (Pear, "なし"), (Word("grape", ""), "grape"), (Word("apple", "りんご"), "?"), (Word("an apple", "りんご"), "?") })
            {
                NewRound(true, false, true, "Japanese", theme);
                decide.ProcessFakeArtist();
                AssertBoard(decide.commonWordBoard, shown, true);
            }

            decide.ProcessArtist();
            AssertBoard(decide.commonWordBoard, "りんご", true);
        }

        [Fact]
        public void ImageScreenShowsTheQuestionTheButtonAndTheModsMessage()
        {
            NewRound(true, true, false, "English", Pear);
            decide.ProcessArtist();
            generate.OnOpen();
            // Under streaming, the image screen's board shows the question's text in the Word
            // slot, with Word active.
            AssertBoard(generate.requestWordBoard, "Who is the fake artist?", true);
            var button = generate.requestWordBoard.transform.Find("Mod_WordCopy_Button");
            Assert.Equal("WordCopy", button.Find("Text").GetComponent<TMP_Text>().text);
            var info = GameObject.Find("InfoBox_Big_Artist").transform.Find("Text (TMP)").GetComponent<TMP_Text>();
            Assert.Equal(Patch_GenerateImageComponentOnOpen.STREAM_MOD_MESSAGE, info.text);
            // The artist's info box takes the mod's streaming message and colour.
            Assert.Equal(new Color(0.9f, 0.3f, 0.3f, 1), info.color);

            ToggleUI.isApply = false;
            generate.OnOpen();
            Assert.Null(GameObject.Find("Mod_WordCopy_Button"));

            NewRound(true, false, true, "English", Pear);
            decide.ProcessFakeArtist();
            generate.OnOpen();
            // In word wolf, the fake artist's image screen shows the theme's other word, pear, and
            // the fake's info box shows the mod's word wolf message.
            AssertBoard(generate.requestWordBoard, "pear", true);
            Assert.Equal(Patch_GenerateImageComponentOnOpen.WORDWOLF_MOD_MESSAGE, GameObject.Find("InfoBox_Big_Fake").transform.Find("Text (TMP)").GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void WordCopyCopiesTheRoundsWord()
        {
            NewRound(true, true, false, "English", Pear);
            decide.ProcessArtist();
            generate.OnOpen();
            // The copy gives the round's word even while the artist's board shows "?".
            Assert.Equal("apple", PressWordCopy());
        }

        [Fact]
        public void ObjectComparerNeedsTwoObjectsWithEveryFieldEqual()
        {
            // null gives false, a different Japanese gives false, and a separate object with equal
            // English and Japanese gives true.
            Assert.False(ObjectComparer.CompareObjectsEqual(Apple, null));
            Assert.False(ObjectComparer.CompareObjectsEqual(Apple, Word("apple", "林檎")));
            Assert.True(ObjectComparer.CompareObjectsEqual(Apple, Word("apple", "りんご")));
        }

        [Fact]
        public void GetAddButtonWithoutItsBaseButtonAddsNone()
        {
            // A base button name that matches nothing yields null.
            Assert.Null(CopyAndCreateButton.GetAddButton("No such button", "WordCopy"));
        }
    }
}
