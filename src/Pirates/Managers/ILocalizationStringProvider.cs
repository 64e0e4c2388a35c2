/*
 * Maps one string to another for localization.
 */
namespace Pirates.Managers
{
    public interface ILocalizationStringProvider
    {
        string Get(string value);
    }
}
