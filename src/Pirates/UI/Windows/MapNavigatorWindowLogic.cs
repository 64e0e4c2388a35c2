using Injection;
using Locations.Logics;
using Map;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Utilities;
using TimeUtilites = Pirates.Utilities.TimeFormat;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Контролирует и предоставляет данные списка островов
	/// </summary>
	public sealed class MapNavigatorWindowLogic
	{
		#region Injections

		#pragma warning disable 0649
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private PlayerInfo _playerInfo;
		[Inject] private TimeUtilites _timeFormat;
		[Inject] private MapUserManager _mapUserManager;
		[Inject] private MapMarchManager _mapMarchManager;
		#pragma warning restore 0649

		#endregion

		#region Const Values

		private static readonly Color kGreenColor = new Color ( 0.2352941176470588f, 0.4745098039215686f, 0.2039215686274510f );
		private static readonly Color kRedColor = new Color ( 0.6666666666666666f, 0.1764705882352941f, 0.2117647058823530f );

		#endregion

		#region Types Of Navigation

		private readonly Dictionary<MapIslandType, string> _islandLocalizationKeys;
		private readonly Dictionary<int, Range> _playerIslandLevels;
		private readonly Dictionary<int, Range> _otherIslandLevels;

		/// <summary>
		/// Builds the level bands the picker lists. Index 0 is always the all-levels entry.
		/// </summary>
		public MapNavigatorWindowLogic ()
		{
			_playerIslandLevels = new Dictionary<int, Range> ();
			// count 21 is above 2, so GetNameByIslandLevel shows it as "all levels".
			_playerIslandLevels.Add ( 0, new Range ( 1, 21 ) );
			for (var i = 0; i < 7; i++)
			{
				// Player bands start at 1, 4, 7 ... 19 with count 2, shown as "1-3", "4-6" ...
				// "19-21".
				_playerIslandLevels.Add ( i + 1, new Range ( i * 3 + 1, 2 ) );
			}
			_otherIslandLevels = new Dictionary<int, Range> ();
			// count 6 is above 2, so this entry is named "all levels" too.
			_otherIslandLevels.Add ( 0, new Range ( 1, 6 ) );
			for (var i = 1; i < 7; i++)
			{
				// Count 0 means a single level: indices 1..6 map to levels 1..6, shown as "1 Lvl"
				// and so on.
				_otherIslandLevels.Add ( i, new Range ( i, 0 ) );
			}
			// Every MapIslandType must have a key here; GetIslandTypes names each enum value and a
			// missing key throws KeyNotFoundException.
			_islandLocalizationKeys = new Dictionary<MapIslandType, string>();
			_islandLocalizationKeys.Add(MapIslandType.Player, "map_base_player");
			_islandLocalizationKeys.Add(MapIslandType.Food, "map_depo_food");
			_islandLocalizationKeys.Add(MapIslandType.Gem, "map_depo_crystal1");
			_islandLocalizationKeys.Add(MapIslandType.Gold, "map_depo_gold");
			_islandLocalizationKeys.Add(MapIslandType.Iron, "map_depo_iron");
			_islandLocalizationKeys.Add(MapIslandType.Monster, "map_npc");
			_islandLocalizationKeys.Add(MapIslandType.Monster_Base, "map_depo_npc");
			_islandLocalizationKeys.Add(MapIslandType.Stone, "map_depo_stone");
			_islandLocalizationKeys.Add(MapIslandType.Wood, "map_depo_wood");
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Получаем список всех доступных для выбора типов островов
		/// </summary>
		/// <returns>Типы островов</returns>
		public List<MapChooseIslandItemModel> GetIslandTypes()
		{
			var result = new List<MapChooseIslandItemModel> ();
			foreach (var type in EnumUtils.GetValues<MapIslandType> ())
			{
				result.Add ( new MapChooseIslandItemModel ( GetNameByIslandType ( type ), ( int )type ) );
			}
			return result;
		}
		/// <summary>
		/// Получаем список уровней острова по выбранному типу
		/// </summary>
		/// <param name="islandType">Тип острова</param>
		/// <returns>Уровни островов выбраного типа</returns>
		public List<MapChooseIslandItemModel> GetIslandLevels(MapIslandType islandType)
		{
			var result = new List<MapChooseIslandItemModel>();
			// Level indices run from 0 to Count-1, so they match the dictionary keys built in the
			// constructor.
			var levels = GetMaxCountLevelsByType (islandType);
			for (var i = 0; i < levels; i++)
			{
				result.Add(new MapChooseIslandItemModel(GetNameByIslandLevel(islandType, i), i));
			}
			return result;
		}
		/// <summary>
		/// Получаем количество доступных уровней для острова по его типу
		/// </summary>
		/// <param name="islandType">Тип острова</param>
		/// <returns>Колличество уровней для острова определенного типа</returns>
		public int GetMaxCountLevelsByType ( MapIslandType islandType )
		{
			return islandType == MapIslandType.Player ?
				_playerIslandLevels.Count : _otherIslandLevels.Count;
		}

		/// <summary>
		/// Получаем диапозон уровней для острова по его индексаци
		/// </summary>
		/// <param name="levelIndex">Индекс выбранного уровня</param>
		/// <returns>Значения диапозона выбранного уровня</returns>
		public Range GetRangeByIslandLevel(MapIslandType islandType, int levelIndex)
		{
			// levelIndex must be an existing key (player 0..7, others 0..6), or the lookup throws.
			return islandType == MapIslandType.Player ?
				_playerIslandLevels[levelIndex] : _otherIslandLevels[levelIndex];
		}

		/// <summary>
		/// Получаем название уровня для выбранного острова
		/// </summary>
		/// <param name="islandType">Тип острова</param>
		/// <param name="levelIndex">Индекс уровня</param>
		/// <returns>Название уровня</returns>
		public string GetNameByIslandLevel(MapIslandType islandType, int levelIndex)
		{
			var range = GetRangeByIslandLevel(islandType, levelIndex);
			// Any count above 2 stands for the all-levels band; counts 1 and 2 fall through to the
			// "from-to" form.
			if (range.count > 2)
			{
				return _localizationManager.Get ( "all_levels" );
			}
			if (range.count == 0)
			{
				return $"{range.from} {_localizationManager.Get ( UIText.Lvl )}";
			}
			// The upper bound is from+count, e.g. from 4, count 2 gives "4-6".
			return $"{range.from}-{range.from + range.count} {_localizationManager.Get ( "levels" )}";
		}

		/// <summary>
		/// Получаем имя типа игрового острова
		/// </summary>
		/// <param name="type">Тип игрового острова</param>
		/// <returns>Локализованное название типа острова</returns>
		public string GetNameByIslandType(MapIslandType type)
		{
			return _localizationManager.Get ( _islandLocalizationKeys[type] );
		}

		/// <summary>
		/// Конвертирует данные о островах для заполнения списка
		/// </summary>
		/// <param name="islands">Конвертируемые данные</param>
		/// <returns>Готовые к отображению данные</returns>
		public IEnumerable<MapNavigatorModel> ConvertIslands(MapNavigatorData[] islands)
		{
			if (islands == null)
			{
				return new List<MapNavigatorModel> ();
			}
			// Leaves out the island at the player's own coordinates so the player's base is not
			// listed.
			islands = islands.Where ( temp => temp.Coords != _mapUserManager.Coords ).ToArray ();
			return Array.ConvertAll ( islands, ConvertIsland );
		}
		/// <summary>
		/// Обновляем состояние прогресса похода
		/// </summary>
		/// <param name="model">Обновляемая модель</param>
		/// <param name="march">Обновляемый поход</param>
		public void UpdateMarch(MapNavigatorMarchModel model, MapMarch march)
		{
			model.Info = new MapNavigatorMarchData(march);
			var key = UIText.Attack;
			switch (march.Type)
			{
				case MarchType.Fight:      key = UIText.Attack; break;
				case MarchType.Assault:    key = "storm"; break;
				case MarchType.Deposit:    key = UIText.Extraction; break;
				case MarchType.Resources:  key = UIText.Caravan; break;
				case MarchType.Scouting:   key = UIText.Spy; break;
			}
			if ( march.TargetType == MapMarchObjectType.Npc &&
			    march.Type == MarchType.Deposit )
			{
				key = UIText.Attack;
			}
			model.LabelName = _localizationManager.Get ( key );
			UpdateMarchProgress(model);
		}
		/// <summary>
		/// Обновляем текущее состояние прогресса похода
		/// </summary>
		/// <param name="result">Обновляемая модель</param>
		/// <returns>Был ли поход вернулся и требуется ли его отобразить</returns>
		public bool UpdateMarchProgress(MapNavigatorMarchModel result)
		{
			result.CurrentTime = GetCurrentTimeByMarch ( result.Info );
			// DurationTime minus CurrentTime is never negative here, because GetCurrentTimeByMarch
			// caps elapsed time at the duration.
			result.LabelRemainingTime = _timeFormat.BuildFormat(( float )( result.Info.DurationTime - result.CurrentTime ), false, true, true, true, true);
			if (result.Info.Status == MarchStatus.Standing && result.Info.Type == MarchType.Deposit)
			{
				// Only extraction trips that are standing show collected amount over total, e.g.
				// 500 of 1000 at half time gives "500/1000".
				var progress = Mathf.Clamp01 ( ( float )( result.CurrentTime / result.DurationTime ) );
				var text = "{0:N0}/{1}";
				// The time part is added only when the formatter returns text, so a finished trip
				// shows just the amounts.
				if (!string.IsNullOrEmpty(result.LabelRemainingTime)) text += " ({2})";
				result.LabelRemainingTime = string.Format(text, (result.Info.CountResources * progress), result.Info.CountResources, result.LabelRemainingTime);
			}
			result.SetChanged();
			// Returns false only for a trip marked returned whose time is used up; callers can
			// drop it from the list.
			return !result.IsReturned || result.Info.DurationTime - result.CurrentTime > 0;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Получаем текущее состояние прогресса похода
		/// </summary>
		/// <param name="data">Данные похода</param>
		private double GetCurrentTimeByMarch( MapNavigatorMarchData data )
		{
			var currentTime = TimeManager.unscaledTime;
			// Elapsed time is capped at the duration so progress and time left stay within bounds
			// once the trip is over.
			return Math.Min ( currentTime - data.CreatedTime, data.DurationTime );
		}
		/// <summary>
		/// Преобрарузем полученные данные
		/// </summary>
		/// <param name="data">Полученные данные</param>
		/// <returns>Модель, подготовленная к отображению</returns>
		private MapNavigatorModel ConvertIsland(MapNavigatorData data)
		{
			// Data of any other subtype leaves result null and the next line throws.
			MapNavigatorModel result = null;
			if (data is MapUserNavigatorData)
			{
				result = ConvertIsland (data as MapUserNavigatorData);
			}
			if (data is MapDepositNavigatorData)
			{
				result = ConvertIsland (data as MapDepositNavigatorData);
			}
			if (data is MapNpcNavigatorData)
			{
				result = ConvertIsland(data as MapNpcNavigatorData);
			}
			result.Distance = string.Format("{0:N0}{1}", result.Info.Distance, _localizationManager.Get(UIText.KM));
			result.Coords = TextsUtilites.GetCoordinatesText(result.Info.Coords);
			result.Marches = ConvertMarches ( _mapMarchManager.User.GetMarchesOnCoord ( _playerInfo.UserId, data.Coords ).ToList () );
			// Trips to the same island are shown oldest first.
			result.Marches.SortBy(temp => temp.Info.CreatedTime);
			return result;
		}
		/// <summary>
		/// Преобразуем данные о игроках
		/// </summary>
		/// <param name="data">Полученные данные</param>
		/// <returns>Готовую к отображению модель</returns>
		private MapNavigatorModel ConvertIsland(MapUserNavigatorData data)
		{
			var model = new MapUserNavigatorModel ( data );
			model.BaseIcon = _spriteManager.GetSprite(data.BaseIcon);
			model.Icon = _spriteManager.GetSprite(data.Icon);
			model.IsInSameClan = IsInTheSameClan ( data.ClanId );
			model.ColorName = model.IsInSameClan ? kGreenColor : kRedColor;
			model.LevelName = data.BaseLevel.ToString ();
			return model;
		}
		/// <summary>
		/// Преобразуем данные группы походов
		/// </summary>
		/// <param name="marches">Походы</param>
		/// <returns>Готовую к отображению модель</returns>
		private List<MapNavigatorMarchModel> ConvertMarches(List<MapMarch> marches)
		{
			return marches.ConvertAll ( ConvertMarch );
		}

		/// <summary>
		/// Преобразуем данные похода
		/// </summary>
		/// <param name="march">Поход</param>
		/// <returns>Готовую к отображению модель</returns>
		private MapNavigatorMarchModel ConvertMarch(MapMarch march)
		{
			var model = new MapNavigatorMarchModel ();
			UpdateMarch ( model, march );
			return model;
		}

		/// <summary>
		/// Преобразуем данные острова с ресурсами
		/// </summary>
		/// <param name="data">Полученные данные</param>
		/// <returns>Готовую к отображению модель</returns>
		private MapNavigatorModel ConvertIsland(MapDepositNavigatorData data)
		{
			var model = new MapDepositNavigatorModel (data);
			model.Icon = _spriteManager.GetSprite ( data.Icon );
			model.OwnerColorName = IsInTheSameClan ( data.OwnerClanId ) ? kGreenColor : kRedColor;
			// An owner id of 0 or less means the deposit has no owner; the owner color is still
			// set either way.
			model.IsContainsOwner = data.OwnerId > 0;
			model.OwnerIcon = _spriteManager.GetSprite ( data.OwnerIcon );
			model.ResourcesLeft = PriceFormat.Format ( data.ResourcesLeft );
			model.Name = _localizationManager.Get ( data.Name );
			model.LevelName = data.Level.ToString ();
			model.ResourceIcon = IconByResource ( data.ResourceId );
			model.ResourceName = string.Format ( "{0}: ", NameByResource ( data.ResourceId ) );
			model.IsInTheSameClan = IsInTheSameClan ( data.OwnerClanId );
			return model;
		}
		/// <summary>
		/// The ids must match the ones in IconByResource; an id not listed throws
		/// KeyNotFoundException.
		/// </summary>
		private string NameByResource(int resourceId)
		{
			var replace = new Dictionary<int, string>();
			replace.Add(2, UIText.FOOD);
			replace.Add(6, UIText.GOLD);
			replace.Add(4, UIText.ORE);
			replace.Add(5, UIText.STONE);
			replace.Add(3, UIText.WOOD);
			replace.Add(1, "gems");
			return _localizationManager.Get ( replace[resourceId]);
		}
		private AsyncSprite IconByResource ( int resourceId )
		{
			var replace = new Dictionary<int, string> ();
			replace.Add ( 2, "icon_resource_food" );
			replace.Add ( 6, "icon_resource_gold" );
			replace.Add ( 4, "icon_resource_iron" );
			replace.Add ( 5, "icon_resource_stone" );
			replace.Add ( 3, "icon_resource_wood" );
			replace.Add ( 1, "icon_resource_crystal" );
			return _spriteManager.GetSprite ( replace[resourceId] );
		}
		/// <summary>
		/// Преобразуем данные монстров
		/// </summary>
		/// <param name="data">Полученные данные</param>
		/// <returns>Готовую к отображению модель</returns>
		private MapNavigatorModel ConvertIsland(MapNpcNavigatorData data)
		{
			var model = new MapNpcNavigatorModel(data);
			model.Icon = _spriteManager.GetSprite(data.Icon);
			model.LifeTimeTo = _timeFormat.BuildDynamicFormat(data.LifeTimeTo);
			model.Name = _localizationManager.Get(data.Name);
			model.LevelName = data.Level.ToString ();
			return model;
		}
		private bool IsInTheSameClan ( int clanId )
		{
			// Without the HasClan check, a clanless player could match a clanless island just
			// because both clan ids are equal.
			return _playerInfo.ClanId.Equals ( clanId ) && _playerInfo.HasClan;
		}
		#endregion // Private Methods
	}
}
