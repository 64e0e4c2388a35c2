/*
 * Shows one clan row from the search results and reports clicks by clan id. SetContent stores the
 * id and copies the entity's values onto every serialized widget that is assigned, skipping
 * unassigned ones. The join and request buttons share one handler and both raise JOIN with the
 * stored id, and the info button raises INFO. The view does not decide what a join click does; it
 * only shows or hides the two buttons according to JoinActive and RequestActive.
 */
using System;
using Common.Utilities;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{

	public class SearchClanItemView : MonoBehaviour
	{
		[SerializeField] private GerbView _gerbView;
		[SerializeField] private TextOverride _nameText;
		[SerializeField] private Button _infoButton;
		[SerializeField] private Text _powerText;
		[SerializeField] private Text _regionText;
		[SerializeField] private ImageOverride _regionIcon;
		[SerializeField] private Text _typeText;
		[SerializeField] private Text _memberText;
		[SerializeField] private Text _joinText;
		[SerializeField] private Button _joinButton;
		[SerializeField] private GameObject _joinObject;
		[SerializeField] private Text _requestText;
		[SerializeField] private Button _requestButton;
		[SerializeField] private GameObject _requestObject;
		[SerializeField] private ShaderSwitcher _shaderSwitcherJoin;
		[SerializeField] private ShaderSwitcher _shaderSwitcherInvite;

		/// <summary>
		/// Set by SetContent; a click before the first SetContent reports 0.
		/// </summary>
		private int _clanId;

		private OneListener<int> _infoListener = new OneListener<int>();
		private OneListener<int> _inviteListener = new OneListener<int>();

		public event Action<int> INFO
		{
			add{_infoListener.Add(value);}
			remove{_infoListener.Remove(value);}
		}

		/// <summary>
		/// Backed by _inviteListener, which both the join and request buttons invoke.
		/// </summary>
		public event Action<int> JOIN
		{
			add{_inviteListener.Add(value);}
			remove{_inviteListener.Remove(value);}
		}

		/// <summary>
		/// Button listeners are added once per object, so a row reused from the pool keeps them
		/// across SetContent calls.
		/// </summary>
		void Awake()
		{
			if(_infoButton)
			{
				_infoButton.onClick.AddListener(InfoHandler);
			}
			if(_joinButton)
			{
				_joinButton.onClick.AddListener(InviteHandler);
			}
			if(_requestButton)
			{
				_requestButton.onClick.AddListener(InviteHandler);
			}
		}

		/// <summary>
		/// Only value fields are written; the entity's PowerTitle, RegionTitle, TypeTitle and
		/// MemberTitle are not read here.
		/// </summary>
		public void SetContent(SearchClanItemEntity entity)
		{
			_clanId = entity.ClanId;
			if(_gerbView)
			{
				_gerbView.SetContent(entity.Gerb);
			}
			if(_nameText)
			{
				_nameText.text = entity.Name;
			}
			if(_powerText)
			{
				_powerText.text = entity.Power;
			}
			if(_regionText)
			{
				_regionText.text = entity.Region;
			}

			if(_regionIcon)
			{
				AsyncImageUtils.SetSprite(_regionIcon, entity.RegionIcon);
			}
			if(_typeText)
			{
				_typeText.text = entity.Type;
			}
			if(_memberText)
			{
				_memberText.text = entity.Member;
			}

			if(_joinText)
			{
				_joinText.text = entity.Invite;
			}
			if(_requestText)
			{
				_requestText.text = entity.Request;
			}
			// The search mediator sets JoinActive and RequestActive to opposite values, so one of
			// the two buttons is shown.
			if(_joinObject)
			{
				_joinObject.SetActive(entity.JoinActive);
			}
			if(_requestObject)
			{
				_requestObject.SetActive(entity.RequestActive);
			}

			if(_shaderSwitcherJoin)
			{
				// Switch greys out on true and receives the inverse of Grayscale, so true keeps normal colors.
				_shaderSwitcherJoin.Switch(!entity.Grayscale);
			}
			// The second switcher gets the same inverted value as the join switcher.
			if(_shaderSwitcherInvite)
			{
				_shaderSwitcherInvite.Switch(!entity.Grayscale);
			}
		}

		/// <summary>
		/// Shared by both buttons, so a join and a request send the same id through JOIN.
		/// </summary>
		private void InviteHandler()
		{
			_inviteListener.Invoke(_clanId);
		}

		private void InfoHandler()
		{
			_infoListener.Invoke(_clanId);
		}
	}

}
