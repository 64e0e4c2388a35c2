/*
 * Shared base for the statistics tab builders. It observes a statistics request, and when the
 * request notifies, or Build runs while data is present, it asks the subclass to turn the
 * request's data into a view model and assigns it to the view. Call order matters: construct,
 * inject the localization and sprite services, AddListeners, then Build. RemoveListeners stops
 * updates, and Dispose drops the request and view. The protected helpers format numbers,
 * percentages and localized labels, and build the rows and containers that subclasses append to
 * their lists.
 */
using System;
using System.Collections.Generic;
using Core;
using Pirates.Managers;
using UnityEngine;
using Injection;
using System.Linq;
using Pirates.UI.Models;
using Utilities;
using Pirates.Types;
using Observable = Core.Observable;

namespace Pirates.UI.Mediators
{
	public abstract class StatisticsBuilder<T, T1> : IDisposable, IStatisticsBuilder, IObserver where T1 : Observable
	{
		private const string kDefaultFormat = "{0}: {1}";
		private const string kDefaultWithSpaceFormat = "{0} {1}";

		[Inject]
		protected LocalizationManager _localizationManager;

		[Inject]
		protected ISpriteManager _spriteManager;

		private IStatisticRequest<T> _request;
		private IBehaviourWithModel<T1> _view;
		/// <summary>
		/// Set once a model has been built, so repeated tab switches skip rebuilding. AddListeners
		/// clears it, so the first Build after re-showing builds again.
		/// </summary>
		private bool _isAlreadyBuilded;

		/// <summary>
		/// Maps an int resource type id to its icon sprite name for subclasses. Ids outside the six
		/// resource types have no entry.
		/// </summary>
		protected readonly Dictionary<int, string> _resourceIconsMap;

		protected abstract T1 BuildModel(T data);

		/// <summary>
		/// For a builder whose view is handed over later, by Build(view).
		/// </summary>
		public StatisticsBuilder(IStatisticRequest<T> request)
			: this(request, null)
		{
		}

		public StatisticsBuilder(IStatisticRequest<T> request, IBehaviourWithModel<T1> view)
		{
			_request = request;
			request.ResetData();
			_view = view;
			_isAlreadyBuilded = false;

			_resourceIconsMap = new Dictionary<int, string>();
			_resourceIconsMap.Add((int) ResourceType.Food, "statistics_resource_food");
			_resourceIconsMap.Add((int) ResourceType.Energy, "statistics_resource_crystals");
			_resourceIconsMap.Add((int) ResourceType.Gold, "statistics_resource_gold");
			_resourceIconsMap.Add((int) ResourceType.Iron, "statistics_resource_iron");
			_resourceIconsMap.Add((int) ResourceType.Stone, "statistics_resource_stone");
			_resourceIconsMap.Add((int) ResourceType.Wood, "statistics_resource_wood");
		}

		public void Dispose()
		{
			_request = null;
			_view = null;
		}

		public void AddListeners()
		{
			_isAlreadyBuilded = false;
			_request.AddObserver(this);
		}

		public void RemoveListeners()
		{
			_request.RemoveObserver(this);
		}

		public void Build()
		{
			// Once built, later refreshes arrive only through OnObjectChanged from the request.
			if (_isAlreadyBuilded)
				return;

			// Without data nothing is built yet; the model arrives when the request notifies its
			// observers.
			if (_request.Data != null)
				OnObjectChanged(null);
		}

		public void Build(object view)
		{
			_view = (IBehaviourWithModel<T1>) view;
			Build();
		}

		/// <summary>
		/// The request calls this on change, and Build calls it with null. The argument is ignored
		/// and the view's model is always replaced with one built from the request's current data.
		/// </summary>
		public void OnObjectChanged(Observable observable)
		{
			_isAlreadyBuilded = true;
			_view.Model = BuildModel(_request.Data);
		}

		protected string BuildValue(float value)
		{
			// Rounds to the nearest int first, so fractions never reach the text, e.g. 12.6 is
			// shown as the number text for 13.
			return TextsUtilites.GetNumberText(Mathf.RoundToInt(value));
		}

		protected string BuildDefaultString(string key, string name)
		{
			return string.Format(kDefaultFormat, _localizationManager.Get(key), _localizationManager.Get(name));
		}

		protected string BuildDefaultWithSpaceString(string key, string name)
		{
			return string.Format(kDefaultWithSpaceFormat, _localizationManager.Get(key), _localizationManager.Get(name));
		}

		protected StatisticsValue BuildStatisticsValue(string key, float value)
		{
			var color = value < 0 ? StatisticsColor.Red : StatisticsColor.Normal;
			return new StatisticsValue(key, _localizationManager.Get(key), BuildValue(value), color);
		}

