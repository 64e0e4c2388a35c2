/*
 * Two toggles switch between the inbox and sent sub-tabs. Turning a toggle on raises INBOX or
 * SENDED, and turning one off is ignored. SetTab selects a tab from code. Unity's Toggle does not
 * fire onValueChanged when isOn is set to its current value, so SetTab invokes the listener itself
 * when the toggle is already on, and the mediator is told in both cases. The two RequestClanViews
 * are exposed so the parent mediator can bind its child mediators to them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Common.Utilities;

namespace Pirates.UI.Windows
{

	public class RequestsClanTabView : MonoBehaviour
	{
		[SerializeField] private Text _inboxText;
		[SerializeField] private Text _sendedText;
		[SerializeField] private RequestClanView _inboxView;
		[SerializeField] private RequestClanView _sendedView;
		[SerializeField] private Toggle _inboxToggle;
		[SerializeField] private Toggle _sendedToggle;

		private OneListener _inboxListener = new OneListener();
		private OneListener _sendedListener = new OneListener();

		public event Action INBOX
		{
			add{_inboxListener.Add(value);}
			remove{_inboxListener.Remove(value);}
		}

		public event Action SENDED
		{
			add{_sendedListener.Add(value);}
			remove{_sendedListener.Remove(value);}
		}

		void Awake()
		{
			if(_inboxToggle)
			{
				_inboxToggle.onValueChanged.AddListener(InboxHandler);
			}
			if(_sendedToggle)
			{
				_sendedToggle.onValueChanged.AddListener(SendedHandler);
			}
		}

		public void SetTab(ClanCreateRequestsTab tab)
		{
			// With either toggle unassigned, no tab is selected and no event fires.
			if(!_inboxToggle || !_sendedToggle)
			{
				return;
			}
			// Any value other than Inbox selects the sent tab.
			if(tab == ClanCreateRequestsTab.Inbox)
			{
				if(!_inboxToggle.isOn)
				{
					_inboxToggle.isOn = true;
				}else
				{
					// The toggle is already on, so setting isOn would not fire; the event is
					// raised directly.
					_inboxListener.Invoke();
				}
			}else
			{
				if(!_sendedToggle.isOn)
				{
					_sendedToggle.isOn = true;
				}else
				{
					_sendedListener.Invoke();
				}
			}
		}

		public RequestClanView InboxView
		{
			get{return _inboxView;}
		}

		public RequestClanView SendedView
		{
			get{return _sendedView;}
		}

		public void SetLocalizations(string inbox, string sended)
		{
			if(_inboxText)
			{
				_inboxText.text = inbox;
			}
			if(_sendedText)
			{
				_sendedText.text = sended;
			}
		}

		/// <summary>
		/// Only the toggle being switched on raises the event; the toggle switching off in the same
		/// group does not.
		/// </summary>
		private void InboxHandler(bool value)
		{
			if(value)
			{
				_inboxListener.Invoke();
			}
		}

		private void SendedHandler(bool value)
		{
			if(value)
			{
				_sendedListener.Invoke();
			}
		}
	}

}
