/*
 * Region selection data that also carries a GerbKey for clan creation.
 */
namespace Pirates.UI.Windows.ClanSelectRegionPopup
{
    public class ClanSelectRegionForCreateData : ClanSelectRegionWindowData
    {
        public string GerbKey;
    }
}
