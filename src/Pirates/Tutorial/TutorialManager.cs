/*
 * Runs the tutorial as an ordered list of step types in TutorialConfig.Steps, one TutorialAction
 * at a time. Parse is the entry point: it records the user and start time, sets up the tutorial
 * mediators, resumes from the index saved under GetKey() and calls Run. Run saves the index, swaps
 * the map net command handlers for that step, creates the step, shows the blocker and queues the
 * step on the ActionManager. The step's COMPLETE event returns through OnStepCompleted to the next
 * Run. Past the last step, CompleteTutorial restores the normal handlers, hides and unloads the
 * mediators and reports completion.
 */
using System;
using System.Collections.Generic;

using Integration;

using Map;

using Locations;
using Locations.Battle;

using Managers;

using Context;

using DG.Tweening;

using Injection;

using Net;


using MVC;
using MVC.Configurations;
using MVC.Initializations;
using MVC.Mediator;
using MVC.Notification;

using Pirates.UI.Tutorial;
using Processors;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Net.Summary.Shop;
using Pirates.Records;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Types;


namespace Pirates.Tutorial
{
	public sealed class TutorialManager : Manager, IConfigurable, INetConnectionHandler
	{
		[Inject]
		private ActionManager _actionManager = null;
		[Inject]
		private MapNetListener _mapNetListener = null;
		[Inject]
		private IInject _inject = null;
		[Inject]
		private IWindowsManager _windowsManager = null;
		[Inject]
		private ServerRequest _serverRequest = null;
		[Inject]
		private MapManager _mapManager = null;
		[Inject]
		private MapServerRequest _mapServerRequest = null;
		[Inject]
		private MapMarchManager _mapMarchManager = null;
		[Inject]
		private MapActiveMarchesManager _marchManager = null;
		[Inject]
		private LocationModel _locationModel = null;
		[Inject]
		private UILinkStorageManager _uiLinkStorageManager = null;
		[Inject]
		private PurchaseManager _purchaseManager = null;
		[Inject]
		private ServerTimeManager _serverTimeManager = null;
		[Inject]
		private ExitManager _exitManager = null;
		[Inject]
		private MobileTrackedManager _trackManager;
		[Inject]
		private StorageDataManager _storageDataManager;
		[Inject]
		private PurchaseTrackedManager _purchaseTrackedManager;

		public readonly TutorialDataFactory Factory;
		public readonly TutorialFightDataFactory FightFactory;
		public readonly TutorialConfig TutorialConfig;
		private readonly NotificationContext _context;

		//данные
		private int _stepIndex = 0;
		/// <summary>
		/// The step now running, or null between steps. OnClose and OnError treat null as "no
		/// tutorial active".
		/// </summary>
		private TutorialAction _step;
		/// <summary>
		/// Filled once by TryToInit. Before that, every GetTutorialMediator call finds nothing.
		/// </summary>
		private readonly Dictionary<Type, ITutorialMediator> _mediatorsMap = new Dictionary<Type, ITutorialMediator>();
		private IMediatorContext _mediatorContext;
		private int _userId;
		/// <summary>
		/// -1 means Screen.sleepTimeout has not been captured yet, so TryToInit records it only the
		/// first time.
		/// </summary>
		private int _sleepTimeOut = -1;
		private UserOffersSummary _userOffers;
		/// <summary>
		/// Maps a net command name to the tutorial handler type currently registered for it, so a
		/// later step can remove that handler before installing its own.
		/// </summary>
		private readonly Dictionary<string, Type> _netCommandsMap = new Dictionary<string, Type>();
		private double _startTime;

		//обработка действий
		private static readonly int kIgnoreRaycastLayer = LayerMask.NameToLayer( "Ignore Raycast" );
		private static readonly int kDefaultLayer = LayerMask.NameToLayer( "Default" );
		/// <summary>
		/// Subscribers attach to this listener instead of to the mediator. TryToInit forwards the
		/// blocker mediator's click to Invoke, so handlers can be added before any mediator exists.
		/// </summary>
		private readonly OneListener _onBlockerClickListener = new OneListener();

