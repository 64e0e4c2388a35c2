/*
 * One lost-unit row. It shows an icon and short loss text, and stores the unit name and wide loss
 * text for an info bubble. A tap on the icon button creates the bubble from its prefab on first
 * use, reuses it afterwards, and fills it with the name and losses at a small upward offset.
 */
using UnityEngine;
using Common;
using Common.Data;
using Pirates;
using Pirates.Managers;
using ReportAfterFight.Data;
using Pirates.UI.Entity;
using Pirates.Utilities;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;
namespace Pirates.UI.Views
{
    public class LostUnitsView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private BubbleInfoView _bubbleInfoViewPrefab;

        private BubbleInfoView _bubbleInfoView;

        private RectTransform _infoBubbleTransform;
        /// <summary>
        /// Offsets the bubble 15 units up from the row.
        /// </summary>
        private Vector2 _offSetInfoBubble = new Vector2(){x = 0f, y = 15f};

        /// <summary>
        /// These setters only write through to the widget and do nothing when it is unassigned.
        /// </summary>
        public AsyncSprite Icon
        {
            set
            {
                if (_icon)
                {
                    _icon.SetSprite(value);
                }
            }
        }
         
        public string UnitsValue
        {
            set
            {
                if (_text)
                {
                    _text.text = value;
                }
            }
        }

        /// <summary>
        /// Name and UnitsValueWide are not displayed by the row. They are read only when the bubble
        /// is shown.
        /// </summary>
        public string Name { get; set; }
        
        public string UnitsValueWide { get; set; }
        
        void Start()
        {
            if (_iconButton)
            {
                _iconButton.onClick.AddListener(OnButtonClickHandler);
            }
        }
        
        void OnDestroy()
        {
            if (_iconButton)
            {
                // RemoveAllListeners also clears any listeners other code added to this button.
                _iconButton.onClick.RemoveAllListeners();
            }
        }

        void OnButtonClickHandler()
        {
            // Caches this row's own RectTransform on first tap as the bubble anchor.
            if (!_infoBubbleTransform)
            {
                _infoBubbleTransform = transform as RectTransform;
            }
            ShowInfoBubble(_infoBubbleTransform);
        }

        /// <summary>
        /// Returns silently when no prefab is assigned or no instance can be obtained. Otherwise it
        /// reuses the same bubble instance across taps.
        /// </summary>
        public void ShowInfoBubble(RectTransform transf)
        {
            if (!_bubbleInfoViewPrefab)
            {
                return;
            }
            
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = _bubbleInfoViewPrefab.GetInstance<BubbleInfoView>();
            }
            
            if (!_bubbleInfoView)
            {
                return;
            }

            _bubbleInfoView.offSet = _offSetInfoBubble;
            _bubbleInfoView.SetData(TextReportFormat.NameAndLossesFormat(Name, UnitsValueWide), transf);
        }
    }
}
