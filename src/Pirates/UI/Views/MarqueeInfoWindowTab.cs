/*
 * Names the two tabs of the marquee info window: Info (0) and Navigator (1).
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
	public enum MarqueeInfoWindowTab
	{
		Info,
		Navigator
	}
}
