/*
 * Fills one statistics row with a name and a value. The bottom separator shows on every row except
 * the one flagged LastObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public class ClanStatisticItemView : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _valueText;
		[SerializeField]
		private GameObject _bottomLine;
		
		public void SetContent(ClanStatisticItemEntity entity)
		{
			if (_nameText)
			{
				_nameText.text = entity.Name;
			}
			if (_valueText)
			{
				_valueText.text = entity.Value;
			}
			if (_bottomLine)
			{
				_bottomLine.SetActive(!entity.LastObject);
			}
		}
	}
}
