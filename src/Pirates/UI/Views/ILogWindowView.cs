/*
 * Contract for a log window view that owns left and right subviews, creates path parts on demand
 * and raises OnRefresh.
 */
using UnityEngine;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public interface ILogWindowView
	{
		event System.Action OnRefresh;

		ILogWindowLeftView LeftView { get; }
		ILogWindowRightView RightView { get; }

		ILogWindowPartPathView CreatePartPath();

		void Destroy();
		void Hide();
		void Show();
		void Set(LogWindowData data);
	}
}
