/*
 * Edits a gerb made of parts chosen from GerbManager's lists: background sprite, rod
 * back-and-front pair, icon sprite and two colors. It keeps its own clone of a GerbEntity, changes
 * one part per call and re-renders the GerbView after each change. GetGerbKey writes the current
 * choice as five underscore-joined indices, and SetGerb(string) loads one through the manager.
 * GerbManager must be injected and the view set before Initialize or any edit.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class GerbMediator
    {
        /// <summary>
        /// These positions match the order GetGerbKey writes the parts: background, rod, icon,
        /// background color, icon color.
        /// </summary>
        private static int RodIndex = 1;
        private static int IconIndex = 2;
        private static int BackgroundColorIndex = 3;
        private static int IconColorIndex = 4;
        private static int BackgroundIndex = 0;

        [Inject]
        private GerbManager _gerbManager;

        private GerbView _view;

        /// <summary>
        /// Empty entity until SetGerb succeeds, so its sprites are null and its colors default
        /// before then.
        /// </summary>
        private GerbEntity _entity = new GerbEntity();

        public GerbMediator()
        {
        }

        public GerbMediator( GerbView view )
        {
            _view = view;
        }

        public void Initialize()
        {
            // Starts from the same default key that ClanCreateWindowData uses.
            SetGerb( "0_0_0_6_1" );
        }

        public GerbView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public void SetGerb( string gerb )
        {
            SetGerb( _gerbManager.GetGerb( gerb ) );
        }

        /// <summary>
        /// A null result from the manager keeps the current gerb and leaves the view unchanged.
        /// Cloning means later edits never touch the manager's entity.
        /// </summary>
        private void SetGerb( GerbEntity gerb )
        {
            if ( gerb == null ) return;
            _entity = gerb.Clone();
            _view.SetContent( _entity );
        }

        public List<Color> Colors
        {
            get { return _gerbManager.Colors; }
        }

        /// <summary>
        /// Example: background 2, rod 0, icon 5, background color 3 and icon color 1 give
        /// "2_0_5_3_1". A sprite or color missing from its list gives -1, and an unmatched rod pair
        /// gives 0.
        /// </summary>
        public string GetGerbKey()
        {
            int backgroundIndex = _gerbManager.Backgrounds.IndexOf( _entity.BackgroundSprite );
            int rodIndex = GetIndexRod( _entity.RodBackSprite, _entity.RodIconSprite );
            int iconIndex = _gerbManager.Icons.IndexOf( _entity.IconSprite );
            int backgroundColorIndex = _gerbManager.Colors.IndexOf( _entity.BackgroundColor );
            int iconColor = _gerbManager.Colors.IndexOf( _entity.IconColor );
            
            return backgroundIndex + "_" + rodIndex + "_" + iconIndex + "_" + backgroundColorIndex + "_" + iconColor;
        }

        /// <summary>
        /// Wraps past the end, so with 4 backgrounds index 3 goes to 0. A sprite not in the list
        /// (-1) also moves to 0.
        /// </summary>
        public void NextBackground()
        {
            int backgroundIndex = _gerbManager.Backgrounds.IndexOf( _entity.BackgroundSprite );
            backgroundIndex++;
            if ( backgroundIndex >= _gerbManager.Backgrounds.Count )
            {
                backgroundIndex = 0;
            }
            
            _entity.BackgroundSprite = _gerbManager.Backgrounds[ backgroundIndex ];
            _view.SetContent( _entity );
        }
        
        /// <summary>
        /// Wraps below zero to the last background. A sprite not in the list (-1) becomes -2 and
        /// also lands on the last one.
        /// </summary>
        public void PreviousBackground()
        {
            int backgroundIndex = _gerbManager.Backgrounds.IndexOf( _entity.BackgroundSprite );
            backgroundIndex--;
            if ( backgroundIndex < 0 )
            {
                backgroundIndex = _gerbManager.Backgrounds.Count - 1;
            }
            
            _entity.BackgroundSprite = _gerbManager.Backgrounds[ backgroundIndex ];
            _view.SetContent( _entity );
        }

        /// <summary>
        /// An unmatched rod pair counts as index 0, so Next moves to rod 1. Both sprites are always
        /// replaced together.
        /// </summary>
        public void NextRod()
        {
            int rodIndex = GetIndexRod( _entity.RodBackSprite, _entity.RodIconSprite );
            rodIndex++;
            if ( rodIndex >= _gerbManager.Rods.Count )
            {
                rodIndex = 0;
            }
            
            _entity.RodBackSprite = _gerbManager.Rods[ rodIndex ].RodBack;
            _entity.RodIconSprite = _gerbManager.Rods[ rodIndex ].RodFront;
            _view.SetContent( _entity );
        }
        
        public void PreviousRod()
        {
            int rodIndex = GetIndexRod( _entity.RodBackSprite, _entity.RodIconSprite );
            rodIndex--;
            if ( rodIndex < 0 )
            {
                rodIndex = _gerbManager.Rods.Count - 1;
            }
            
            _entity.RodBackSprite = _gerbManager.Rods[ rodIndex ].RodBack;
            _entity.RodIconSprite = _gerbManager.Rods[ rodIndex ].RodFront;
            _view.SetContent( _entity );
        }

        public void NextIcon()
        {
            int iconIndex = _gerbManager.Icons.IndexOf( _entity.IconSprite );
            iconIndex++;
            if ( iconIndex >= _gerbManager.Icons.Count )
            {
                iconIndex = 0;
            }
            
            _entity.IconSprite = _gerbManager.Icons[ iconIndex ];
            _view.SetContent( _entity );
        }
        
        public void PreviousIcon()
        {
            int iconIndex = _gerbManager.Icons.IndexOf( _entity.IconSprite );
            iconIndex--;
            if ( iconIndex < 0 )
            {
                iconIndex = _gerbManager.Icons.Count - 1;
            }
            
            _entity.IconSprite = _gerbManager.Icons[ iconIndex ];
            _view.SetContent( _entity );
        }

        /// <summary>
        /// Rejects indices outside the color list with a log, for example index 5 with 5 colors,
        /// and leaves the gerb unchanged.
        /// </summary>
        public void SetBackgroundColor( int index )
        {
            if ( index >= _gerbManager.Colors.Count || index < 0 )
            {
                Common.Utilities.Logger.Log("[GerbMediator][SetBackgroundColor] Invalid index");
                return;
            }
            _entity.BackgroundColor = _gerbManager.Colors[index];
            _view.SetContent( _entity );
        }

        public void SetIconColor( int index )
        {
            if ( index >= _gerbManager.Colors.Count || index < 0 )
            {
                Common.Utilities.Logger.Log("[GerbMediator][SetIconColor] Invalid index");
                return;
            }
            _entity.IconColor = _gerbManager.Colors[index];
            _view.SetContent( _entity );
        }

        public AsyncSprite Background
        {
            get { return _entity.BackgroundSprite; }
        }

        public AsyncSprite Icon
        {
            get { return _entity.IconSprite; }
        }

        public AsyncSprite RodBackground
        {
            get { return _entity.RodBackSprite; }
        }

        public AsyncSprite RodIcon
        {
            get { return _entity.RodIconSprite; }
        }

        public Color BackgroundColor
        {
            get { return _entity.BackgroundColor; }
        }
        
        public Color IconColor
        {
            get { return _entity.IconColor; }
        }

        /// <summary>
        /// A rod matches only when both sprites compare equal with ==. No match returns 0, which
        /// cannot be told apart from the first rod.
        /// </summary>
        private int GetIndexRod( AsyncSprite background, AsyncSprite front )
        {
            for ( int i = 0; i < _gerbManager.Rods.Count; i++ )
            {
                RodSprites rod = _gerbManager.Rods[i];
                if ( rod.RodBack == background && rod.RodFront == front )
                {
                    return i;
                }
            }

            return 0;
        }
    }
}
