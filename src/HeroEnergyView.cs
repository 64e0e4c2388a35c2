/*
 * Fills an energy or HP panel from a BuyAndUseObjectData: the titles, a slider bounded by the
 * data's min and max with the current points as its value, and a points label whose format depends
 * on the view state. Any UI reference left unassigned is skipped.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;

public class HeroEnergyView : MonoBehaviour
{
	[SerializeField] private Text   _progressTitle;
	[SerializeField] private Slider _currentProgress;
	[SerializeField] private Text   _pointsLbl;
	[SerializeField] private Text _additionalTitle;
	
	public void SetContent(BuyAndUseObjectData data)
	{
		if(!data) return;
		
		if (_progressTitle)
		{
			_progressTitle.text = data.ProgressTitle;
		}
		if (_additionalTitle)
		{
			_additionalTitle.text = data.AdditionalTitleText;
		}
		if (_pointsLbl)
		{
			_pointsLbl.text = GetTitle(data);
		}
		if (_currentProgress)
		{
			_currentProgress.minValue = data.MinProgressValue;
			_currentProgress.maxValue = data.MaxProgressValue;
			_currentProgress.value = data.CurrentPoints;
		}

	}

	private string GetTitle(BuyAndUseObjectData data)
	{
		if(!data) return null;
		
		if (data.State == ViewState.HeroEnergy)
		{
			return data.CurrentPoints.ToString();
		}
		if (data.State == ViewState.HeroHP)
		{
			// At full HP the label shows ProgressName; otherwise it shows a fraction such as
			// 40/100.
			return data.CurrentPoints == data.MaxProgressValue ? data.ProgressName : $"{data.CurrentPoints}/{data.MaxProgressValue}";
		}

		return null;
	}
}
