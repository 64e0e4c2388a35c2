/*
 * Shows hero experience progress from a BuyAndUseObjectData, switching between a progress layout
 * and a max layout. The max layout applies when CurrentPoints equals TotalLevelPoints. In that
 * case the level labels, points label and next-level message are hidden and the slider is filled.
 */
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
namespace Pirates.UI.Views
{
	
public class HeroExpView : MonoBehaviour
{
	[SerializeField] private Text _currentLevel;
	[SerializeField] private Text _nextLevel;

	[SerializeField] private Text   _currentHeroLevel;
	[SerializeField] private Slider _currentProgress;
	[SerializeField] private Text   _pointsLbl;
	[SerializeField] private Text   _maxText;
	[SerializeField] private GameObject _maxProgressWrapper;
	[SerializeField] private GameObject _progressWrapper;
	[SerializeField] private Text       _nextLevelMessage;
	[SerializeField] private Text       _currentMaxHeroLevel;

	[SerializeField] private Text _additionalText;
	
	public void SetContent(BuyAndUseObjectData data)
	{
		if(!data) return;
		
		if (_currentHeroLevel)
		{
			_currentHeroLevel.text = data.HeroExpTitle;
		}
		var isMax = data.CurrentPoints == data.TotalLevelPoints;
		
		if (_currentLevel)
		{
			if (!isMax)
			{
				// Inside this branch the points differ from the total, so this label shows
				// CurrentLevel and the next one shows CurrentLevel + 1.
				_currentLevel.text = (data.CurrentPoints == data.TotalLevelPoints ? data.CurrentLevel - 1 : data.CurrentLevel).ToString();
			}
			if(_currentLevel.transform.parent) _currentLevel.transform.parent.gameObject.SetActive(!isMax);
		}
		if (_nextLevel)
		{
			if (!isMax)
			{
				_nextLevel.text = (data.CurrentPoints == data.TotalLevelPoints ? data.CurrentLevel : data.CurrentLevel + 1).ToString();
			}
			if(_nextLevel.transform.parent) _nextLevel.transform.parent.gameObject.SetActive(!isMax);
		}
		if (_pointsLbl)
		{
			_pointsLbl.text = $"{PriceFormat.FormatWhite(data.CurrentPoints)}/{PriceFormat.FormatWhite(data.TotalLevelPoints)}";
			_pointsLbl.gameObject.SetActive(!isMax);
		}
		if (_currentProgress)
		{
			_currentProgress.minValue = 0;
			_currentProgress.maxValue = 1;
			
			if (isMax)
			{
				_currentProgress.value = 1;
			}
			else
			{
				// Normalizes progress within the level to 0–1: points 150, min 100 and total 300
				// give 50 / 200 = 0.25. The double cast makes the division fractional.
				var val = (double)(data.CurrentPoints - data.MinProgressValue) / (data.TotalLevelPoints - data.MinProgressValue);
				_currentProgress.value = (float)val;
			}
		}

		if (_maxText)
		{
			// The max text is set in every state; whether it shows depends on _maxProgressWrapper.
			_maxText.text = data.Max;
		}
		if (_maxProgressWrapper)
		{
			_maxProgressWrapper.SetActive(isMax);
		}

		if (_progressWrapper)
		{
			_progressWrapper.SetActive(!isMax);
		}

		if (_currentMaxHeroLevel)
		{
			_currentMaxHeroLevel.text = data.CurrentLevel.ToString();
		}

		if (_nextLevelMessage)
		{
			if (!isMax)
			{
				// For example, total 300 and points 150 append 150 after NextLevelPointsText.
				_nextLevelMessage.text = $"{data.NextLevelPointsText} {(data.TotalLevelPoints - data.CurrentPoints)}";
			}
			_nextLevelMessage.gameObject.SetActive(!isMax);
		}

		if (_additionalText)
		{
			_additionalText.text = data.AdditionalTitleText;
		}
		
	}
}
}
