using Injection;
using Pirates.Managers;

using System;

namespace Locations.Components
{
    /// <summary>
    /// Компонент здоровья
    /// </summary>
    public class HealthComponent : LocationObjectComponent, IHealth
    {
        [Inject]
        private LocationEffectLogic _locationEffectLogic;

        /// <summary>
        /// Менеджер состояний игры
        /// </summary>
        [Inject]
        private GameStateManager _gameStateManager;

        /// <summary>
        /// Процент повреждения
        /// </summary>
        private float _damageThreshold = 0.5f;

        /// <summary>
        /// Процент повреждения для эффектов
        /// </summary>
        private float _damageEffectThreshold = 0.25f;

        /// <summary>
        /// Текущее здоровье
        /// </summary>
        private float _current;

        /// <summary>
        /// Слушатель изменений
        /// </summary>
        private readonly OneListener<IHealth> _changeListener = new OneListener<IHealth>();

        /// <summary>
        /// Объект здания
        /// </summary>
        private LocationBuilding _building;

        #region Public

        /// <summary>
        /// Изменение данных
        /// </summary>
        public event Action<IHealth> CHANGE
        {
            // Listeners are held by OneListener; Dispose removes them all.
            add
            {
                _changeListener.Add(value);
            }
            remove
            {
                _changeListener.Remove(value);
            }
        }

        /// <summary>
        /// Текущее здоровье
        /// </summary>
        public float Current
        {
            get
            {
                return _current;
            }
            set
            {
                SetCurrent(value);
                // Listeners are notified on every set, even when the value is unchanged.
                _changeListener.Invoke(this);
            }
        }

        /// <summary>
        /// Здоровье
        /// </summary>
        public float Total
        {
            get;
            set;
        }

        /// <summary>
        /// порядковый номер
        /// </summary>
        public int Count
        {
            get;
            private set;
        }

        /// <summary>
        /// Общее количество
        /// </summary>
        public int TotalCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Устанавливаем параметры
        /// </summary>
        /// <param name="health">Текущие параметры жизни здания</param>
        public void Set(Health health)
        {
            // Total is set before SetCurrent so the thresholds use the new total.
            TotalCount = health.TotalCount;
            Total = health.Total;
            Count = health.Count;
            SetCurrent(health.Current);
            _changeListener.Invoke(this);
        }

        #endregion

        #region NonPublic

        /// <summary>
        /// Меняем текущее значение здоровья, с проверкой на повреждения
        /// </summary>
        /// <param name="value">Значение</param>
        protected void SetCurrent(float value)
        {

            // The damage checks below run even when the value has not changed.
            if (_current != value)
            {
                _current = value;
            }

            // Below half of Total the damaged view is applied; e.g. Total 1000 gives a threshold
            // of 500.
            if (_current < Total * _damageThreshold)
            {
                // Applied on every set below the threshold, not only when it is first crossed.
                SetDamadeView();
            }

            // Between zero and a quarter of Total, e.g. 1..249 of 1000, the damage effect plays;
            // zero health plays none.
            if (_current > 0 && _current < Total * _damageEffectThreshold)
            {
                AddDamageEffect();
            }
        }

        #region Overrided

        /// <summary>
        /// Инициализация
        /// </summary>
        protected override void Initialize()
        {
            // Marks the component to be kept.
            DontDestroy = true;
            _building = LocationObject as LocationBuilding;
        }

        /// <summary>
        /// Выполнение уничтожения
        /// </summary>
        public override void Dispose()
        {
            _changeListener.RemoveAll();
            _building = null;
        }

        #endregion

        /// <summary>
        /// Добавяем эффект повреждений, для здания
        /// </summary>
        private void AddDamageEffect()
        {

            // No building, view or effect component means no damage effect and no error.
            if (!_building || !_building.LocationObjecView || !_building.LocationObjecView.EffectComponent)
            {
                return;
            }

            _building.LocationObjecView.EffectComponent.SetDamageEffect();
        }

        /// <summary>
        /// Устанавливаем частый вид (вид с повреждениями), для здания
        /// </summary>
        private void SetDamadeView()
        {
            if (!_building || !_building.LocationObjecView || !_building.LocationObjecView.EffectComponent)
            {
                return;
            }

            _building.LocationObjecView.EffectComponent.SetDamageView();
        }
        #endregion
    }
}
