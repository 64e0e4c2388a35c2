/*
 * Contract for objects driven by calls to Tick.
 */
namespace MVC
{
    public interface ITick
    {
        void Tick();
    }
}