		public event Action ON_BLOCKER_CLICK
		{
			add
			{
				_onBlockerClickListener.Add( value );
			}
			remove
			{
				_onBlockerClickListener.Remove( value );
			}
		}

		public int StepIndex
		{
			get
			{
				return _stepIndex;
			}
		}

		public float BlockerAlpha
		{
			get
			{
				return GetTutorialMediator<TutorialBlockMediator>().Alpha;
			}
			set
			{
				GetTutorialMediator<TutorialBlockMediator>().Alpha = value;
			}
		}

		/// <summary>
		/// Becomes true only when Parse gets as far as starting steps. A finished tutorial, or a
		/// saved index past the end, leaves it false.
		/// </summary>
		public bool TutorialStartedInCurrentSession
		{
			get;
			private set;
		}

		public TutorialManager( IContext context )
		{
			Factory = new TutorialDataFactory();
			FightFactory = new TutorialFightDataFactory();
			TutorialConfig = new TutorialConfig();

			_context = new NotificationContext( context );
			_context.Install( new ConfigurationProcessor() );
			_context.Install( new TutorialMediatorConfiguration( context.Get< IMediatorContext >() ) );
			_context.Install( new InitializeProcessor( false ) );

			TutorialStartedInCurrentSession = false;
		}

		/// <summary>
		/// Kills tweens without completing them, closes the map and windows, disposes the current
		/// step, hides the blocker and character info, clears the targets and re-enables the back
		/// button. Net handlers are not restored here; TryToInit calls RemoveAllListeners after
		/// Break for that.
		/// </summary>
		public void Break()
		{
			DOTween.KillAll( false );
			_mapManager.Close();
			_windowsManager.CloseAll();

			TryToDestroyState();

			HideBlocker();

			GetTutorialMediator< TutorialCharacterInfoMediator >().Hide();

			PointTarget = null;
			DetectTarget = null;
			SlideTarget = null;

			EnableBackButtonListener();

			_uiLinkStorageManager.LINK_ADDED -= OnLinkAdded;
		}

		/// <summary>
		/// Must run before Parse, since TryToInit resolves mediators through the context captured
		/// here.
		/// </summary>
		public void Config( IContext context )
		{
			_mediatorContext = context.Get<IMediatorContext>();
			_context.Initialize();
			_inject.Inject( Factory );
			_inject.Inject( FightFactory );
		}

		/// <summary>
		/// Mediators exist only after TryToInit, hence the null check before unsubscribing.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			TryToDestroyState();

			if ( null != GetTutorialMediator< TutorialBlockMediator >() )
			{
				GetTutorialMediator< TutorialBlockMediator >().ON_BLOCKER_CLICK -= _onBlockerClickListener.Invoke;
				GetTutorialMediator< TutorialBlockMediator >().ON_SKIP_CLICK -= OnSkipClick;
			}
		}

		[NetConnectionHandler(NetConnectionAction.Close)]
		public void OnClose()
		{
			// With no step running there is nothing to abort. Otherwise the step is destroyed
			// first, and Break's own TryToDestroyState then finds nothing to do.
			if ( null == _step )
				return;

			TryToDestroyState();
			Break();
		}

		[NetConnectionHandler(NetConnectionAction.Error)]
		public void OnError()
		{
			if ( null == _step )
				return;

			TryToDestroyState();
			Break();
		}

		public float ArrowRotation
		{
			set
			{
				GetTutorialMediator< TutorialArrowMediator >().ArrowRotation = value;
			}
		}

		public void HideArrow()
		{
			GetTutorialMediator< TutorialArrowMediator >().PointTarget = null;
		}

		public Component PointTarget
		{
			set
			{
				GetTutorialMediator< TutorialBlockMediator >().PointTarget = value;
				// The blocker still receives a Slider target, but the arrow receives null, so no
				// arrow points at a slider.
				value = null != value && null != value.GetComponent<Slider>() ? null : value;
				GetTutorialMediator< TutorialArrowMediator >().EnableAutoRotation = false;
				GetTutorialMediator< TutorialArrowMediator >().PointTarget = value;
			}
		}

