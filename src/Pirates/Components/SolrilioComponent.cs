/*
 * Gives every row in a group the same height. CalculateHeights reads each LayoutElement's current
 * RectTransform height and sets minHeight on every element in the group to the group's tallest
 * height. SetNullHeights sets every minHeight back to a fixed 340. SetNullHeightsForUnactive does
 * the same only for elements whose own GameObject is inactive. The groups come from the serialized
 * items list, and the component keeps no other state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Components
{
    [Serializable]
    public class SolrilioComponent : MonoBehaviour 
    {
        /// <summary>
        /// Used as the reset value for minHeight, not as a lower bound on calculated heights.
        /// </summary>
        private const float MIN_HEIGHT = 340;
        [HideInInspector]
        [SerializeField] public List<SolrilioComponentItem> items;
        public void SetNullHeights()
        {
            foreach (var group in items)
            {
                foreach (var layoutElement in group._compareItems)
                {
                    layoutElement.minHeight = MIN_HEIGHT;                    
                }
            }
        }

        public void SetNullHeightsForUnactive()
        {
            foreach (var group in items)
            {
                foreach (var layoutElement in group._compareItems)
                {
                    // activeSelf reads the element's own flag, so an element whose parent is
                    // inactive still keeps its height.
                    if (!layoutElement.gameObject.activeSelf)
                    {
                        layoutElement.minHeight = MIN_HEIGHT;
                    }
                }
            }
        }

        public void CalculateHeights()
        {
            foreach (var group in items)
            {
                CalculateGroup(group);
            }
        }

        private void CalculateGroup(SolrilioComponentItem group)
        {
            // Starts at 0, so an empty group changes nothing and a group of zero-height rows gets
            // minHeight 0. Example: heights 120, 200 and 80 give all three rows a minHeight of
            // 200.
            float max = 0;
            foreach (var layoutElement in group._compareItems)
            {
                var element = layoutElement.GetComponent<RectTransform>();
                if (element.rect.height > max)
                {
                    max = element.rect.height;
                }
            }
            foreach (var layoutElement in group._compareItems)
            {
                layoutElement.minHeight = max;
            }
        }
    }
}
