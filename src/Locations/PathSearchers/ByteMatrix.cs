namespace Locations.PathSearchers
{
}