		public Component PointRectTarget
		{
			set
			{
				GetTutorialMediator< TutorialBlockMediator >().PointRectTarget = value;
				value = null != value && null != value.GetComponent<Slider>() ? null : value;
				GetTutorialMediator< TutorialArrowMediator >().EnableAutoRotation = false;
				GetTutorialMediator< TutorialArrowMediator >().PointTarget = value;
			}
		}

		public Component ArrowTarget
		{
			set
			{
				GetTutorialMediator< TutorialArrowMediator >().EnableAutoRotation = false;
				GetTutorialMediator< TutorialArrowMediator >().PointTarget = value;
			}
		}

		public RectTransform SlideTarget
		{
			set
			{
				GetTutorialMediator< TutorialSlideArrowMediator >().PointTarget = value;
			}
		}

		public float SlidePercent
		{
			set
			{
				GetTutorialMediator< TutorialSlideArrowMediator >().SlidePercent = value;
			}
		}

		public Component DetectTarget
		{
			set
			{
				GetTutorialMediator< TutorialBlockMediator >().DetectTarget = value;
			}
		}

		public void SetBlockerForLocation( bool value )
		{
			// true puts the blocker on the Default layer, false on Ignore Raycast.
			// TutorialLocationInputModule reads the Ignore Raycast layer as the cue to raycast
			// past the blocker.
			GetTutorialMediator< TutorialBlockMediator >().Target.gameObject.layer = value ? kDefaultLayer : kIgnoreRaycastLayer;
		}

		/// <summary>
		/// A type missing from the map comes back as null for the class mediators used here.
		/// </summary>
		public T GetTutorialMediator<T>() where T : ITutorialMediator
		{
			ITutorialMediator mediator = null;
			_mediatorsMap.TryGetValue(typeof(T), out mediator);
			return (T)mediator;
		}

		public void Parse( UserInfoSummary data )
		{
			_userId = data.id;
			// Example: totalTime 30 puts the start 30000 before Now, so the durations Run reports
			// include time already played.
			_startTime = _serverTimeManager.Now - 1000 * data.totalTime;

			if ( data.tutorialFinished )
			{
				// Steps.Length marks the tutorial as done. Mediators and listeners are not set up.
				_stepIndex = TutorialConfig.Steps.Length;
				return;
			}

			// On a repeat Parse, TryToInit breaks the running tutorial and restores the handlers;
			// the index is then reset below.
			TryToInit();
			TryToDestroyState();

			// Removing before adding keeps a single subscription however often Parse runs.
			_uiLinkStorageManager.LINK_ADDED -= OnLinkAdded;
			_uiLinkStorageManager.LINK_ADDED += OnLinkAdded;

			_stepIndex = 0;
			if ( _storageDataManager.Has( GetKey() ) )
			{
				// GoToStep replays the handler changes of every step up to the saved one.
				GoToStep( _storageDataManager.Get<int>( GetKey() ) );
			}

			// A saved index at or past the end restores the normal handlers and returns without
			// calling CompleteTutorial.
			if ( _stepIndex >= TutorialConfig.Steps.Length )
			{
				RemoveAllListeners();
				return;
			}

			TutorialStartedInCurrentSession = true;

			DisableBackButtonListener();

			Run();
		}

		public string GetKey()
		{
			return String.Format( "tutorial_{0}", _userId );
		}

