/*
 * Displays one clan wall message and reports clicks on it. The icon and info buttons raise INFO
 * with the sender's user id, and the remove button raises REMOVE with the message id. SetContent
 * caches both ids, so a reused row reports the data it currently shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{

	/// <summary>
	/// Instance of clan wall message view
	/// </summary>
	public class ClanWallMessageView : MonoBehaviour
	{
		[SerializeField]
		private ImageOverride _icon;
		[SerializeField]
		private Button _infoButton;
		[SerializeField]
		private Button _iconButton;
		[SerializeField]
		private TextOverride _nameText;
		[SerializeField]
		private Text _statusText;
		[SerializeField]
		private Text _dateText;
		[SerializeField]
		private Text _timeText;
		[SerializeField]
		private Text _removeText;
		[SerializeField]
		private Button _removeButton;
		[SerializeField]
		private Text _messageText;
		
		private int _userId;
		private int _messageId;
		
		private OneListener<int> _infoListener = new OneListener<int>();
		private OneListener<int> _removeListener = new OneListener<int>();
		
		public int MessageId
		{
			get
			{
				return _messageId;
			}
		}
		
		public event Action<int> INFO
		{
			// Adding a handler clears the listener first, so INFO keeps only the latest subscriber
			// and repeated subscriptions do not stack.
			add
			{
				_infoListener.RemoveAll();
				_infoListener.Add(value);
			}
			remove
			{
				_infoListener.Remove(value);
			}
		}
		
		public event Action<int> REMOVE
		{
			add
			{
				// As with INFO, a new subscriber replaces the previous one.
				_removeListener.RemoveAll();
				_removeListener.Add(value);
			}
			remove
			{
				_removeListener.Remove(value);
			}
		}
		
		void Awake()
		{
			if (_iconButton)
			{
				_iconButton.onClick.AddListener(InfoHandler);
			}
			if (_infoButton)
			{
				_infoButton.onClick.AddListener(InfoHandler);
			}
			
			if (_removeButton)
			{
				_removeButton.onClick.AddListener(RemoveHandler);
			}
		}
		
		public void SetContent(ClanWallMessageEntity entity)
		{
			_userId = entity.UserId;
			_messageId = entity.MessageId;
			if (_icon)
			{
				AsyncImageUtils.SetSprite(_icon, entity.Icon);
			}
			if (_nameText)
			{
				_nameText.text = entity.Name;
			}
			if (_statusText)
			{
				_statusText.text = entity.Status;
			}
			if (_timeText)
			{
				_timeText.text = entity.Time;
			}
			if (_dateText)
			{
				_dateText.text = entity.Date;
			}
			if (_removeText)
			{
				_removeText.text = entity.Remove;
			}
			if (_messageText)
			{
				_messageText.text = entity.Message;
			}
			// The whole remove button is hidden when EnableRemove is false, so such rows produce
			// no delete clicks.
			if (_removeButton)
			{
				_removeButton.gameObject.SetActive(entity.EnableRemove);
			}
		}
		
		private void InfoHandler()
		{
			_infoListener.Invoke(_userId);
		}
		
		private void RemoveHandler()
		{
			_removeListener.Invoke(_messageId);
		}
	}
}
