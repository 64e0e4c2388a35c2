/*
 * Registers the five tutorial mediators with the mediator context, each as a singleton whose view
 * comes from a prefab provider. It keeps every provider so all the views can be released together.
 * TutorialManager installs this configuration and calls UnloadAll when the tutorial completes.
 */
using MVC.Configurations;
using MVC.Mediator;
using MVC.Notification;
using MVC.UI.Notification;
using Pirates.UI.Tutorial;
using System.Collections.Generic;

namespace Pirates.Tutorial
{
	public class TutorialMediatorConfiguration : IConfigurable
	{
		private readonly IMediatorContext _context;
		private readonly List<IMediatorProvider> _providers;

		public TutorialMediatorConfiguration( IMediatorContext context )
		{
			_context = context;
			_providers = new List<IMediatorProvider>();
		}

		public void Config( Context.IContext context )
		{
			Map< TutorialCharacterInfoMediator, TutorialCharacterInfoView >( "GUI/Prefabs/Tutorial/TutorialCharacterInfoView", true );
			Map< TutorialBlockMediator, TutorialBlockView >( "GUI/Prefabs/Tutorial/TutorialBlocker", true );
			Map< TutorialElementsMediator, TutorialElementsView >( "GUI/Prefabs/Tutorial/TutorialElementsView", true );
			Map< TutorialArrowMediator, TutorialArrowView >( "GUI/Prefabs/Tutorial/TutorialArrowView", true );
			Map< TutorialSlideArrowMediator, TutorialSlideArrowView >( "GUI/Prefabs/Tutorial/TutorialSlideArrowView", true );
		}

		public void Map<TMediator, TTarget>( string prefabPath, bool immediately = false ) where TMediator : class, INotificationMediator< TTarget > where TTarget : UnityEngine.MonoBehaviour
		{
			var provider = new NotificationPrefabProvider< TTarget >( prefabPath );
			// The provider is kept before mapping so UnloadAll reaches every view this class
			// registered.
			_providers.Add( provider );
			_context.Map< TMediator >().AsSingleton().Target< TTarget >( ( IMediatorProvider )provider );
		}

		/// <summary>
		/// Calls UnProvide on each kept provider; the list itself is left unchanged.
		/// </summary>
		public void UnloadAll()
		{
			foreach ( var provider in _providers )
			{
				provider.UnProvide();
			}
		}
	}
}