		/// <summary>
		/// Once the map is filled, adding again would make Dictionary.Add throw on duplicate keys.
		/// So a second call tears down the current tutorial and keeps the existing mediators.
		/// </summary>
		private void TryToInit()
		{
			if ( _mediatorsMap.Count > 0 )
			{
				Break();
				RemoveAllListeners();
				return;
			}

			if ( -1 == _sleepTimeOut )
			{
				_sleepTimeOut = Screen.sleepTimeout;
			}

			var mediatorsTypes = new[]
			{
				typeof( TutorialBlockMediator ),
				typeof( TutorialElementsMediator ),
				typeof( TutorialCharacterInfoMediator ),
				typeof( TutorialArrowMediator ),
				typeof( TutorialSlideArrowMediator )
			};

			foreach ( var type in mediatorsTypes )
			{
				_mediatorsMap.Add( type, (ITutorialMediator)_mediatorContext.Get( type ) );
			}

			GetTutorialMediator< TutorialBlockMediator >().ON_BLOCKER_CLICK += _onBlockerClickListener.Invoke;
			GetTutorialMediator< TutorialBlockMediator >().ON_SKIP_CLICK += OnSkipClick;

			// Stays hidden during the tutorial. OnLinkAdded hides it if it is created later, and
			// CompleteTutorial shows it again.
			Component notificationsHUD = _uiLinkStorageManager.GetComponent(UILinkKey.NotificationHudView);
			if (null != notificationsHUD)
			{
				notificationsHUD.gameObject.SetActive(false);
			}
		}

