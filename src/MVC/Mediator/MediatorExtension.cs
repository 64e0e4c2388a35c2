/*
 * Installs MediatorContext twice: as IMediatorContext under the key "mediatorContext", and as its
 * own type with a null key.
 */
#region using

	using Context;

#endregion

namespace MVC.Mediator
{
	public class MediatorExtension : IExtension
	{
		public MediatorExtension()
		{
			
		}

		public void Extend (IContext context)
		{
			context.Install( new Link<MediatorContext, IMediatorContext> ("mediatorContext") );
			context.Install( new Link<MediatorContext, MediatorContext> (null) );
		}
	}
}
