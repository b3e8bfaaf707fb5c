/*
 * Adds an in-game IMGUI panel with Streaming and WordWolf toggles, and uses Harmony patches on
 * DecideWordComponent and GenerateImageComponent to change what the word board shows once
 * ToggleUI.isApply is set. ProcessFakeArtist is redirected into ProcessArtist. A re-entrant call
 * makes ProcessArtist's original body run once per external call, while its prefix snapshots the
 * toggle states into static mode flags. ProcessArtist's postfix then hides the word behind the
 * question (streaming) or swaps in a different random word (WordWolf, fake-artist path only). The
 * OnOpen postfix reads those same static flags to restyle the drawing screen, add a clipboard copy
 * button and rewrite the role info text, so it depends on ProcessArtist having run first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.Injection;
using ModApplyToggle;
using PPD;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static ModApplyToggle.ToggleUI;

namespace ModConcealRole
{
    [BepInPlugin("ModConcealRole", "ModConcealRole", "1.0.0")]
    public class Plugin : BasePlugin
    {
        /// <summary>
        /// Static logger that the other classes log through; it is null until Load assigns it, and
        /// "new" hides the inherited instance Log.
        /// </summary>
        public static new BepInEx.Logging.ManualLogSource Log;


        /// <summary>
        /// Creates the UI component after a blocking 1.1 s wait, then schedules Harmony patching
        /// about 3.3 s later without blocking. For those first seconds the toggles exist but no
        /// game method is patched yet.
        /// </summary>
        public override void Load()
        {
            Log = base.Log;
            Log.LogInfo("Plugin ModConcealRole is loaded!");
            AddUIComponentDelayed();
            PatchDelay();
        }

        /// <summary>
        /// Load returns at the first await, and the patching continues on its own once the delay
        /// has passed.
        /// </summary>
        private async void PatchDelay()
        {
            await Task.Delay(3300);
            var harmony = new Harmony("ModConcealRole");
            harmony.PatchAll();
            Log.LogInfo("Harmony patching complete.");
        }

        /// <summary>
        /// Task.Delay(...).Wait() blocks the loading thread for 1.1 s before the panel object is
        /// made.
        /// </summary>
        private void AddUIComponentDelayed()
        {
            Task.Delay(1100).Wait();

            GameObject go = new GameObject("ConsealRollUI");


            // The injected type must be registered with the IL2CPP runtime before
            // AddComponent<ConsealRollUI> can attach it, so these two lines must keep this order.
            ClassInjector.RegisterTypeInIl2Cpp<ConsealRollUI>();
            go.AddComponent<ConsealRollUI>();
            // DontDestroyOnLoad keeps the panel object, and its drawing, alive across scene
            // changes.
            UnityEngine.Object.DontDestroyOnLoad(go);
        }



    }


    //////////////////


    public class ConsealRollUI : MonoBehaviour
    {
        /// <summary>
        /// Live toggle states. Streaming starts on and WordWolf off; the patches read them only
        /// when a round's ProcessArtist or ProcessFakeArtist runs.
        /// </summary>
        public static bool isStreaming = true;
        public static bool isWordWolf = false;
        /// <summary>
        /// Label tint: green while a toggle is on, red while it is off.
        /// </summary>
        static Color onColor = new Color(0.5f, 1f, 0.5f);
        static Color offColor = new Color(1f, 0.375f, 0.375f);
        const string onStreamingStr = "Streaming ON";
        const string offStreamingStr = "Streaming OFF";
        const string onWordWolfStr = "WordWolf ON";
        const string offWordWolfStr = "WordWolf OFF";

        /// <summary>
        /// Drawn on every IMGUI event while ToggleUI.isShowUI is true. Each Toggle call returns the
        /// possibly clicked state, which is written straight back to the static field so the
        /// patches see it.
        /// </summary>
        void OnGUI()
        {
            if (!ToggleUI.isShowUI) return;

            // UIの位置を設定 (x, y, width, height)
            GUILayout.BeginArea(new Rect(110, 10, 115, 50), GUI.skin.box);

            GUI.contentColor = (isStreaming) ? onColor : offColor;
            isStreaming = GUILayout.Toggle(isStreaming, (isStreaming) ? onStreamingStr : offStreamingStr);
            GUI.contentColor = Color.white;

            GUI.contentColor = (isWordWolf) ? onColor : offColor;
            isWordWolf = GUILayout.Toggle(isWordWolf, (isWordWolf) ? onWordWolfStr : offWordWolfStr);
            // GUI.contentColor is global IMGUI state, so the final reset to white keeps the tint
            // from spreading to GUI drawn later in the frame.
            GUI.contentColor = Color.white;

            GUILayout.EndArea();
        }

    }


    /// <summary>
    /// Helpers for cloning an existing UI button and for walking Transform hierarchies by name.
    /// </summary>
    public static class CopyAndCreateButton
    {

        /// <summary>
        /// Clones the first GameObject named baseButtonName, reparents it, relabels every TMP_Text
        /// below it with buttonText and clears its click handlers. It returns null when no object
        /// has that name, and the caller attaches its own listener afterwards.
        /// </summary>
        public static GameObject GetAddButton(string baseButtonName, string buttonText = "", RectTransformInfo? rectTransFormInfo = null, Transform parent = null,
            bool isFollowParent = true)
        {
            GameObject tmpButtonObj = null;
            // Passing false excludes inactive objects, so this first pass only sees active scene
            // objects. The Resources pass below also covers inactive objects and loaded assets,
            // such as prefabs.
            GameObject[] allObjects = GameObject.FindObjectsOfType<GameObject>(false);
            // Find
            foreach (var obj in allObjects)
                if (obj.name == baseButtonName)
                {
                    tmpButtonObj = obj;
                    break;
                }

            //Resources
            if (tmpButtonObj == null)
            {
                allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
                foreach (var obj in allObjects)
                    if (obj.name == baseButtonName)
                    {
                        tmpButtonObj = obj;
                        break;
                    }
                if (tmpButtonObj == null)
                {
                    Plugin.Log.LogInfo($"Checked All objects, No AddButton");
                    return null;
                }
                else
                {
                    Plugin.Log.LogInfo($"Get originalButton {baseButtonName} Resources.Find");
                }
            }


            // For buttonText "WordCopy" this gives "Mod_WordCopy_Button". With empty text it uses
            // the current millisecond padded to six digits; for example, 42 gives
            // "Mod_000042_Button".
            string tmpName = (buttonText.Length > 0) ? $"Mod_{buttonText}_Button" : $"Mod_{DateTime.Now.Millisecond:D6}_Button";


            GameObject addButtonObj = GameObject.Instantiate<GameObject>(tmpButtonObj);
            addButtonObj.name = tmpName;
            // isFollowParent is passed as worldPositionStays. True keeps the clone's world
            // position, while false keeps its local values so it lands relative to the new parent.
            if (parent == null)
                addButtonObj.transform.SetParent(null, isFollowParent);
            else
                addButtonObj.transform.SetParent(parent, isFollowParent);

            // Only descendants are relabelled; a TMP_Text on the clone's root object itself is
            // left as it is.
            SetGameObjectTextInHierarchy(addButtonObj, 0, buttonText);
            var addButton = addButtonObj.GetComponent<PPButton>();
            // A fresh UnityEvent replaces the copied onClick, dropping the listeners carried over
            // from the source button.
            addButton.onClick = new UnityEvent();


            // Skipped when no layout is given, leaving the RectTransform values copied from the
            // source.
            if (rectTransFormInfo != null)
            {
                var rectTransform = addButtonObj.GetComponent<RectTransform>();
                if (rectTransform == null)
                    rectTransform = addButtonObj.AddComponent<RectTransform>();
                rectTransform.anchoredPosition = rectTransFormInfo.Value.anchoredPosition;
                rectTransform.sizeDelta = rectTransFormInfo.Value.sizeDelta;
                rectTransform.pivot = rectTransFormInfo.Value.pivot;
                rectTransform.localScale = rectTransFormInfo.Value.localScale;
                // localPosition is assigned last, so it overrides the position that
                // anchoredPosition set just above.
                rectTransform.localPosition = rectTransFormInfo.Value.localPosition;
            }
            return addButtonObj;
        }



        // Button Fix
        public static void SetGameObjectTextInHierarchy(GameObject root, int indent = 0, string text = "", string addComment = "")
        {
            // Depth-first walk over every descendant of root, overwriting the m_text field of each
            // TMP_Text found with text. Recursion also continues below children that carry text,
            // so nested labels are all replaced.
            if (root == null) return;

            for (int i = 0; i < root.transform.GetChildCount(); i++)
            {
                if (root.transform.GetChild(i) != null && root.transform.GetChild(i).gameObject != null)
                {
                    TMP_Text childText = root.transform.GetChild(i).gameObject.GetComponent<TMP_Text>();
                    if (childText != null)
                    {
                        string oldText = childText.m_text.Trim();
                        childText.m_text = text;
                        SetGameObjectTextInHierarchy(root.transform.GetChild(i).gameObject, indent + 1, text, "from " + oldText + " to " + text);
                    }
                    else
                        SetGameObjectTextInHierarchy(root.transform.GetChild(i).gameObject, indent + 1, text);
                }
            }
        }

        /// <summary>
        /// Pre-order depth-first search: each child's name is checked before its subtree, and the
        /// first match wins. The parent itself is never compared, and null means no descendant has
        /// that name.
        /// </summary>
        public static Transform FindDeepChild(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                    return child;

                Transform found = FindDeepChild(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        //hideの子を表示する関数
        public static void ActivateAllDescendants(Transform parentTransform)
        {
            // Activates parentTransform's own GameObject and then every descendant; a null
            // transform is simply ignored.
            if (parentTransform == null)
            {
                return;
            }

            if (parentTransform.gameObject != null)
            {
                if (!parentTransform.gameObject.activeSelf)
                {
                    parentTransform.gameObject.SetActive(true);
                }
            }
            else
            {
                Plugin.Log.LogError($"ActivateAllDescendants: {parentTransform.name} has a null GameObject reference.");
                return;
            }

            for (int i = 0; i < parentTransform.childCount; i++)
            {
                Transform childTransform = parentTransform.GetChild(i);
                if (childTransform != null && childTransform.gameObject != null)
                {
                    if (!childTransform.gameObject.activeSelf)
                    {
                        childTransform.gameObject.SetActive(true);
                    }

                    // The recursive call continues into the child's subtree, so the whole branch
                    // below the root ends up with activeSelf true.
                    ActivateAllDescendants(childTransform);
                }
                else
                {
                    Plugin.Log.LogWarning($"ActivateAllDescendants: Child at index {i} under {parentTransform.name} is null or has a null GameObject.");
                }
            }
        }


    }


    /////////////////////////////////////////////////////


    [HarmonyPatch(typeof(DecideWordComponent))]
    [HarmonyPatch(nameof(DecideWordComponent.ProcessFakeArtist))]
    public static class Patch_ProcessFakeArtist
    {
        /// <summary>
        /// True when the current round reached ProcessArtist through the fake-artist redirect.
        /// ProcessArtist's prefix clears it when the game calls ProcessArtist directly, and both
        /// postfixes use it to tell the fake artist apart.
        /// </summary>
        public static bool isCalled = false;
        /// <summary>
        /// The mode flags are cleared on every call, before any check, so nothing carries over from
        /// an earlier round. When the mod applies and either toggle is on, the fake artist is sent
        /// down ProcessArtist instead, and the original ProcessFakeArtist is skipped.
        /// </summary>
        public static bool Prefix(DecideWordComponent __instance)
        {
            Patch_ProcessArtist.streamMode = false;
            Patch_ProcessArtist.wordWolfMode = false;

            if (!ToggleUI.isApply || !(ConsealRollUI.isStreaming || ConsealRollUI.isWordWolf)) return true;
            try
            {
                // Setting itSelfCalled to false before the call makes ProcessArtist's prefix take
                // its pass-through branch, so the original body runs once and the postfix sees
                // CallCount 1 with isCalled true.
                isCalled = true;
                Patch_ProcessArtist.itSelfCalled = false;
                Patch_ProcessArtist.CallCount = 0;
                __instance.ProcessArtist();
                return false;
            }
            catch (Exception e)
            {
                // On any exception, the original ProcessFakeArtist is allowed to run.
                Plugin.Log.LogError($"ProcessFakeArtist_Prefix: {e.Message}");
                return true;
            }
        }

    }
    /// <summary>
    /// Wraps ProcessArtist so that its original runs once per game call while the prefix snapshots
    /// the toggles; the postfix then rewrites the word board for streaming or WordWolf.
    /// </summary>
    [HarmonyPatch(typeof(DecideWordComponent))]
    [HarmonyPatch(nameof(DecideWordComponent.ProcessArtist))]
    public static class Patch_ProcessArtist
    {
        /// <summary>
        /// True means the next ProcessArtist call comes from the game; false means one of these
        /// patches made the call and the original should run.
        /// </summary>
        public static bool itSelfCalled = true;
        /// <summary>
        /// Per-round snapshots of the UI toggles, set only in the prefix's pass-through branch. The
        /// OnOpen postfix reads these rather than the live toggles.
        /// </summary>
        public static bool streamMode = false;
        public static bool wordWolfMode = false;
        /// <summary>
        /// The text the copy button puts on the clipboard: the round's word, a substitute word in
        /// WordWolf, or "?".
        /// </summary>
        public static string OriginalWord = "?";
        /// <summary>
        /// Counts postfix runs since the last reset; only the first run does any work.
        /// </summary>
        public static int CallCount = 0;

        /// <summary>
        /// Trace of a game call: itSelfCalled is true, so the prefix clears isCalled and CallCount,
        /// sets itSelfCalled to false and calls ProcessArtist again. That nested prefix copies the
        /// toggles into the mode flags, sets itSelfCalled back to true and lets the original run.
        /// The outer prefix then returns false, so the original body executes once in total.
        /// </summary>
        public static bool Prefix(DecideWordComponent __instance)
        {
            streamMode = false;
            wordWolfMode = false;

            if (itSelfCalled)
            {
                Patch_ProcessFakeArtist.isCalled = false;
                CallCount = 0;
                itSelfCalled = false;
                __instance.ProcessArtist();
                return false;
            }
            else
            {
                streamMode = ConsealRollUI.isStreaming;
                wordWolfMode = ConsealRollUI.isWordWolf;
                itSelfCalled = true;
                return true;
            }
        }

        /// <summary>
        /// Harmony runs postfixes even when a prefix skipped the original, so a game call runs this
        /// twice. The nested call brings CallCount to 1 and does the work; the outer call brings it
        /// to 2 and returns at once. On the fake-artist path only the nested call happens.
        /// </summary>
        public static void Postfix(DecideWordComponent __instance)
        {
            CallCount++;


            //大量に表示されるキャンセル
            if (CallCount > 1) return;



            // Streaming applies to every player, while WordWolf applies only when this call came
            // through the fake-artist redirect.
            if (!ToggleUI.isApply || !(streamMode || (Patch_ProcessFakeArtist.isCalled && wordWolfMode))) return;

            // 文字画面（レポート）

            try
            {
                // The real word is captured before any lookup, so the copy button has it even if
                // the board search below stops early.
                OriginalWord = __instance.commonWordBoard.word.text;

                // ゲーム終了後のreqestWordBoardを探す
                var themeSetObj = GameObject.Find("ThemeSet");
                // GameObject.Find returns only an active ThemeSet, while the Transform.Find calls
                // search direct children by name, inactive ones included. Each missing piece is
                // logged and ends the postfix.
                if (themeSetObj == null)
                {
                    Plugin.Log.LogInfo($"no themeSetObj");
                    return;
                }
                var requestWordBoardUITrn = themeSetObj.transform.Find("RequestWordBoardUI");
                if (requestWordBoardUITrn == null)
                {
                    Plugin.Log.LogInfo($"no   requestWordBoardUITrn");
                    return;
                }
                var backTrn = requestWordBoardUITrn.Find("Back");
                if (backTrn == null)
                {
                    Plugin.Log.LogInfo($"no  backTrn");
                    return;
                }
                var wordTrn = backTrn.gameObject.transform.Find("Word");
                if (wordTrn == null)
                {
                    Plugin.Log.LogInfo($"no wordTrn");
                    return;
                }
                var wordTextComp = wordTrn.gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (wordTextComp == null)
                {
                    Plugin.Log.LogInfo($"no  wordTextComp");
                    return;
                }

                var questionTrn = backTrn.Find("Question");
                if (questionTrn == null)
                {
                    Plugin.Log.LogInfo($"no questionTrn");
                    return;
                }



                // WordWolf Setting Processを通る場合だけ
                if (Patch_ProcessFakeArtist.isCalled && wordWolfMode)
                {
                    // syncWord is the word shared this round; a different word from the same theme
                    // is put on the fake artist's board instead.
                    var syncWord = GamePlaySceneNetworkManager.Inst.syncWord;
                    var syncTheme = SingletonMonoBehaviour<GamePlaySceneManager>.Inst.SyncTheme;

                    OriginalWord = "?";
                    // Makes up to Themes.Count random draws and takes the first word that differs
                    // from syncWord both field by field and in its localized text, and whose text
                    // is not blank. If every draw fails, OriginalWord stays "?". For example, with
                    // 3 themes and draws A (equal to syncWord), B (same localized text) and C
                    // (different), C is chosen on the third draw.
                    for (int i = 0; i < syncTheme.Themes.Count; i++)
                    {
                        var word = syncTheme.GetRandomWord();
                        if (!ObjectComparer.CompareObjectsEqual(syncWord, word))
                        {
                            string localized = GetLocalizedWord(word, I2.Loc.LocalizationManager.CurrentLanguage);
                            // localized is null only when the English fallback itself is null.
                            if (localized == null) continue;

                            if ((GetLocalizedWord(syncWord, I2.Loc.LocalizationManager.CurrentLanguage) != localized) && localized.Trim().Length > 0)
                            {
                                OriginalWord = GetLocalizedWord(word, I2.Loc.LocalizationManager.CurrentLanguage);
                                break;
                            }

                        }
                    }
                    wordTextComp.SetText(OriginalWord);

                    wordTrn.gameObject.SetActive(true);
                    questionTrn.gameObject.SetActive(false);
                }

                // Stream mode setting
                if (streamMode)
                {
                    // This runs after the WordWolf block, so with both modes on, the board ends up
                    // hidden behind the question while OriginalWord keeps the substitute word for
                    // the copy button.
                    wordTextComp.SetText("?");
                    wordTrn.gameObject.SetActive(false);
                    questionTrn.gameObject.SetActive(true);
                    // streaming wolfの場合、お題を非表示
                    // 指示文を表示
                    if (Patch_ProcessFakeArtist.isCalled && !wordWolfMode) OriginalWord = "?";

                    // 通常リストの場合のみ
                    if (!Patch_ProcessFakeArtist.isCalled)
                    {
                        // tipshのhideをすべて表示
                        Transform themeBoardUI_TipsTrn = null;
                        // On the normal path only, the first direct child named ThemeBoardUI_Tips
                        // is located and every hidden descendant of it is switched on.
                        for (int i = 0; i < requestWordBoardUITrn.childCount; i++)
                        {
                            if ("ThemeBoardUI_Tips" == requestWordBoardUITrn.GetChild(i).name)
                            {
                                themeBoardUI_TipsTrn = requestWordBoardUITrn.GetChild(i);
                                break;
                            }
                        }

                        if (themeBoardUI_TipsTrn == null)
                        {
                            Plugin.Log.LogInfo($"no themeBoardUI_TipsTrn");
                            return;
                        }
                        CopyAndCreateButton.ActivateAllDescendants(themeBoardUI_TipsTrn);
                    }
                }

            }
            catch (Exception e)
            {
                Plugin.Log.LogError($"ProcessArtist_Postfix: {e.Message}");
            }


        }

        /// <summary>
        /// Reads the WordData property whose name equals lang by reflection; for example, lang
        /// "English" reads wordData.English. A language with no matching property, or with a null
        /// or empty value, falls back to English, and the name match is case-sensitive.
        /// </summary>
        public static string GetLocalizedWord(ThemesMasterData.WordData wordData, string lang)
        {
            // プロパティ名を動的に取得
            var propInfo = typeof(ThemesMasterData.WordData).GetProperty(lang);
            if (propInfo != null)
            {
                // プロパティの値を取得
                var value = propInfo.GetValue(wordData) as string;
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            // 万が一見つからなければ英語を返す
            return wordData.English;
        }



    }


    public static class ObjectComparer
    {
        /// <summary>
        /// Compares every public and non-public instance field that typeof(T) reports, using each
        /// value's Equals. It returns false when either argument is null, even when both are.
        /// </summary>
        public static bool CompareObjectsEqual<T>(T objA, T objB)
        {
            if (objA == null || objB == null) return false;
            Type type = typeof(T);
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public |
                                           System.Reflection.BindingFlags.NonPublic |
                                           System.Reflection.BindingFlags.Instance);

            // The loop does not stop at the first difference; it reads every field, and any one
            // differing pair makes the result false. For example, fields (1, "a") against (1, "b")
            // gives true, then false, so the result is false.
            bool areEqual = true;

            foreach (var field in fields)
            {
                object valueA = field.GetValue(objA);
                object valueB = field.GetValue(objB);

                // Two values count as equal when both are null, or when both are non-null and
                // Equals holds; boxed value types therefore compare by value.
                bool isEqual = (valueA == null && valueB == null) ||
                               (valueA != null && valueB != null && valueA.Equals(valueB));

                if (!isEqual)
                    areEqual = false;
            }

            return areEqual;
        }
    }


    /// <summary>
    /// Adjusts the drawing screen when GenerateImageComponent opens, using the mode flags that
    /// ProcessArtist stored for the current round.
    /// </summary>
    [HarmonyPatch(typeof(GenerateImageComponent))]
    [HarmonyPatch(nameof(GenerateImageComponent.OnOpen))]
    public static class Patch_GenerateImageComponentOnOpen
    {
        /// <summary>
        /// When neither mode is active for this round, any copy button left from an earlier round
        /// is destroyed and the method returns. Otherwise it edits the RequestWordBoardUI found
        /// under the active "00_" object.
        /// </summary>
        public static void Postfix()
        {
            if (!ToggleUI.isApply || !(Patch_ProcessArtist.streamMode || (Patch_ProcessFakeArtist.isCalled && Patch_ProcessArtist.wordWolfMode)))
            {
                if (wordButton != null)
                {
                    try
                    {
                        UnityEngine.Object.Destroy(wordButton);
                    }
                    catch (Exception e)
                    {
                        Plugin.Log.LogError($"GenerateImageComponentOnOpen_Postfix destroy wordButton: {e.Message}");
                    }
                    wordButton = null;
                }
                return;
            }

            try
            {
                // 文字画面（レポート）
                var requestWordBoardUIObj = GameObject.Find("00_")?.transform.Find("RequestWordBoardUI")?.gameObject;
                // Each failed lookup is logged and ends the postfix, and changes already made stay
                // in place.
                if (requestWordBoardUIObj == null)
                {
                    Plugin.Log.LogInfo($"no requestWordBoardUIObj");
                    return;
                }
                var backObj = requestWordBoardUIObj.transform.Find("Back")?.gameObject;
                if (backObj == null)
                {
                    Plugin.Log.LogInfo($"no backObj");
                    return;
                }
                var wordObj = backObj.transform.Find("Word").gameObject;
                if (wordObj == null)
                {
                    Plugin.Log.LogInfo($"no wordObj");
                    return;
                }
                var textComp = wordObj.GetComponent<TMPro.TextMeshProUGUI>();
                if (textComp == null)
                {
                    Plugin.Log.LogInfo($"no textComp");
                    return;
                }
                var questionObj = backObj.transform.Find("Question").gameObject;
                if (questionObj == null)
                {
                    Plugin.Log.LogInfo($"no questionObj");
                    return;
                }


                // In WordWolf mode, the fake artist sees the substitute word chosen in
                // ProcessArtist's postfix.
                if (Patch_ProcessFakeArtist.isCalled && Patch_ProcessArtist.wordWolfMode)
                {
                    Plugin.Log.LogInfo($"WordWolfMode wolf setting");
                    textComp.SetText(Patch_ProcessArtist.OriginalWord);
                    wordObj.SetActive(true);
                    questionObj.SetActive(false);

                }


                // In streaming mode, the Word text takes over the Question's text and replaces it
                // on screen, so the word itself is not shown here. With both modes on, this
                // overrides the WordWolf display above.
                if (Patch_ProcessArtist.streamMode)
                {
                    Plugin.Log.LogInfo($"StreamMode setting");
                    var questionComp = questionObj.GetComponent<TMPro.TextMeshProUGUI>();
                    if (questionComp == null)
                    {
                        Plugin.Log.LogInfo($"no questionComp");
                        return;
                    }

                    textComp.SetText(questionComp.text);
                    wordObj.SetActive(true);
                    questionObj.SetActive(false);

                    // Any earlier button is destroyed so that each opening gets one newly wired
                    // copy button; the null check below then always passes.
                    if (wordButton != null)
                    {
                        try
                        {
                            UnityEngine.Object.Destroy(wordButton);
                        }
                        catch (Exception e)
                        {
                            Plugin.Log.LogError($"GenerateImageComponentOnOpen_Postfix destroy wordButton: {e.Message}");
                        }
                        wordButton = null;
                    }

                    // wordボタンの作成
                    if (wordButton == null)
                    {
                        // Layout for the clone: 200 by 100 at the parent's origin, with the pivot
                        // 30% up from the bottom.
                        RectTransformInfo rectTransformInfo = new RectTransformInfo()
                        {
                            anchoredPosition = new Vector2(0, 0),
                            sizeDelta = new Vector2(200, 100f),
                            pivot = new Vector2(0.5f, 0.3f),
                            localScale = new Vector3(1.0f, 1.0f, 1.0f),
                            localPosition = new Vector3(0, 0, 0)
                        };
                        // Clones the game's reset button as "Mod_WordCopy_Button" into
                        // RequestWordBoardUI, with worldPositionStays false so the layout values
                        // are local to the board.
                        wordButton = CopyAndCreateButton.GetAddButton(ResetButtonName, buttonText: "WordCopy",
                       rectTransFormInfo: rectTransformInfo,
                       parent: requestWordBoardUIObj.transform, isFollowParent: false);
                        if (wordButton == null)
                        {
                            Plugin.Log.LogInfo($"No wordButton");
                            return;
                        }
                        // The C# Action must be converted to an IL2CPP UnityAction before the
                        // IL2CPP event can accept it.
                        wordButton.GetComponent<PPButton>().onClick.AddListener(DelegateSupport.ConvertDelegate<UnityEngine.Events.UnityAction>((Action)onClickButton));
                    }
                    wordButton.SetActive(true);
                }





                // Picks the info box for the player's role: the fake-artist box when the round
                // came through the redirect, otherwise the artist box. Its first "Text (TMP)"
                // descendant receives the mod notice.
                var infoBoxObjName = "";
                var childObjName = "Text (TMP)";
                if (Patch_ProcessFakeArtist.isCalled)
                {
                    infoBoxObjName = "InfoBox_Big_Fake";
                }
                else
                {
                    infoBoxObjName = "InfoBox_Big_Artist";
                }

                var infoBoxObj = GameObject.Find(infoBoxObjName);
                if (infoBoxObj == null)
                {
                    Plugin.Log.LogInfo($"No infoBoxObj: {infoBoxObjName}");
                    return;
                }
                var subInfoObj = CopyAndCreateButton.FindDeepChild(infoBoxObj.transform, childObjName);
                if (subInfoObj == null)
                {
                    Plugin.Log.LogInfo($"No childTrans");
                    return;
                }

                // 正常の場合
                var infoTextComp = subInfoObj.gameObject.GetComponent<TMPro.TextMeshProUGUI>();

                // The WordWolf message replaces the streaming one whenever wordWolfMode is set,
                // even when streamMode is also on; either message is tinted red.
                infoTextComp.SetText(STREAM_MOD_MESSAGE);
                if (Patch_ProcessArtist.wordWolfMode) infoTextComp.SetText(WORDWOLF_MOD_MESSAGE);
                infoTextComp.color = new Color(0.9f, 0.3f, 0.3f, 1);

            }
            catch (Exception e)
            {
                Plugin.Log.LogError($"GenerateImageComponentOnOpen_Postfix: {e.Message}");
            }



            return;
        }
        /// <summary>
        /// Name of the existing object cloned to make the copy button.
        /// </summary>
        private const string ResetButtonName = "Common_Button_Reset Variant";
        public const string STREAM_MOD_MESSAGE = "Streaming mode: roles concealed with Mod";
        public const string WORDWOLF_MOD_MESSAGE = "WordWolf mode: Who is the Wolf? It could be you";

        /// <summary>
        /// The copy button currently on screen, or null; it is kept across calls so the next
        /// opening can destroy it.
        /// </summary>
        static GameObject wordButton;

        /// <summary>
        /// Puts OriginalWord, as left by the latest ProcessArtist postfix, on the system clipboard.
        /// </summary>
        private static void onClickButton()
        {
            GUIUtility.systemCopyBuffer = Patch_ProcessArtist.OriginalWord;
        }
    }

}
