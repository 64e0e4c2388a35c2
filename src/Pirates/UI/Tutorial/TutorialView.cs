using Core;

namespace Pirates.UI.Tutorial
{
    /// <summary>
    /// Базовый класс для всевозможных элементов туториала
    /// </summary>
    public abstract class TutorialView : BehaviourComponent
    {
    }
}
