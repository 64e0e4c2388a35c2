/*
 * Owns the single bubble menu: it creates the menu in Awake, opens it for a BubbleComponent, and
 * closes it on a release outside it or after an entry runs. ShowBubble sets a flag that lets the
 * release of the opening click pass without closing the menu. Entry clicks come back by id and are
 * matched against the component currently shown.
 */
using System;
using UnityEngine;

namespace Pirates.Managers
{
    public class BubbleManager : MonoBehaviour
    {
        [SerializeField] private GameObject _bubbleMenuPrefab;
        [SerializeField] private GameObject _notificationContainer;
        
        private BubbleComponentView _bubbleMenu;
        private RectTransform _rect;
        private bool _bubbleShow = false;
        private BubbleComponent _currentBubbleInfo;

        private void Awake()
        {
            var bubbleMenu = UnityEngine.Object.Instantiate(_bubbleMenuPrefab).GetComponent<BubbleComponentView>();
            if (bubbleMenu != null)
            {
                bubbleMenu.transform.SetParent(_notificationContainer.transform, false);
                bubbleMenu.Initialize();
                bubbleMenu.ITEM_CLICK += OnItemBubbleClick;
                _bubbleMenu = bubbleMenu;
                _rect = _bubbleMenu.ContainerRectTranform;
                bubbleMenu.HideBubble();
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                // A touch ending inside the menu's background rect keeps the menu open.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if(RectTransformUtility.RectangleContainsScreenPoint(_rect, Input.GetTouch(i).position))
                    {
                        return;
                    }
                }
                // The first release after ShowBubble only clears the flag, so the click that
                // opened the menu does not close it.
                if (_bubbleShow)
                {
                    _bubbleShow = false;
                    return;
                }
                _bubbleMenu.HideBubble();
            }
        }

        public void ShowBubble(BubbleComponent bubbleInfo)
        {
            _currentBubbleInfo = bubbleInfo;
            _bubbleShow = true;
            // Hiding first returns the previous entries' views to the pool before the new entries
            // are added.
            if (_bubbleMenu.gameObject.activeSelf)
            {
                _bubbleMenu.HideBubble();
            }
            _bubbleMenu.ShowBubble(_currentBubbleInfo);
        }

        public void HideBubble()
        {
            _currentBubbleInfo = null;
            _bubbleMenu.HideBubble();
        }

        private void OnItemBubbleClick(string id)
        {
            if (_currentBubbleInfo != null)
            {
                BubbleItem item;
                if (_currentBubbleInfo.Collection.TryGetValue(id, out item))
                {
                    // Runs the entry's callback and then closes the menu; ids not in the current
                    // component are ignored.
                    item.ClickCallback.Invoke();
                    _bubbleMenu.HideBubble();
                }
            }
        }
    }
}
