/*
 * Names Unity layer numbers as constants, so layer checks and masks share one definition.
 */
namespace INPUT.Data
{
    public class InputConfig
    {
        public const int LocationLayer         = 12;
        public const int BuildingUILayer       = 10;
        public const int BuildingUISelectedLayer = 16;

        public const int DefaultLayer          = 0;
    }
}
