/*
 * Research levels for modes, which report Mode as their type and only change GetLevel. Time and
 * icon fall back to the base values of 0 and null.
 */
using Pirates;

namespace Locations.Managers
{
	using Types = Pirates.Types;
	public class ModeResearchLevelController : ResearchLevelController
	{
		public override void SetLevel (int id, int level)
		{
			base.SetLevel (id, level);
		}
		public override int GetTime (int id)
		{
			return base.GetTime (id);
		}
		/// <summary>
		/// An unset or zero level reads as 1, so the first LevelUp stores 2.
		/// </summary>
		public override int GetLevel (int id)
		{
			int currentLevel = base.GetLevel (id);
			return currentLevel > 0 ? currentLevel : 1;
		}
		public override void LevelUp (int id)
		{
			base.LevelUp (id);
		}
		public override void Start (int id)
		{
			base.Start (id);
		}
		public override void Finish (int id)
		{
			base.Finish (id);
		}
		public override string GetResearchIcon (int id)
		{
			return base.GetResearchIcon (id);
		}
		private int GetCheckedLevel ()
		{
			return 0;
		}
		public override Types.ResearchType GetResearchType ()
		{
			return Types.ResearchType.Mode;
		}
	}
}
