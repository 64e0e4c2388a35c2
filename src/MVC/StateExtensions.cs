using Context;
namespace MVC
{

    public class StateExtensions : IExtension
	{
		
		public StateExtensions()
		{

		
		}

		/// <summary>
		/// StateDispatcher is registered under two APIs, each link with its own name.
		/// </summary>
		public void Extend(IContext context)
		{
			//создаем ссылку на экземпляр класса StateDispatcher и прокидываем зависимости к интерфейс IStateDispatcher
			context.Install(new Link<StateDispatcher, IStateDispatcher>("stateDispatcher"));
			//создаем ссылку на экземпляр класса StateDispatcher и прокидываем зависимости к интерфейсу IStateListener
			context.Install(new Link<StateDispatcher, IStateListener>("stateListener"));			
		}
	}
}
