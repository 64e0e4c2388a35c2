/*
 * Places a spell effect in a location: SetContent sets the Id and level, looks up the spell record
 * and starts loading its prefab, and the view's radius follows Range.
 */
using System;
using Pirates;
using Pirates.Records;
using Common;
using UnityEngine;
using Injection;
using Records.Initialization;
namespace Locations 
{
	public class LocationSpell : LocationObject 
	{
		
		[Inject]
		private SpellRecordMap _spellRecordMap;
		[Inject]
		private FightsDataRecordMap _fightsDataRecordMap;
		
		
		
		private float _finishTime;
		
		private SpellRecord _spell;
		
		private float _range;
		
		public LocationSpell() 
		{
		}
		
		public void SetContent(int objectId, int spellId, int level) 
		{
			Id = objectId;
			_spell = _spellRecordMap.GetById(spellId);
			_level = level;
			// The handler is subscribed before LoadView, so the current range reaches the view
			// once it arrives.
			VIEW_UPDATED += ViewUpdatedHandler;
			LoadView(_spell.prefab, false);
		}

		

		public override void Dispose() 
		{
			base.Dispose();
			
		}
		private void ViewUpdatedHandler(LocationObject obj) 
		{
			UpdateRadius();
		}

		public float Range 
		{
			get 
			{
				return _range;
			} 
			set 
			{
				// Setting the same value again skips the view update.
				if (_range != value) 
				{
					_range = value;
					UpdateRadius();
				}
			}
		}

		/// <summary>
		/// Does nothing until a LocationSpellView is loaded; ViewUpdatedHandler applies the range
		/// at that point.
		/// </summary>
		private void UpdateRadius() 
		{
			LocationSpellView view = LocationObjecView as LocationSpellView;
         	if (view) 
         	{
             	view.Radius = _range;
    		}
		}
		
		public SpellRecord SpellInfo 
		{
			get 
			{
				return _spell;
			}
		}
		
		public SpellLevelRecord SpellLevelInfo
		{
			get 
			{
				// Looks up the record for the current Level.
				return _spell.GetLevel(Level);
			}
		}
	}
}
