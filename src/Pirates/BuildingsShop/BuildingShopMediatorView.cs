/*
 * Pairs one building-shop tab mediator with its tab view and exposes both read-only; neither field
 * is reassigned after construction, so the pair stays fixed.
 */
namespace Pirates.BuildingsShop
{
    public class BuildingShopMediatorView
    {
        private BuildingShopTabBaseMediator _mediator;
        private BuildingShopTabBaseView _view;

        public BuildingShopMediatorView (BuildingShopTabBaseMediator mediator, BuildingShopTabBaseView view)
        {
            _mediator = mediator;
            _view = view;
        }

        public BuildingShopTabBaseMediator Mediator
        {
            get 
            { 
                return _mediator; 
            }
        }

        public BuildingShopTabBaseView View
        {
            get 
            { 
                return _view; 
            }
        }
    }
}
