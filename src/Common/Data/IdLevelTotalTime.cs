/*
 * Serializable id and level pair extended with a total time value.
 */
namespace Common.Data
{
	[System.Serializable]
	public class IdLevelTotalTime : IdLevel
	{
		public int totalTime;
	}
}
