/*
 * An empty class with no fields, properties or methods.
 */
namespace Pirates.UI.Entity
{
    public class LogWindowData
    {
    }
}
