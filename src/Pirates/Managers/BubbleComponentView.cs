/*
 * Renders a BubbleComponent as a floating menu, with one pooled button view per entry, placed
 * beside the component and shifted to stay inside the canvas. Initialize must run before
 * ShowBubble, because positioning reads the canvas and background rects it caches. Views are
 * borrowed from the _pool object, and HideBubble returns them there and unhooks their click
 * handler. Button clicks are forwarded by id through ITEM_CLICK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public class BubbleComponentView : MonoBehaviour
    {
        [SerializeField] private GameObject _pool;
        [SerializeField] private GameObject _bubbleItemPrefab;
        [SerializeField] private VerticalLayoutGroup _container;
        [SerializeField] private Image _back;

        /// <summary>
        /// Rect of the _back image; BubbleManager uses it for hit testing, and ValidateVertical
        /// shifts it.
        /// </summary>
        private RectTransform _containerRectTranform;
        
        private Canvas _canvas;
        private RectTransform _canvasRectTransform;
        private List<BubbleItemView> _collection = new List<BubbleItemView>();
        private readonly OneListener<string> _onButtonClick = new OneListener<string>();

        public event Action<string> ITEM_CLICK
        {
            add {_onButtonClick.Add(value);}
            remove {_onButtonClick.Remove(value);}
        }

        public void Initialize()
        {
            _canvas = gameObject.GetComponentInParent<Canvas>();
            _canvasRectTransform = _canvas.GetComponent<RectTransform>();
            _containerRectTranform = _back.GetComponent<RectTransform>();
        }

        public RectTransform ContainerRectTranform
        {
            get
            {
                return _containerRectTranform;
            }
        }

        public void ShowBubble(BubbleComponent bubbleComponent)
        {
            if (bubbleComponent != null && bubbleComponent.Collection.Count > 0)
            {
                foreach (BubbleItem item in bubbleComponent.Collection.Values)
                {
                    // Passing true finds inactive views too. Each view found here is reparented
                    // out of the pool below, so the next search returns a different one, and a new
                    // prefab copy is made only when the pool has none left. Only new copies are
                    // initialized here.
                    BubbleItemView bubbleItem = _pool.GetComponentInChildren<BubbleItemView>(true);
                    if (bubbleItem == null)
                    {
                        bubbleItem = UnityEngine.Object.Instantiate(_bubbleItemPrefab).GetComponent<BubbleItemView>();
                        bubbleItem.Initialize();
                    }
                    bubbleItem.transform.SetParent(_container.transform, false);
                    bubbleItem.transform.localScale = Vector3.one;
                    bubbleItem.SetData(item.Id, item.ButtonText);
                    // Every view subscribed here must be unsubscribed in HideBubble, which is why
                    // shown views are tracked in _collection.
                    bubbleItem.CLICK += OnButtonClick;
                    _collection.Add(bubbleItem);
                }
                
                gameObject.SetActive(true);
                SetPosition(bubbleComponent);
            }
        }

        public void HideBubble()
        {
            gameObject.SetActive(false);
            foreach (BubbleItemView item in _collection)
            {
                item.CLICK -= OnButtonClick;
                item.transform.SetParent(_pool.transform, false);
            }
            _collection.Clear();
        }

        /// <summary>
        /// Moves the bubble to the component's world position, then offsets it sideways and shifts
        /// its background vertically.
        /// </summary>
        private void SetPosition(BubbleComponent item)
        {
            gameObject.transform.position = item.transform.position;
            ValidateHorizontal(item);
            ValidateVertical(item);
        }

        /// <summary>
        /// A component in the right half of the screen gets the bubble on its left: x moves back by
        /// the component's width and both the bubble and its container get x scale -1. Otherwise x
        /// moves forward and both scales are 1.
        /// </summary>
        private void ValidateHorizontal(BubbleComponent item)
        {
            Vector3 pos = gameObject.transform.localPosition;
            RectTransform rectItem = item.GetComponent<RectTransform>();
            if (RightSkin(item.transform))
            {
                pos.x -= rectItem.rect.width;
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
                _container.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                pos.x += rectItem.rect.width;
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                _container.transform.localScale = new Vector3(1, 1, 1);
            }
            gameObject.transform.localPosition = pos;
        }

        private void ValidateVertical(BubbleComponent item)
        {
            float containerHeight = _containerRectTranform.rect.height;
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            Vector3 offset = _containerRectTranform.anchoredPosition3D;
            float sceneHeight = _canvasRectTransform.rect.height;
            
            // This is how far the background's bottom extends past the canvas height. For example,
            // a background 300 high with the bubble anchored at y -900 reaches 1200 against a 1080
            // canvas, so the background moves by 120; when it fits, the offset resets to 0.
            float difference = (containerHeight + ((-rect.anchoredPosition3D).y)) - sceneHeight;
            if ((containerHeight + (-rect.anchoredPosition3D).y) > sceneHeight)
            {
                offset.y = difference;
            }
            else
            {
                offset.y = 0;
            }
            _containerRectTranform.anchoredPosition3D = offset;
        }

        /// <summary>
        /// Compares the item's pixel x with half of Screen.width: on a 1920-wide screen, x 1000
        /// counts as right.
        /// </summary>
        private bool RightSkin(Transform objectTransform)
        {
            Vector2 itemPosition = GetPixelCoords(objectTransform);
            int halfWidth = (Screen.width / 2);
            return itemPosition.x > halfWidth;
        }

        private Vector2 GetPixelCoords(Transform objecTransform)
        {
            if (_canvas != null)
            {
                return RectTransformUtility.PixelAdjustPoint(objecTransform.position, objecTransform, _canvas);
            }
            // Without a canvas this returns (1, 1), which falls in the left half.
            return Vector2.one;
        }

        private void OnButtonClick(string id)
        {
            _onButtonClick.Invoke(id);
        }
    }
}
