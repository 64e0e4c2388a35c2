/*
 * Empty configuration hook: Config takes a context and changes nothing.
 */
namespace MVC.UI
{
    public class WindowMediatorConfiguration
    {
        public void Config(Context.IContext context)
        {
        }
    }
}
