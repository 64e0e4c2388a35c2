/*
 * Inherits the market param mediator unchanged, showing the same level-1 against max-level param
 * bar.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingParamWarPBMediator : InfoBuildingParamMarketPBMediator
    {
        public InfoBuildingParamWarPBMediator() : base()
        {
        }
    }
}
