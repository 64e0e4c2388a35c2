/*
 * Presents the base-move window: text properties write straight into serialized labels, three
 * layout methods toggle the apply and buy groups, and button clicks reach the mediator through
 * CLICK_* events. Each event keeps its handlers in a OneListener, which OnEnable binds to its
 * button and OnDisable unbinds, so subscriptions live in the listener whether or not the button is
 * bound.
 */
namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapMoveBaseWindowView : BaseWindowView
    {
        [SerializeField]
        [Header("FAVOURITE")]
        private Button _favouriteButton;

        [SerializeField]
        private Image _isFavourite;

        [SerializeField]
        [Header("INFO")]
        private ImageOverride _icon;

        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private Text _inStockTitle;

        [SerializeField]
        private Text _inStoke;

        [SerializeField]
        private Text _subTitle;

        [SerializeField]
        private Text _coordsText;

        [SerializeField]
        private Text _priceText;

        [SerializeField]
        [Header("BUTTONS")]
        private ButtonLabel _applyButton;

        [SerializeField]
        private ButtonLabel _buyButton;

        [SerializeField]
        [Header("GAME OBJECTS")]
        private GameObject _applyGameObject;

        [SerializeField]
        private GameObject _buyGameObject;

        /// <summary>
        /// Events add and remove handlers through these objects rather than delegate fields, so
        /// each button is bound to one listener object.
        /// </summary>
        private readonly OneListener _clickFavouriteListener = new OneListener();

        private readonly OneListener _clickApplyListener = new OneListener();

        private readonly OneListener _clickBuyListener = new OneListener();

        private readonly OneListener _closeListener = new OneListener();

        public event Action CLICK_FAVOURITE
        {
            add { _clickFavouriteListener.Add(value); }
            remove { _clickFavouriteListener.Remove(value); }
        }

        public event Action CLICK_APPLY
        {
            add { _clickApplyListener.Add(value); }
            remove { _clickApplyListener.Remove(value); }
        }

        public event Action CLICK_BUY
        {
            add { _clickBuyListener.Add(value); }
            remove { _clickBuyListener.Remove(value); }
        }

        public event Action CLOSE
        {
            add { _closeListener.Add(value); }
            remove { _closeListener.Remove(value); }
        }

        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        public string Description
        {
            get { return _descriptionText.text; }
            set { _descriptionText.text = value; }
        }

        public string InStokeTitle
        {
            get { return _inStockTitle.text; }
            set { _inStockTitle.text = value; }
        }

        public string InStoke
        {
            get { return _inStoke.text; }
            set { _inStoke.text = value; }
        }

        public string ApplyButton
        {
            get { return _applyButton.text; }
            set { _applyButton.text = value; }
        }

        public string BuyButton
        {
            get { return _buyButton.text; }
            set { _buyButton.text = value; }
        }

        public string Price
        {
            get { return _priceText.text; }
            set { _priceText.text = value; }
        }

        /// <summary>
        /// Uses the marker image's enabled flag, not its GameObject.
        /// </summary>
        public bool IsFavourite
        {
            get { return _isFavourite.enabled; }
            set { _isFavourite.enabled = value; }
        }

        /// <summary>
        /// Inverted view of the favourite button's own active flag; setting true deactivates the
        /// button, and activeSelf ignores parent objects.
        /// </summary>
        public bool HideFavourite
        {
            get { return _favouriteButton.gameObject.activeSelf == false; }
            set { _favouriteButton.gameObject.SetActive(value == false); }
        }

        /// <summary>
        /// Each layout shows at most one group: SetBuy and SetApply show one and hide the other,
        /// and SetNone hides both, as the mediator does when the item is hidden.
        /// </summary>
        public void SetBuy()
        {
            UIUtils.SetActive(_applyGameObject, false);
            UIUtils.SetActive(_buyGameObject, true);
        }

        public void SetApply()
        {
            UIUtils.SetActive(_applyGameObject, true);
            UIUtils.SetActive(_buyGameObject, false);
        }

        public void SetNone()
        {
            UIUtils.SetActive(_applyGameObject, false);
            UIUtils.SetActive(_buyGameObject, false);
        }

        /// <summary>
        /// Example: a point with x 12 and y 7 is shown as "x:12, y:7".
        /// </summary>
        public void SetCoords(Point cell)
        {
            UIUtils.SetText(_coordsText, string.Format("x:{0}, y:{1}", cell.x, cell.y));
        }

        public void SetIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_icon, icon);
        }

        /// <summary>
        /// Binding here and unbinding in OnDisable lets clicks reach handlers only while the view
        /// is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_favouriteButton, _clickFavouriteListener);
            UIUtils.AddClickListener(_applyButton, _clickApplyListener);
            UIUtils.AddClickListener(_buyButton, _clickBuyListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_favouriteButton, _clickFavouriteListener);
            UIUtils.RemoveClickListener(_applyButton, _clickApplyListener);
            UIUtils.RemoveClickListener(_buyButton, _clickBuyListener);
        }
    }
}
