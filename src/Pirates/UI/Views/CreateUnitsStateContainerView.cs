/*
 * Switches the lower part of the unit-creation window between three layouts: empty queue, queue
 * waiting to create, and creation in progress. Each Set…State method records a
 * CreateUnitWindowState and toggles the queue, warning, progress, hint and create/heal containers
 * as one set. The two non-empty states also put the create/heal container in its matching
 * sub-state. Initialize must run first so that container has its LocalizationManager before any
 * state is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class CreateUnitsStateContainerView : MonoBehaviour
    {
        [SerializeField]
        private CreateUnitQueueContainerView _queueContainerView;

        [SerializeField]
        private GameObject _warningTextContainer;

        [SerializeField]
        private Text _warningText;

        [SerializeField]
        private CreateUnitProgressViewContainer _progressQueueView;

        [SerializeField]
        private GameObject _hintTextContainer;

        [SerializeField]
        private Text _hintText;

		[SerializeField]
		private CreateHealUnitContainerView _createHealUnitContainer;

        /// <summary>
        /// Public field that any code can write directly; the Set…State methods keep it in step
        /// with what is shown.
        /// </summary>
        public CreateUnitWindowState _currentstate;

        public void Initialize(LocalizationManager localizationManager)
        {
			_createHealUnitContainer.Initialize(localizationManager);
        }

        public CreateUnitWindowState CurrentState
        {
            get { return _currentstate; }
        }

        public CreateUnitQueueContainerView QueueContainerView
        {
            get { return _queueContainerView; }
        }

        public CreateUnitProgressViewContainer ProgressQueueView
        {
            get { return _progressQueueView; }
        }
		public CreateHealUnitContainerView CreateHealUnitView
		{
			get
			{ 
				return _createHealUnitContainer; 
			}
		}

		public void SetWarningtext(string value)
		{
			_warningText.text = value;
		}
		public void SetHintText(string value)
		{
			_hintText.text = value;
		}
		/// <summary>
		/// Shows the warning and hint areas and hides the queue and the create/heal container. The
		/// progress view stays visible in all three states.
		/// </summary>
		public void SetQueueIsEmptyState()
		{
			_currentstate = CreateUnitWindowState.QUEUE_IS_EMPTY;

			_queueContainerView.gameObject.SetActive (false);
			_warningTextContainer.gameObject.SetActive (true);
			_progressQueueView.gameObject.SetActive (true);
			_hintTextContainer.gameObject.SetActive (true);
			_createHealUnitContainer.gameObject.SetActive (false);
		}

		/// <summary>
		/// Records the state as CREATE_HEAL_UNIT and puts the create/heal container in its waiting
		/// state.
		/// </summary>
		public void SetCreateTrainQueueState()
		{
			_currentstate = CreateUnitWindowState.CREATE_HEAL_UNIT;

			_queueContainerView.gameObject.SetActive (true);
			_warningTextContainer.gameObject.SetActive (false);
			_progressQueueView.gameObject.SetActive (true);
			_hintTextContainer.gameObject.SetActive (false);
			_createHealUnitContainer.gameObject.SetActive (true);
			_createHealUnitContainer.SetWaitingCreateState ();
		}

		/// <summary>
		/// Same visibility as the waiting state; only the recorded state and the container's
		/// sub-state differ.
		/// </summary>
		public void SetResearchState()
		{
			_currentstate = CreateUnitWindowState.CREATE_IN_PROGRESS;

			_queueContainerView.gameObject.SetActive (true);
			_warningTextContainer.gameObject.SetActive (false);
			_progressQueueView.gameObject.SetActive (true);
			_hintTextContainer.gameObject.SetActive (false);
			_createHealUnitContainer.gameObject.SetActive (true);
			_createHealUnitContainer.SetResearchInProgressState ();
		}
    }
}
