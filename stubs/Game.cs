// Stand-in for the drawing game (namespace PPD) and its I2 Localization, which can't be had here: the screen,
// built in code, and the plain game work of the methods that ModConcealRole patches, so that what the mod
// changes shows against it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // A language's name, such as "English" or "Japanese".
        public static string CurrentLanguage { get; set; } = "English";
    }
}

namespace PPD
{
    public class ThemesMasterData
    {
        public class WordData
        {
            public string English { get; set; }
            public string Japanese { get; set; }
        }

        public class ThemeData
        {
            static readonly Random random = new Random();
            public List<WordData> Themes;

            public WordData GetRandomWord() => Themes[random.Next(Themes.Count)];
        }
    }

    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected SingletonMonoBehaviour()
        {
            Inst = this as T;
        }

        public static T Inst { get; private set; }
    }

    public class GamePlaySceneManager : SingletonMonoBehaviour<GamePlaySceneManager>
    {
        public ThemesMasterData.ThemeData SyncTheme;
    }

    public class GamePlaySceneNetworkManager : SingletonMonoBehaviour<GamePlaySceneNetworkManager>
    {
        public ThemesMasterData.WordData syncWord;
    }

    public class PPButton : Button
    {
    }

    // A request word board: RequestWordBoardUI, whose Back shows either the Word or the Question.
    public class WordBoard : MonoBehaviour
    {
        public TMP_Text word;
        public TMP_Text question;

        public void Show(bool showWord)
        {
            word.gameObject.SetActive(showWord);
            question.gameObject.SetActive(!showWord);
        }
    }

    public class DecideWordComponent : MonoBehaviour
    {
        public WordBoard commonWordBoard;

        // The artist is shown the round's word in the player's language.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessArtist()
        {
            var word = GamePlaySceneNetworkManager.Inst.syncWord;
            commonWordBoard.word.SetText(LocalizationManager.CurrentLanguage == "Japanese" ? word.Japanese : word.English);
            commonWordBoard.Show(true);
        }

        // The fake artist is only asked the question.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessFakeArtist() => commonWordBoard.Show(false);
    }

    public class GenerateImageComponent : MonoBehaviour
    {
        public WordBoard requestWordBoard;

        // Opens the image screen that the board stands on; the board repeats the word board of the role dealt.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnOpen()
        {
            var dealt = GetComponent<DecideWordComponent>().commonWordBoard;
            requestWordBoard.transform.parent.gameObject.SetActive(true);
            requestWordBoard.word.SetText(dealt.word.text);
            requestWordBoard.Show(dealt.word.gameObject.activeSelf);
        }
    }

    public static class GameScreen
    {
        // Builds the play screen for the round's word and the theme's words, in place of the last one built: the
        // object GamePlay, with the game's components, holds ThemeSet's word board and tips, the image screen 00_
        // (closed) with its board and the role info boxes, and the reset button.
        public static GameObject Build(ThemesMasterData.WordData word, IEnumerable<ThemesMasterData.WordData> theme)
        {
            var last = GameObject.Find("GamePlay");
            if (last != null)
                UnityEngine.Object.Destroy(last);
            var game = new GameObject("GamePlay");
            game.AddComponent<GamePlaySceneManager>().SyncTheme = new ThemesMasterData.ThemeData { Themes = theme.ToList() };
            game.AddComponent<GamePlaySceneNetworkManager>().syncWord = word;

            var request = Child(Child(game, "ThemeSet"), "RequestWordBoardUI");
            game.AddComponent<DecideWordComponent>().commonWordBoard = Board(request);
            Text(Child(Child(Child(request, "ThemeBoardUI_Tips", false), "Tip", false), "Text", false), "Draw it so that the others know it");

            var image = Child(game, "00_", false);
            game.AddComponent<GenerateImageComponent>().requestWordBoard = Board(Child(image, "RequestWordBoardUI"));
            Text(Child(Child(image, "InfoBox_Big_Artist"), "Text (TMP)"), "You are an artist: draw the word");
            Text(Child(Child(image, "InfoBox_Big_Fake"), "Text (TMP)"), "You are the fake artist: blend in");

            var reset = Child(game, "Common_Button_Reset Variant");
            reset.AddComponent<PPButton>();
            Text(Child(reset, "Text"), "Reset");
            return game;
        }

        static WordBoard Board(GameObject request)
        {
            var back = Child(request, "Back");
            var board = request.AddComponent<WordBoard>();
            board.word = Text(Child(back, "Word"), "");
            board.question = Text(Child(back, "Question"), "Who is the fake artist?");
            board.Show(false);
            return board;
        }

        static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var child = new GameObject(name);
            child.SetActive(active);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        static TMP_Text Text(GameObject owner, string text)
        {
            var comp = owner.AddComponent<TextMeshProUGUI>();
            comp.text = text;
            return comp;
        }
    }
}
