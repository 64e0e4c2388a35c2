/*
 * Controls the top section of the treat panel. Initialize passes the localization manager to the
 * resource container and initializes the treat and in-progress containers. Four state methods each
 * store a CreateUnitWindowState in _currentstate and set which children are visible: queue size
 * view with its add-all or remove-all button, resource costs, hint text, warning text, treat
 * container and in-progress container. Later state calls overwrite earlier ones completely, except
 * that the in-progress state leaves the queue buttons as they were while their parent is hidden.
 */
using UnityEngine;
using Pirates;
using Pirates.Managers;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class TreatTopContainerView : MonoBehaviour
	{
		[SerializeField]
		private TreatQueueSizeView _queueSizeView;
	
		[SerializeField]
		private InfoUpgradeResourceContainerView _resourceContainer;

		[SerializeField]
		private GameObject _hintTextContainer;
		[SerializeField]
		private Text _hintText;
		[SerializeField]
		private GameObject _warningTextContainer;
		[SerializeField]
		private Text _warningText;

		[SerializeField]
		private TreatContainerView _treatContainerView;

		[SerializeField]
		private TreatInProgressContainerView _treatInProgressContainer;
	
		/// <summary>
		/// The four state methods below set this; CurrentState reads it back.
		/// </summary>
		public CreateUnitWindowState _currentstate;

		public CreateUnitWindowState CurrentState
		{
			get
			{
				return _currentstate;
			}
		}

		public TreatQueueSizeView QueueSizeContainer
		{
			get {
				return _queueSizeView;
			}
		}

		public TreatInProgressContainerView InProgressContainer
		{
			get {
				return _treatInProgressContainer;
			}
		}
	
		public InfoUpgradeResourceContainerView ResourceContainer
		{
			get {
				return _resourceContainer;
			}
		}

		public TreatContainerView TreatContainerView
		{
			get {
				return _treatContainerView;
			}
		}
	
		public void Initialize (LocalizationManager localizationManager)
		{
			_resourceContainer.Initialize (localizationManager);
			_treatContainerView.Initialize();
			_treatInProgressContainer.Initialize();
		}

		public void SetWarningContainerText(string text)
		{
			_warningText.text = text;
		}

		public void SetHintContainerText(string text)
		{
			_hintText.text = text;
		}

		public void SetHintButtonText(string text)
		{

		}
	
		/// <summary>
		/// Empty queue: the hint and add-all button are shown, while resource costs, remove-all,
		/// the warning and the in-progress panel are hidden.
		/// </summary>
		public void SetQueueIsEmptyState()
		{
			_currentstate = CreateUnitWindowState.QUEUE_IS_EMPTY;

			_queueSizeView.gameObject.SetActive(true);
			_queueSizeView.AddAllButton.gameObject.SetActive(true);
			_queueSizeView.RemoveAllButton.gameObject.SetActive(false);

			_resourceContainer.gameObject.SetActive(false);

			_hintTextContainer.gameObject.SetActive(true);
			_warningTextContainer.gameObject.SetActive(false);
		
			_treatContainerView.gameObject.SetActive(true);
			
			_treatInProgressContainer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Queue being built: resource costs and remove-all are shown, both texts and add-all are
		/// hidden, and the treat container stays visible.
		/// </summary>
		public void SetCreateTrainQueueState()
		{
			_currentstate = CreateUnitWindowState.CREATE_HEAL_UNIT;

			_queueSizeView.gameObject.SetActive(true);
			_queueSizeView.AddAllButton.gameObject.SetActive(false);
			_queueSizeView.RemoveAllButton.gameObject.SetActive(true);
			
			_resourceContainer.gameObject.SetActive(true);

			_hintTextContainer.gameObject.SetActive(false);
			_warningTextContainer.gameObject.SetActive(false);
			
			_treatContainerView.gameObject.SetActive(true);
			
			_treatInProgressContainer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Healing running: only the in-progress container stays visible and everything else in
		/// this section is hidden.
		/// </summary>
		public void SetTreatInProgressState()
		{
			_currentstate = CreateUnitWindowState.CREATE_IN_PROGRESS;

			_queueSizeView.gameObject.SetActive(false);
			_resourceContainer.gameObject.SetActive(false);

			_hintTextContainer.gameObject.SetActive(false);
			_warningTextContainer.gameObject.SetActive(false);
			
			_treatContainerView.gameObject.SetActive(false);
			
			_treatInProgressContainer.gameObject.SetActive(true);
		}

		/// <summary>
		/// No wounded units: the warning replaces the hint, the treat container is hidden, and the
		/// queue view keeps add-all showing.
		/// </summary>
		public void SetNoWoundedUnitState()
		{
			_currentstate = CreateUnitWindowState.NO_UNIT;

			_queueSizeView.gameObject.SetActive(true);
			_queueSizeView.AddAllButton.gameObject.SetActive(true);
			_queueSizeView.RemoveAllButton.gameObject.SetActive(false);
			
			_resourceContainer.gameObject.SetActive(false);

			_hintTextContainer.gameObject.SetActive(false);
			_warningTextContainer.gameObject.SetActive(true);
			
			_treatContainerView.gameObject.SetActive(false);
			
			_treatInProgressContainer.gameObject.SetActive(false);
		}
	}
}
