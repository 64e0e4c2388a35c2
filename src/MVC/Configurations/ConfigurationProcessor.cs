/*
 * During Process, hands the injected context to every linked instance that implements
 * IConfigurable; Setup and Dispose do nothing.
 */
#region using

	using System;
	using Context;
	using Injection;

#endregion

namespace MVC.Configurations
{
	public class ConfigurationProcessor : IDisposable, IProcessor
	{
		[Inject]
		private IContext _context;

		#region Disposable

			public void Dispose () 
			{
			}

		#endregion

		#region Process

			public void Setup (Link[] links) 
			{
			}

			public void Process (Link[] links)
            {
				foreach (var link in links)
				{
					// Links whose instance is not configurable are skipped.
					var config = link.Instance as IConfigurable;
					if (config != null)
					{
						config.Config(_context);
					}
				}
			}

		#endregion
	}
}
