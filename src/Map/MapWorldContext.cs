/*
 * Context for the world map that installs configuration and initialization processing together
 * with three world managers: cell views, click selection and tooltips.
 */
using MVC.Configurations;
using MVC.Initializations;

namespace Map
{
    public class MapWorldContext : MapContextBase
    {
        public MapWorldContext(Context.IContext parent) : base(parent)
        {
            Install(
                new ConfigurationProcessor(), 
                new InitializeExtension(), 
                new MapViewWorldManager(),
                new MapViewWorldSelectedItemManager(),
                new MapViewWorldToolTipManager()
            );
        }
    }
}
