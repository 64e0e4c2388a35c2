/*
 * Shows on-screen notifications. Each public Add method instantiates a red (error) or white (info)
 * prefab into _current, and AddNotifyToScreen then reads that field to parent the object under the
 * container, show the text and record it. At most three entries are kept: before a new one is
 * added, the oldest is destroyed and the rest are raised by a fixed step. The list pairs each
 * NotificationText with the unscaled time it was added and is exposed through
 * NotificationCollection.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Pirates.UI;

namespace Pirates.Notification
{
	public class NotificationView : MonoBehaviour
	{
		#region Const
		private const int MAX_NOTIFY = 3;
		private const float NOTIFICATION_OFFSET_Y = 92f;
		#endregion
		#region Fields
		[SerializeField]
		private GameObject _redPrefab;
		[SerializeField]
		private GameObject _whitePrefab;
		[SerializeField]
		private VerticalLayoutGroup _container;

		/// <summary>
		/// Kept in insertion order, so First() is the oldest entry. It is created in Awake, so the
		/// Add methods need Awake to have run.
		/// </summary>
		private List<KeyValuePair<float, NotificationText>> _notifications;

		/// <summary>
		/// Set by an Add method just before AddNotifyToScreen reads it.
		/// </summary>
		private GameObject _current;
		private Vector3 _newPosition;
		#endregion

		#region UnityMethods
		void Awake()
		{
			_notifications = new List<KeyValuePair<float, NotificationText>>();
		}
		#endregion

		#region Properties
		public List<KeyValuePair<float, NotificationText>> NotificationCollection
		{
			get { return _notifications; }
		}
		#endregion

		#region Methods
		public void AddNotifyError(string message)
		{
			_current = Instantiate(_redPrefab);

			AddNotifyToScreen(message);
		}

		public void AddNotifyInfo(string message)
		{
			_current = Instantiate(_whitePrefab);

			AddNotifyToScreen(message);
		}

		public void AddNotifyInfoByText(string message)
		{
			_current = Instantiate(_whitePrefab);

			AddNotifyToScreen(message);
		}

		private void AddNotifyToScreen(string message)
		{
			NotificationText notify = _current.GetComponent<NotificationText>();

			if (notify != null)
			{
				// Runs before the new item is added, so the cap check counts only earlier
				// notifications. With three shown, the oldest is destroyed, the other two move up
				// 92 units, and the new one makes three again.
				MoveNotifications();
				_current.transform.SetParent(_container.transform, false);

				notify.ShowText(message);
				_current.transform.localScale = Vector3.one;
				// Unscaled time, so keys still advance while Time.timeScale is zero.
				float key = Time.unscaledTime;

				_notifications.Add(new KeyValuePair<float, NotificationText>(key, notify));
				Debug.Log("ADD MESSAGE "+ key);
			}
		}

		private void MoveNotifications()
		{
			if (_notifications.Count >= MAX_NOTIFY)
			{
				KeyValuePair<float, NotificationText> removedNotification = _notifications.First();
				RemoveNotification(removedNotification.Key);
			}

			foreach (KeyValuePair<float, NotificationText> item in _notifications)
			{
				SetNewPositionForNotification(item.Value.gameObject);
			}
		}

		/// <summary>
		/// Destroys and drops the first (oldest) entry in the list, and does nothing when the list
		/// is empty.
		/// </summary>
		public void RemoveNotification(float key)
		{
			Debug.Log("REMOVE MESSAGE");
			if(_notifications.Count > 0)
			{
				KeyValuePair<float, NotificationText> removedNotification = _notifications.First();

				if (removedNotification.Value != null)
				{
					GameObject.Destroy(removedNotification.Value.gameObject);
				}
				_notifications.Remove(removedNotification);
			}
		}

		private void SetNewPositionForNotification(GameObject notification)
		{
			if (notification != null)
			{
				Vector3 currentPosition = notification.transform.localPosition;
				_newPosition.x = currentPosition.x;
				_newPosition.y = currentPosition.y + NOTIFICATION_OFFSET_Y;
				_newPosition.z = currentPosition.z;
				notification.transform.localPosition = _newPosition;
			}
		}
		#endregion
	}
}
