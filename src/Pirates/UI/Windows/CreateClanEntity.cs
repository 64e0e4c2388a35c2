/*
 * Data holder with a single clan name field.
 */
namespace Pirates.UI.Windows
{
    public class CreateClanEntity
    {
        public string Name;
    }
}
