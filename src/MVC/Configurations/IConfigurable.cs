/*
 * Contract for objects that configure themselves from a supplied context.
 */
namespace MVC.Configurations
{
    public interface IConfigurable
    {
        void Config(Context.IContext context);
    }


}
