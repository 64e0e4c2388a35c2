/*
 * Internal contract to finish or cancel work on an object by its id.
 */
namespace Locations.Logics
{
    internal interface IBuildingControl
    {
        void Finish(int objectId);
        void Cancel(int objectId);
    }
}
