/*
 * Extension that sets a ScrollRect's height from its item count and the content
 * VerticalLayoutGroup's spacing and padding, clamped to the given bounds.
 */
using System;
using LanvaTec;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = System.Object;

namespace Game
{
    public static class ScrollSizeFitter
    {
        private static VerticalLayoutGroup _layoutGroup;
        private static RectTransform _curRectTransform;
        private static float _height;
        public static void UpdateHeight(this ScrollRect target,int itemNumber, float maxHeight,float minHeight,float itemHeight)
        {
            _layoutGroup = target.content.GetComponent<VerticalLayoutGroup>();
            _curRectTransform = target.GetComponent<RectTransform>();
            // Example: 3 items of 100, spacing 10 and padding 20 on each side give 300 + 20 + 40 =
            // 360. Max stops zero items from adding negative spacing.
            _height = itemHeight * itemNumber + _layoutGroup.spacing * Mathf.Max(itemNumber - 1, 0)
                                              + _layoutGroup.padding.top + _layoutGroup.padding.bottom;
            _curRectTransform.sizeDelta = new Vector2(_curRectTransform.sizeDelta.x, Mathf.Clamp(_height, minHeight,maxHeight));
        }
    }

}
