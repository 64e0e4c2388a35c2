/*
 * Read-only march data: id, duration as a double, and a returned flag.
 */
namespace Map
{
	public interface IMarchProgress
	{
		int Id { get; }
		double DurationTime { get; }
		bool IsReturned { get; }
	}
}
