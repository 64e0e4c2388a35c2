/*
 * Filters that match requirement records only on fields that were explicitly set, plus a buy-price
 * lookup for items. Each filter field has a paired flag, set by its property setter or by a
 * constructor. Compare checks only flagged fields, so Empty matches everything and a null record
 * matches any filter.
 */
namespace Pirates.Managers
{
	using System;


	using Constants;

	using Injection;

	using Managers;

	using Records;
	using Records.Initialization;
	using global::Records.Initialization;

	using Types;

	using UnityEngine;

	public struct RequirementActorFilter
	{
		/// <summary>
		/// A default struct has no flags set, so its Compare always returns true.
		/// </summary>
		public static readonly RequirementActorFilter Empty = new RequirementActorFilter();

		private bool _instant;
		public bool Instant
		{
			get { return _instant; }
			// Assigning a property makes that field part of the match, even at its default value;
			// for example, setting Id to 0 then requires id 0.
			set { _instant = value; _instantF = true; }
		}
		private bool _instantF;

		private GameObjectType _actor;
		public GameObjectType Actor
		{
			get { return _actor; }
			set { _actor = value; _actorF = true; }
		}
		private bool _actorF;


		private GameActionType _action;
		public GameActionType Action
		{
			get { return _action; }
			set { _action = value; _actionF = true; }
		}
		private bool _actionF;

		private int _id;
		public int Id
		{
			get { return _id; }
			set { _id = value; _idF = true; }
		}
		private bool _idF;

		private int _level;
		public int Level
		{
			get { return _level; }
			set { _level = value; _levelF = true; }
		}
		private bool _levelF;

		/// <summary>
		/// Copies and flags all five fields, so the filter matches only records equal to this one
		/// on all of them.
		/// </summary>
		public RequirementActorFilter(RequirementActorRecord target)
		{
			_actor = target.actor;
			_actorF = true;

			_action = target.action;
			_actionF = true;

			_id = target.id;
			_idF = true;

			_level = target.level;
			_levelF = true;

			_instant = target.instant;
			_instantF = true;
		}

		/// <summary>
		/// Returns false at the first flagged field that differs.
		/// </summary>
		public bool Compare(RequirementActorRecord other)
		{
			if (other != null)
			{
				if (_actorF && other.actor != Actor) { return false; }
				if (_actionF && other.action != Action) { return false; }
				if (_idF && other.id != Id) { return false; }
				if (_levelF && other.level != Level) { return false; }
				if (_instantF && other.instant != Instant) { return false; }
			}
			return true;
		}
	}

	public struct RequirementItemFilter
	{
		public static readonly RequirementItemFilter Empty = new RequirementItemFilter();

		private RequirementType _type;
		public RequirementType type
		{
			get { return _type; }
			set { _type = value; _typeF = true; }
		}
		private bool _typeF;

		private int _id;
		public int id
		{
			get { return _id; }
			set { _id = value; _idF = true; }
		}
		private bool _idF;

		private int _value;
		public int value
		{
			get { return _value; }
			set { _value = value; _valueF = true; }
		}
		private bool _valueF;

		/// <summary>
		/// All three fields become part of the match.
		/// </summary>
		public RequirementItemFilter(RequirementType type, int id, int value)
		{
			_type = type;
			_typeF = true;

			_id = id;
			_idF = true;

			_value = value;
			_valueF = true;
		}

		public RequirementItemFilter(RequirementItemRecord requirementItemRecord)
		{
			_type = requirementItemRecord.type;
			_typeF = true;

			_id = requirementItemRecord.id;
			_idF = true;

			_value = requirementItemRecord.value;
			_valueF = true;
		}

		/// <summary>
		/// Returns false at the first flagged field that differs, and true for null.
		/// </summary>
		public bool Compare(RequirementItemRecord other)
		{
			if (other != null)
			{
				if (_typeF && other.type != type) { return false; }
				if (_idF && other.id != id) { return false; }
				if (_valueF && other.value != value) { return false; }
			}
			return true;
		}
	}

	public class RequirementManager
	{
		[Inject]
		private RequirementRecordMap _requirementRecordMap;

		/// <summary>
		/// Looks up the Item and Buy requirement for the record's id and level and returns the
		/// value of its first entry, or 0 when there is none.
		/// </summary>
		public int GetPrice(ItemRecord record)
		{
			RequirementActorRecord requirementTargetRecord = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id, record.level, false);
			int value = 0;
			if (requirementTargetRecord != null && requirementTargetRecord.GetFirst() != null)
			{
				value = requirementTargetRecord.GetFirst().value;
			}

			return value;
		}
	}
}
