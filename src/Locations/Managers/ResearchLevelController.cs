/*
 * Keeps a research level per id and raises OnLevelUp with the research type and id whenever a
 * level rises. Subclasses override GetLevel, GetTime, GetResearchIcon and GetResearchType. LevelUp
 * reads through the virtual GetLevel, so a subclass's level floor applies.
 */
using System;
using System.Collections.Generic;
using Pirates;

namespace Locations.Managers
{
	using Types = Pirates.Types;
	public class ResearchLevelController
	{
		/// <summary>
		/// Maps id to stored level. Ids that were never set read as 0 through GetLevel.
		/// </summary>
		protected Dictionary<int, int> _levels;
		private readonly OneListener<Types.ResearchType, int> _onLevelUp = new OneListener<Types.ResearchType, int> ();

		public event Action<Types.ResearchType, int> OnLevelUp
		{
			add { _onLevelUp.Add (value); }
			remove { _onLevelUp.Remove (value); }
		}

		public ResearchLevelController ()
		{
			_levels = new Dictionary<int, int> ();
		}

		public virtual void Reset ()
		{
			_levels.Clear ();
		}

		public virtual void SetLevel (int id, int level)
		{
			if (_levels.ContainsKey (id))
			{
				_levels[id] = level;
			}
			else
			{
				_levels.Add (id, level);
			}
		}

		public virtual int GetLevel (int id)
		{
			int currentLevel;
			_levels.TryGetValue (id, out currentLevel);
			return currentLevel;
		}

		/// <summary>
		/// Stores GetLevel + 1 and then notifies listeners. Under a subclass that reads unset ids
		/// as 1, the first call stores 2.
		/// </summary>
		public virtual void LevelUp (int id)
		{
			SetLevel (id, GetLevel (id) + 1);
			if (_onLevelUp != null)
			{
				_onLevelUp.Invoke (GetResearchType (), id);
			}
		}

		/// <summary>
		/// Completing a research raises its level by one.
		/// </summary>
		public virtual void Finish (int id)
		{
			LevelUp (id);
		}

		public virtual void Start (int id)
		{
		}

		public virtual int GetTime (int id)
		{
			return 0;
		}

		public virtual string GetResearchIcon (int id)
		{
			return null;
		}

		public virtual Types.ResearchType GetResearchType ()
		{
			return Types.ResearchType.Unit;
		}
	}
}
