/*
 * Displays one quest row with an icon, a description and two buttons. Each button raises an event
 * carrying the row's quest id. Initialize hooks the Unity button clicks and must run once per
 * instance. The Set methods fill the row, and PickUpState shows or hides the reward button.
 */
namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TrainingQuestItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _questImage;
        [SerializeField]
        private Image _questImageBackground;
        [SerializeField]
        private Text _questDescription;
        [SerializeField]
        private Button _questInfoButton;
        [SerializeField]
        private Button _pickUpQuestButton;
        [SerializeField]
        private Text _pickUpQuestButtonText;
        private int _id;
        private readonly OneListener<int> _onPickUpClick = new OneListener<int>();
        private readonly OneListener<int> _questInfoClick = new OneListener<int>();

        public event Action<int> PICK_UP_CLICK
        {
            add
            {
                this._onPickUpClick.Add(value);
            }
            remove
            {
                this._onPickUpClick.Remove(value);
            }
        }

        public event Action<int> QUEST_INFO_CLICK
        {
            add
            {
                this._questInfoClick.Add(value);
            }
            remove
            {
                this._questInfoClick.Remove(value);
            }
        }

        /// <summary>
        /// Adds listeners without removing old ones, so a second call would make each click fire
        /// twice.
        /// </summary>
        public void Initialize()
        {
            this._questInfoButton.onClick.AddListener(new UnityAction(this.OnQuestInfoClick));
            this._pickUpQuestButton.onClick.AddListener(new UnityAction(this.OnPickUpquestClick));
        }

        public void SetId(int id)
        {
            this._id = id;
        }

        public void SetQuestDescription(string value)
        {
            this._questDescription.text = value;
        }

        public void SetPickUpButtonText(string value)
        {
            this._pickUpQuestButtonText.text = value;
        }

        /// <summary>
        /// The background image is enabled only when the flag is true, and the sprite is set
        /// asynchronously through AsyncImageUtils.
        /// </summary>
        public void SetIcon(AsyncSprite image, ImageOverride.Type type, bool background)
        {
            this._questImageBackground.enabled = background;
            AsyncImageUtils.SetSprite(this._questImage, image);
        }

        /// <summary>
        /// True turns preserveAspect off, letting the image stretch to its rect.
        /// </summary>
        public void SetPrespectiveAsset(bool value)
        {
            this._questImage.preserveAspect = !value;
        }

        public void PickUpState(bool value)
        {
            this._pickUpQuestButton.gameObject.SetActive(value);
        }

        /// <summary>
        /// Raises the id stored by SetId, which is 0 until SetId is called.
        /// </summary>
        private void OnQuestInfoClick()
        {
            this._questInfoClick.Invoke(this._id);
        }

        private void OnPickUpquestClick()
        {
            this._onPickUpClick.Invoke(this._id);
        }

        /// <summary>
        /// Read by TrainingQuestGroupItemView.GetItemById to find a row by quest id.
        /// </summary>
        internal int Id
        {
            get
            {
                return this._id;
            }
        }

        internal Button PickUpQuestButton
        {
            get
            {
                return this._pickUpQuestButton;
            }
        }
    }
}
