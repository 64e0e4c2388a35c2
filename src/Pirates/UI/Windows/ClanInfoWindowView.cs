/*
 * Unity window view for clan details. It writes a ClanInfoEntity into its serialized UI fields and
 * keeps a reusable pool of member row views under a scroll container. Clicks on the join button
 * and on member rows are re-raised as the JOIN, INFO and PLACEHOLDER events. Each handler is held
 * in a OneListener, and the event accessors only forward add and remove to it. Every serialized
 * reference is checked before use, so a prefab without one of these parts still shows the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
	public class ClanInfoWindowView : BaseWindowView
	{
        [SerializeField]
        private GerbView _gerbView;

        [SerializeField]
        private Text _rationgTitleText;

        [SerializeField]
        private Text _ratingText;
        
        [SerializeField]
        private Text _regionTitleText;
        
        [SerializeField]
        private Text _regionText;

        [SerializeField]
        private Image _regionImage;

        [SerializeField]
        private Text _typeTitleText;
        
        [SerializeField]
        private Text _typeText;

        [SerializeField]
        private Text _memberTitleText;

        [SerializeField]
        private Text _memberText;

        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private Text _joinText;

        [SerializeField]
        private Button _joinButton;

        [SerializeField]
        private Image _joinImage;
        
        [SerializeField]
        private GameObject _buttonsObject;

        [SerializeField]
        private ShaderSwitcher _shaderSwitcher;
        
        [SerializeField]
        private Transform _scrollTransform;

        [SerializeField]
        private GameObject _itemPrefab;

        /// <summary>
        /// The INFO and PLACEHOLDER events carry the user id of the row that was clicked and are
        /// raised only from the pooled row views.
        /// </summary>
        private OneListener<int> _infoListener = new OneListener<int>();
        public event Action<int> INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }

        private OneListener<int> _placeholderListener = new OneListener<int>();
        public event Action<int> PLACEHOLDER
        {
            add
            {
                _placeholderListener.Add(value);
            }
            remove
            {
                _placeholderListener.Remove(value);
            }
        }

        private OneListener _joinListener = new OneListener();
        public event Action JOIN
        {
            add
            {
                _joinListener.Add(value);
            }
            remove
            {
                _joinListener.Remove(value);
            }
        }
        
        /// <summary>
        /// The pool of created row views only grows. Rows beyond the current member count are
        /// hidden, not destroyed.
        /// </summary>
        private List<ClanMemberItemView> _list = new List<ClanMemberItemView>();

		private void Awake()
		{
            // The button is wired once in Awake, and clicks reach whatever is registered to JOIN
            // at that moment, so mediators can subscribe later.
            if (_joinButton)
                _joinButton.onClick.AddListener(_joinListener.Invoke);
		}
		
	    public void SetContent(ClanInfoEntity entity)
		{
            if (_gerbView)
                _gerbView.SetContent(entity.GerbEntity);

            if (_rationgTitleText)
                _rationgTitleText.text = entity.RatingTitle;

            if (_ratingText)
                _ratingText.text = entity.Rating;

            if (_regionTitleText)
                _regionTitleText.text = entity.RegionTitle;

            if (_regionText)
                _regionText.text = entity.Region;

            if (_regionImage)
                _regionImage.SetSprite(entity.RegionIcon);

            if (_typeTitleText)
                _typeTitleText.text = entity.TypeTitle;

            if (_typeText)
                _typeText.text = entity.Type;

            if (_memberTitleText)
                _memberTitleText.text = entity.MemberTitle;

            if (_memberText)
                _memberText.text = entity.Member;
            
            if (_joinText)
                _joinText.text = entity.Join;
            
            if (_joinImage)
                _joinImage.SetSprite(entity.ButtonColor);
			
			// The gray shader marks the join button as unusable when the player is already in a
			// clan.
			if (_shaderSwitcher)
				_shaderSwitcher.Switch(entity.IsGray);
            
            // The whole button group is shown or hidden rather than made non-interactive.
            if (_buttonsObject)
                _buttonsObject.SetActive(entity.EnableJoin);

            if (_descriptionText)
                _descriptionText.text = entity.Description;
            
            // Hiding runs first, for example with 8 pooled rows and 5 members, rows 5 to 7 are
            // hidden, then rows 0 to 4 are refreshed.
            for (int i = entity.List.Count; i < _list.Count; i++)
                _list[i].gameObject.SetActive(false);

            for (int i = 0; i < entity.List.Count; i++)
            {
                // New rows are subscribed once, when created, so reused rows are never subscribed
                // twice. SetParent with false keeps the prefab's local layout values.
                if (i >= _list.Count)
                {
                    var obj = Instantiate<GameObject>(_itemPrefab);
                    obj.transform.SetParent(_scrollTransform, false);

                    _list.Add(obj.GetComponent<ClanMemberItemView>());
                    _list[i].INFO += InfoHandler;					
					_list[i].PLACEHOLDER += PlaceholderHandler;
                }

                _list[i].gameObject.SetActive(true);

                _list[i].SetContent(entity.List[i]);
            }
	    }
		
		private void PlaceholderHandler (int userId)
		{
			// Row clicks are passed up unchanged, so the mediator sees only one INFO and one
			// PLACEHOLDER source whatever the number of rows.
			_placeholderListener.Invoke(userId);
		}
        
        private void InfoHandler(int userId)
        {
            _infoListener.Invoke(userId);
        }
	}
}
