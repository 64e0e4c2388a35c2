/*
 * When configured, binds popup windows to the POPUP canvas layer and regular windows to the
 * WINDOWS canvas layer.
 */
using Context;
using MVC.Configurations;
using MVC.Unity;

namespace Pirates.Managers
{
    public class WindowsLayerConfiguration : WindowsLayerConfigurationBase, IConfigurable
    {
        public void Config(IContext context)
        {
            Map(WindowType.POPUP, GetLayer(UILayer.POPUP));
            Map(WindowType.WINDOW, GetLayer(UILayer.WINDOWS));
        }
    }
}
