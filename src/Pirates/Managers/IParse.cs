/*
 * Parses an object payload and reports whether initialization is needed.
 */
namespace Pirates.Managers
{
    public interface IParse
    {
        void Parse(object data);

        bool IsNeedToInit { get; }
    }
}
