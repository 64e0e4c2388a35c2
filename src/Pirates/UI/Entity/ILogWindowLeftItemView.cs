/*
 * Contract for one item view in the left log list: three labels, an integer Id, an OnClick event
 * carrying an int, a data setter, and show, hide, parenting and destroy calls.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public interface ILogWindowLeftItemView
	{
	    event Action<int> OnClick;

	    string ValueLabel { get; set; }
	    string KeyLabel { get; set; }
	    string TypeLabel { get; set; }
	    int Id { get; set; }

	    void Set(LogWindowLeftItemData data);
	    void Show();
	    void Hide();
	    void SetParent(Transform parent);
	    void Destroy();
	}
}
