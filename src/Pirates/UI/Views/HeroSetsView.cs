/*
 * Sets tab panel that exposes a parameterless ItemClick event, raised through OnItemClickHandler;
 * its enable, disable and dispose hooks do nothing.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Views
{
	public class HeroSetsView : HeroBaseView, IDisposable
	{
		private readonly OneListener _onItemClick = new OneListener();

		public event Action ItemClick
		{
			add { _onItemClick.Add(value); }
			remove { _onItemClick.Remove(value); }
		}

		private void OnEnable()
		{
		}

		private void OnDisable()
		{
		}

		public void Dispose()
		{	
		}

		private void OnItemClickHandler()
		{
			_onItemClick.Invoke();
		}
	}
}