		protected ThreeColumnsStatisticsValue BuildThreeColumnsStatisticsValue(string key, float value, int middleValue)
		{
			var color = value < 0 ? StatisticsColor.Red : StatisticsColor.Normal;
			return new ThreeColumnsStatisticsValue(key, _localizationManager.Get(key), BuildValue(value), BuildValue(middleValue), color);
		}

		protected StatisticsValue BuildBonusStatisticsValue(BonusStatistic bonus)
		{
			return new StatisticsValue(bonus.Name, BuildDefaultWithSpaceString(bonus.Type.ToString().ToLower(), bonus.Name), BuildBonusValue(bonus.Value));
		}

		protected StatisticsValue BuildBonusStatisticsValue(string key, float value)
		{
			return new StatisticsValue(key, _localizationManager.Get(key), BuildBonusValue(value));
		}

		protected string BuildBonusesValue(List<BonusStatistic> bonuses)
		{
			var total = bonuses.Sum(temp => temp.Value);
			return BuildBonusValue(total);
		}

		protected string BuildBonusValue(float value)
		{
			// Only positive values get a "+". Negatives carry their own minus sign, and zero gets
			// no sign.
			var sign = value > 0 ? "+" : string.Empty;
			sign = value == 0 ? string.Empty : sign;
			// Values that look whole print without decimals and others with one, e.g. 12.0 gives
			// "+12%" and 12.34 gives "+12.3%", because Round(12.34)=12 differs from
			// Round(123.4)/10=12.3.
			var format = Mathf.Round(value) == (Mathf.Round(value * 10)/10f) ? "{0}{1:N0}%" : "{0}{1:0.0}%";
			return string.Format(format, sign, value);
		}

		protected ContainerStatisticsValue BuildContainerStatisticsValue(List<ContainerStatisticsValue> result, string name, List<BonusStatistic> bonuses)
		{
			// An empty bonus list produces no row and returns null.
			if (bonuses.Count == 0)
				return null;

			// The header shows the summed percentage of all bonuses. Each child shows its own
			// signed percentage, labelled with the lowercased enum type name and the bonus name.
			var model = new ContainerStatisticsValue(name, _localizationManager.Get(name), BuildBonusesValue(bonuses));

			foreach (var bonus in bonuses)
			{
				var item = new StatisticsValue(bonus.Name, BuildDefaultString(bonus.Type.ToString().ToLower(), bonus.Name), BuildBonusValue(bonus.Value));
				model.Items.Add(item);
			}

			result.Add(model);
			return model;
		}

		protected ContainerStatisticsValue BuildContainerStatisticsValue(List<ContainerStatisticsValue> result, List<BonusStatistic> bonuses)
		{
			if (bonuses.Count == 0)
				return null;

			var bonus = bonuses.FirstOrDefault();
			var model = new ContainerStatisticsValue(bonus.Name, _localizationManager.Get(bonus.Name), BuildBonusesValue(bonuses));

			foreach (var temp in bonuses)
			{
				var item = new StatisticsValue(temp.Name, BuildDefaultString(temp.Type.ToString().ToLower(), temp.Name), BuildBonusValue(temp.Value));
				model.Items.Add(item);
			}

			result.Add(model);
			return model;
		}

		protected void BuildContainerStatisticsRoundValue(List<ContainerStatisticsValue> result, string name, List<BonusStatistic> bonuses)
		{
			if (bonuses.Count == 0)
				return;
			// The sum is rounded once for the header, but each child is rounded separately, so the
			// children may not add up to the header, e.g. 0.4 + 0.4 shows 1 above two rows of 0.
			int totalPoints = Mathf.RoundToInt(bonuses.Sum(temp => temp.Value));
			var model = new ContainerStatisticsValue(name, _localizationManager.Get(name), BuildValue(totalPoints));

			foreach (var bonus in bonuses)
			{
				var item = new StatisticsValue(bonus.Name, BuildDefaultString(bonus.Type.ToString().ToLower(), bonus.Name), BuildValue(bonus.Value));
				model.Items.Add(item);
			}

			result.Add(model);
		}

		protected ContainerStatisticsValue BuildContainerStatisticsValue(List<ContainerStatisticsValue> result, string name, string strValue, bool isRed = false)
		{
			var model = new ContainerStatisticsValue(name, _localizationManager.Get(name), strValue, isRed);
			result.Add(model);
			return model;
		}

		protected ThreeColumnsContainerStatisticsValue BuildThreeColumnsContainerStatisticsValue(List<ContainerStatisticsValue> result, string name, string strValue, bool isRed = false)
		{
			var model = new ThreeColumnsContainerStatisticsValue(name, _localizationManager.Get(name), strValue, isRed);
			result.Add(model);
			return model;
		}
	}
}
