/*
 * Builds a private HUD context from the given context and installs into it the HUD mediator
 * configuration, the configuration and initialize processors, and the HUD mediator manager type.
 * That context is initialized only later, when Config is called.
 */
using Context;
using MVC.Configurations;
using MVC.HUD;
using MVC.Initializations;
using MVC.Unity;
using Pirates.UI;

namespace Pirates
{
    public class HUDManager : IHUDManager, IConfigurable
    {
        private readonly HUDContext _context;

        public HUDManager(IContext context)
        {
            _context = new HUDContext(context);
            _context.Install(new HUDMediatorConfiguration());
            _context.Install(new ConfigurationProcessor());
            _context.Install(new InitializeProcessor(false));
            _context.Install(typeof(HUDMediatorManager));
        }

        public void Config(IContext context)
        {
            _context.Initialize();
        }
    }
}
