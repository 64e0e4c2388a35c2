/*
 * Contract for a path node view: one label, an integer Id, an int-carrying click event, a data
 * setter, and show, hide, destroy and parenting calls.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public interface ILogWindowPartPathView
	{
	    event Action<int> OnClick;
	    string NodeLabel { get; set; }
	    int Id { get; set; }
	    void Set(LogWindowPartPathData data);
	    void Show();
	    void Hide();
	    void Destroy();
	    void SetParent(Transform parent);
	}
}
