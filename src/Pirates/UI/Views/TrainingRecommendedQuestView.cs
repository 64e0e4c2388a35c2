/*
 * Displays the highlighted recommended quest: block title, quest title, description and icon. A
 * click on the info button raises QUEST_INFO_CLICK with the id set by SetId. Initialize must run
 * once to hook that button.
 */
namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TrainingRecommendedQuestView : MonoBehaviour
    {
        [SerializeField]
        private Text _blockTitle;
        [SerializeField]
        private ImageOverride _questImage;
        [SerializeField]
        private Image _questImageBackground;
        [SerializeField]
        private Text _questTitle;
        [SerializeField]
        private Text _questDescription;
        [SerializeField]
        private Button _questInfoButton;
        [SerializeField]
        private Button _questInfoArrowButton;
        private int _id;
        private readonly OneListener<int> _questInfoClick = new OneListener<int>();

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
        /// Only _questInfoButton gets a listener here; each call adds another one.
        /// </summary>
        public void Initialize()
        {
            this._questInfoButton.onClick.AddListener(new UnityAction(this.OnQuestClick));
        }

        public void SetBlockTitle(string value)
        {
            this._blockTitle.text = value;
        }

        public void SetQuestDescription(string value)
        {
            this._questDescription.text = value;
        }

        public void SetQuestTitle(string value)
        {
            this._questTitle.text = value;
        }

        /// <summary>
        /// Unlike the list rows, this applies the fit type to the image before the sprite is set
        /// asynchronously.
        /// </summary>
        public void SetIcon(AsyncSprite image, ImageOverride.Type type, bool background)
        {
            this._questImage.type = type;
            this._questImageBackground.enabled = background;
            AsyncImageUtils.SetSprite(this._questImage, image);
        }

        /// <summary>
        /// True turns preserveAspect off, so card art fills the frame.
        /// </summary>
        public void SetPrespectiveAsset(bool value)
        {
            this._questImage.preserveAspect = !value;
        }

        public void SetId(int id)
        {
            this._id = id;
        }

        /// <summary>
        /// Raises 0 if SetId has not been called yet.
        /// </summary>
        private void OnQuestClick()
        {
            this._questInfoClick.Invoke(this._id);
        }

        internal Button QuestInfoButton
        {
            get
            {
                return this._questInfoButton;
            }
        }

        internal Button QuestInfoArrowButton
        {
            get
            {
                return this._questInfoArrowButton;
            }
        }
    }
}
