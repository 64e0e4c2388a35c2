/*
 * Holds what a window needs to list, sort and buy or use an item, plus progress, timer and
 * free-button settings, as public fields and properties on WindowData. The constructor's -1
 * defaults leave NeedToSort false, and the bool conversion lets callers test an instance for null
 * before reading it.
 */
using UnityEngine;
using System;
using Pirates.Managers;
using Types;

namespace Pirates.UI.WindowsData
{
	public class BuyAndUseObjectData : WindowData
   	{
		public BuyAndUseObjectData()
		{
			ResourceID = -1;

			// TargetValue is set before CalculatingTargetValue copies it, so both start at -1; in
			// the other order the copy would be 0.
			TargetValue = -1;
			SortType = SortType.BestChoise;
			CalculatingTargetValue = TargetValue;
		}

		public ObjectsWindowData ItemsData;
		public float CalculatingTargetValue {get; set;}
		public float TargetValue;
		public ObjectData MainItem; 
		public BoostItem Boost;
		public string Title;
		public ViewState State;
		public int ResourceID;
		public SortType SortType {get; set;}
		public ItemTypes ItemType;
		public ItemActionType ActionType;
   		public string CategoryName;
   		public string HeroExpTitle;
		public int CurrentLevel;
		public long CurrentPoints;
		public long TotalLevelPoints;
		public string NextLevelPointsText;
		public string AdditionalTitleText {get; set;}
		public bool NeedToSort
		{
			get
			{
				// Zero counts as a target; only negative values, such as the -1 default, turn
				// sorting off.
				return TargetValue >= 0;
			}
		}

   		public string CountMessageZero;
   		public string CountMessageGreatThenZero;

   		public string ProgressTitle;
   		public string ProgressName;
   		public string NotActive;
   		public string BuyText;
   		public string UseText;
   		public float ProgressValue;
		public float MinProgressValue;
		public float MaxProgressValue;
   		public string TimeLeft;

   		public int TargetID;
   		public Pirates.Types.GameObjectType ObjectType;
   		public bool ShowFreeButton;
   		public Func<float> ProgressAction;
   		public Func<bool> ShowFreeButtonHandler;
   		public Action OnFreeButtonPressHandler;

   		public AcceleratedItem AcceleratedItem;
   		public RuneItem RuneItem;
   		public bool IsQuest;
   		public bool IsLocalized;

		public static implicit operator bool(BuyAndUseObjectData data)
		{
			return data != null;
		}

		public string Max;
		public string FreeText;
   	}
}
