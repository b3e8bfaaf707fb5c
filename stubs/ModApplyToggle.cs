// Stand-in for ModApplyToggle, the same maker's other mod, which can't be had here: its switches, on as a player
// starts with mods applied and their panels shown, and the layout of a button that a mod adds.
using UnityEngine;

namespace ModApplyToggle
{
    public class ToggleUI
    {
        public static bool isShowUI = true;
        public static bool isApply = true;

        public struct RectTransformInfo
        {
            public Vector2 anchoredPosition;
            public Vector2 sizeDelta;
            public Vector2 pivot;
            public Vector3 localScale;
            public Vector3 localPosition;
        }
    }
}
