/*
 * Configures the shared MVC log when installed and sets its header. Production and pre-production
 * builds enable only the Exceptions channel. Any other build turns on time formatting and adds
 * every Channel value except All.
 */
using System;
using MVC.HUD;
using Pirates;
using Pirates.Managers;

namespace Pirates
{
	public class PiratesLoggerExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			MVC.Log.Header = "Pirates";
			if (global::Utilities.Defines.PRODUCTION || global::Utilities.Defines.PREDPROD)
			{
				MVC.Log.Channels.Add(Channel.Exceptions);
			}
			else
			{
				MVC.Log.IsUseTimeFormat = true;
				MVC.Log.Channels.Add(Channel.Test);
				MVC.Log.Channels.Add(Channel.Diagnostics);
				MVC.Log.Channels.Add(Channel.Tutorial);
				MVC.Log.Channels.Add(Channel.Guide);

				foreach (var item in EnumUtils.GetValues<Channel>())
				{
					if (item.Equals(Channel.All)) continue;
					MVC.Log.Channels.Add(item);
				}
			}
		}
	}
}
