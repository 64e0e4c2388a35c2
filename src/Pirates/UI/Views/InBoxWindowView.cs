/*
 * Builds inbox item views for the mediator. A user message gets the read prefab or the accept
 * prefab according to Message.Type and goes under the user-message container. System messages use
 * one prefab under a separate container. Each view is filled and parented before it is returned,
 * so the mediator only registers it and shows it.
 */
using System;
using Pirates.InBoxWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InBoxWindowView : LocalizedWindowView, IInBoxWindowView
    {
        [SerializeField]
        private GameObject _inMessageWrapper;
        [SerializeField]
        private InBoxItemView _inBoxItemViewReadPrefab;
        [SerializeField]
        private InBoxItemView _inBoxItemViewAcceptPrefab;

		[SerializeField]
		private GameObject _systemMessageWrapper;
		[SerializeField]
		private SystemMessageView _systemMessagePrefab;

		public IInBoxItemView CreateMessage(Message message)
		{
			IInBoxItemView view;
			// Any type other than Read, including AcceptReject, uses the accept prefab.
			if (message.Type == MessageType.Read)
			{
				view = Instantiate(_inBoxItemViewReadPrefab);
			}
			else
			{
				view = Instantiate(_inBoxItemViewAcceptPrefab);
			}
			view.SetData(message);
			view.SetParent(_inMessageWrapper.transform);
			return view;
		}

		public ISystemMessageView CreateSystemMessage(SystemMessage message)
		{
			ISystemMessageView view = Instantiate(_systemMessagePrefab);
			view.SetData(message);
			view.SetParent(_systemMessageWrapper.transform);
			return view;
		}
    }
}
