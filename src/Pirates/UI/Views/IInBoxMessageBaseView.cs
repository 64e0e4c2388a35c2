/*
 * Base contract for inbox message views: read, apply and info click events carrying a long, a long
 * Id, a data setter, parenting, and show, hide and destroy.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Views
{
	public interface IInBoxMessageBaseView
	{
	    event Action<long> OnReadClick;
	    event Action<long> OnApplyClick;
	    event Action<long> OnInfoClick;

	    long Id { get; set; }

		void Destroy();
		void Hide();
		void SetData(MessageBase message);
		void SetParent(Transform parent);
		void Show();
	}
}
