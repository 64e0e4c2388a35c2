/*
 * Contract for one right-side log item view, with the same members as the left item view except
 * that Set takes LogWindowRightItemData.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public interface ILogWindowRightItemView
	{
	    event Action<int> OnClick;

	    string KeyLabel { get; set; }
	    string TypeLabel { get; set; }
	    string ValueLabel { get; set; }
	    int Id { get; set; }

	    void Set(LogWindowRightItemData data);
	    void Show();
	    void Hide();
	    void SetParent(Transform parent);
	    void Destroy();
	}
}