		private void OnLinkAdded( UILinkKey key, Component component )
		{
			if (key == UILinkKey.NotificationHudView)
			{
				component.gameObject.SetActive(false);
			}

			// From StepWithMapHud on, the base bottom HUD and archipelago HUD are left visible.
			if ( _stepIndex >= TutorialConfig.StepWithMapHud )
			{
				return;
			}

			if ( key == UILinkKey.BaseHudBottomView || key == UILinkKey.HUDMapArchipelagoView )
			{
				component.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// For each entry of this step, it removes any tutorial handler installed earlier for the
		/// name, removes the SourceType handler, then adds TutorialType if one is given. An entry
		/// with a null TutorialType leaves neither type registered until RemoveAllListeners.
		/// </summary>
		private void AddNetListeners( int stateIndex )
		{
			if ( !TutorialConfig.NetListenersMap.ContainsKey( stateIndex ) )
				return;

			foreach ( var item in TutorialConfig.NetListenersMap[ stateIndex ])
			{
				if ( _netCommandsMap.ContainsKey( item.Name ) )
				{
					_mapNetListener.Remove( item.Name, _netCommandsMap[ item.Name ] );
					_netCommandsMap.Remove( item.Name );
				}

				_mapNetListener.Remove( item.Name, item.SourceType );

				if ( null != item.TutorialType )
				{
					_mapNetListener.Add( item.Name, item.TutorialType );
					_netCommandsMap.Add( item.Name, item.TutorialType );
				}
			}
		}

		/// <summary>
		/// Undoes every step's changes whichever steps ran: each TutorialType is removed and each
		/// SourceType re-added. Then it drops tutorial marches and requests the real ones from the
		/// server.
		/// </summary>
		private void RemoveAllListeners()
		{
			foreach ( var key in TutorialConfig.NetListenersMap.Keys )
			{
				foreach ( var data in TutorialConfig.NetListenersMap[ key ] )
				{
					if ( null != data.TutorialType )
					{
						_mapNetListener.Remove( data.Name, data.TutorialType );
					}

					_mapNetListener.Add( data.Name, data.SourceType );
				}
			}

			_netCommandsMap.Clear();

			TryToStopAllTutorialMarches();
			_mapServerRequest.mapGetMarches( _mapManager.UserServerId );
		}

		private void TryToStopAllTutorialMarches()
		{
			if ( null == _mapMarchManager.Current )
				return;

			// Iterates a copy, since each Remove changes the march set being read.
			var marches = new List<MapMarch>( _mapMarchManager.Current.GetMarches( _userId ) );
			foreach ( var march in marches )
			{
				_mapMarchManager.Current.Remove( march.MarchId );
				_marchManager.Remove( march.MarchId );
			}
		}

		public void Run()
		{
			if ( _stepIndex >= TutorialConfig.Steps.Length )
			{
				CompleteTutorial();
				return;
			}
			// Null entries are skipped by advancing and recursing, so trailing nulls still lead to
			// CompleteTutorial.
			if ( null == TutorialConfig.Steps[ _stepIndex ] )
			{
				_stepIndex++;
				Run();
				return;
			}

			// Saved before the step is created, so a restart resumes at this step.
			_storageDataManager.Set( GetKey(), _stepIndex );

			AddNetListeners( _stepIndex );

			// Each step type needs a public parameterless constructor for
			// Activator.CreateInstance.
			_step = ( TutorialAction )Activator.CreateInstance( TutorialConfig.Steps[ _stepIndex ] );
			_step.COMPLETE += OnStepCompleted;
			Log.Info( Channel.Tutorial, "Start " + _step.GetType().Name );
			_serverRequest.trackTutorialStep(_userId, _stepIndex, _serverTimeManager.Now - _startTime);

			ShowBlocker();

			_actionManager.AddAction( _step );
		}

		private void CompleteTutorial()
		{
			_purchaseManager.InitializePlugin();

			_serverRequest.tutorialFinished();
			_trackManager.TutorialComplete();
			_purchaseTrackedManager.GetNotTrackedPurchase();

			RemoveAllListeners();
			
			foreach ( var mediator in _mediatorsMap.Values )
			{
				mediator.Hide();
			}

			// Stores an index at or past the end, so a later Parse without tutorialFinished stops
			// at the end check instead of restarting.
			_storageDataManager.Set( GetKey(), _stepIndex );
			_serverRequest.reloadLocation();
			_context.Get<TutorialMediatorConfiguration>().UnloadAll();

			Component notificationsHUD = _uiLinkStorageManager.GetComponent(UILinkKey.NotificationHudView);
			if (null != notificationsHUD)
			{
				notificationsHUD.gameObject.SetActive(true);
			}

			// fake command
			var command = new global::Net.NetCommands.Shop.UserOffersCommand();
			// The offers kept by SavePaidItems are handed to a locally built, injected
			// UserOffersCommand as if they had come from the server.
			_inject.Inject( command );
			command.Execute( _userOffers );

			EnableBackButtonListener();
		}

		/// <summary>
		/// On failure the step is destroyed and the index kept; nothing here starts another step.
		/// </summary>
		private void OnStepCompleted( bool isSuccess )
		{
			TryToDestroyState();
			if ( !isSuccess )
				return;

			_stepIndex++;
			Run();
		}

		/// <summary>
		/// Does nothing when no step is running, which lets callers invoke it more than once.
		/// </summary>
		private void TryToDestroyState()
		{
			if ( null != _step )
			{
				_step.COMPLETE -= OnStepCompleted;
				_step.Dispose();
				_step = null;
				HideBlocker();
			}
		}

		private void ShowBlocker()
		{
			GetTutorialMediator< TutorialBlockMediator >().Show();
		}

		public void HideBlocker()
		{
			GetTutorialMediator< TutorialBlockMediator >().Hide();
		}

		/// <summary>
		/// Example: with 12 steps the index becomes 12, OnStepCompleted raises it to 13, and Run
		/// sees it past the end and completes the tutorial.
		/// </summary>
		private void OnSkipClick()
		{
			_stepIndex = TutorialConfig.Steps.Length;
			OnStepCompleted( true );
		}

		/// <summary>
		/// Applies the handlers of every step from the current index to the target inclusive; going
		/// from 0 to 3 applies steps 0, 1, 2 and 3. It saves the target only when it is in range
		/// and not a null entry.
		/// </summary>
		public void GoToStep( int step )
		{
			for ( int index = _stepIndex; index <= step; ++index )
			{
				AddNetListeners( index );
			}

			_stepIndex = step;
			if ( _stepIndex >= 0 && _stepIndex < TutorialConfig.Steps.Length )
			{
				if ( null != TutorialConfig.Steps[ _stepIndex ] )
				{
					_storageDataManager.Set( GetKey(), _stepIndex );
				}
			}
		}

		public void SavePaidItems( UserOffersSummary data )
		{
			_userOffers = data;
		}

		private void EnableBackButtonListener()
		{
			_exitManager.IsAccessToExit = true;
		}
		private void DisableBackButtonListener()
		{
			_exitManager.IsAccessToExit = false;
		}
	}
}
