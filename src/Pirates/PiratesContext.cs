/*
 * Sets up the game context by installing four extensions when it is constructed: injection
 * descriptions, the general Pirates extensions, the managers and the records.
 */
using MVC;
using Pirates.Extensions;
using Pirates.Records;
using Pirates.Managers;

namespace Pirates
{
    public class PiratesContext : GameContext
    {
        public PiratesContext()
        {
            // All four extensions are passed in a single Install call, in this order.
            Install(
                    new InjectionDescriptionProviderExtension(),
                    new PiratesExtensions(),
                    new PiratesManagersExtension(),
                    new PiratesRecordsExtension()
            );
        }
    }

}
