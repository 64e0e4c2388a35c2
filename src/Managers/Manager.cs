/*
 * Abstract base for managers; it inherits timer behaviour unchanged.
 */
namespace Managers
{
	public abstract class Manager : TimerBehaviour
	{
		protected Manager() : base()
		{
		
		}
	}
}
