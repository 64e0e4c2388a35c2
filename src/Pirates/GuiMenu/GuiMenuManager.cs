/*
 * Builds a child menu context under the given context and installs four things into it: the menu
 * mediator configuration, a configuration processor, an initialize processor built with false, and
 * a mediator manager. That context is not initialized until Config runs. Show, Hide, Reload and
 * IsShow all forward to the installed manager.
 */
using MVC.Configurations;
using UnityEngine;
using MVC.Initializations;
using Context;
using Pirates.UI;
namespace Pirates.GuiMenu
{
    public class GuiMenuManager : IConfigurable, IGuiMenuManager
    {
        private readonly GuiMenuContext _context;
        private GuiMenuMediatorManager _mediatorManager;

        public GuiMenuManager(IContext context) 
        {
            _context = new GuiMenuContext(context);
            _mediatorManager = new GuiMenuMediatorManager();
            _context.Install(new GuiMenuMediatorConfiguration());
            _context.Install(new ConfigurationProcessor());
            _context.Install(new InitializeProcessor(false));
            _context.Install(_mediatorManager);
        }   
        /// <summary>
        /// The context argument is ignored; only the child context built in the constructor is
        /// initialized here.
        /// </summary>
        public void Config(IContext context) 
        {
            _context.Initialize();
        }

        public void Show()
        {
            _mediatorManager.Show();
        }

        public void Hide()
        {
            _mediatorManager.Hide();
        }

        public void Reload()
        {
            _mediatorManager.Reload();
        }

        public bool IsShow { get { return _mediatorManager.IsShow; } }
    }
}
