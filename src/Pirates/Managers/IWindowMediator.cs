/*
 * Window mediator contract: Initialization takes an id, canvas layer and data, and showing and
 * hiding are split into start and end steps, with a separate HideView.
 */
using MVC.Unity;
using Pirates.UI.Views;

namespace Pirates.Managers
{
    public interface IWindowMediator
    {
        WindowData Data { get; set; }
        BaseWindowView View { get; }
        WindowId Id { get; }

        void Initialization(int id, UICanvasLayer layer, WindowData data);
        void HideEnd();
        void HideStart();
        void HideView();
        void ShowEnd();
        void ShowStart();
    }
}
