namespace Injection
{
    public interface IInject
    {
        /// <summary>
        /// Fills the [Inject] fields of target from the mappings.
        /// </summary>
        void Inject(object target);
    }
}
