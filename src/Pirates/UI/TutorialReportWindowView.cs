/*
 * Exposes the inherited close button so tutorial report mediators can link it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI
{
	public sealed class TutorialReportWindowView : LocalizedWindowView
	{

		public Button CloseButton
		{
			get
			{
				return _closeButton;
			}
		}
	}
}
