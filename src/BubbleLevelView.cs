/*
 * Fills the bubble's per-level labels from a dictionary, after the base class positions the bubble
 * with empty text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Utilities.ExtensionsMethods;

public class BubbleLevelView : BubbleInfoView
{
	[SerializeField]
	private Image[] _chancesImages;
	[SerializeField]
	private Text[] _levels;

	public override void SetData (Dictionary<int, string> levelToName, RectTransform rectTransf)
	{
		base.SetData (levelToName, rectTransf);
		SetLevelLocalization (levelToName);
	}

	private void SetLevelLocalization (Dictionary<int, string> levelToName)
	{
		if (_levels.IsNullOrEmpty() || levelToName.IsNullOrEmpty())
		{
			return;
		}
		for (int i = 0; i < _levels.Length; i++)
		{
			// Labels are one-based: index 0 shows level 1.
			int level = i + 1;
			// Null labels and missing levels keep their current text.
			if (_levels[i] == null || !levelToName.ContainsKey (level))
			{
				continue;
			}
			_levels[i].text = levelToName [level];
		}
	}
}
