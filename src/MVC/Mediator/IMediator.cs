/*
 * Mediate takes a value and UnMediate takes none; the generic form adds a typed Target.
 */
namespace MVC.Mediator
{
    public interface IMediator
    {
        void Mediate(object value);
        void UnMediate();
    }
    public interface IMediator<T> : IMediator
    {
        T Target { get; set; }
    }
}
