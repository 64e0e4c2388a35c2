/*
 * Builds a fixed palette of sprite layers and colors once at initialization, then turns
 * underscore-separated code strings into GerbEntity objects that point into that palette.
 * Initialize fills four lists from the injected sprite manager. GetGerb reads five integer indexes
 * from a code and picks one background, one rod pair, one icon and two colors. Parsed results are
 * cached by their exact code string, so repeated lookups return the same GerbEntity instance. The
 * public list properties return the live lists, so changes made through them alter what later
 * codes resolve to.
 */
using Pirates.UI.Windows;
using UnityEngine;
using System.Collections.Generic;
using System;
using Common.Utilities;
using Managers;
using Injection;

namespace Pirates.Managers
{
	public class GerbManager : Manager
	{
		/// <summary>
		/// Position of each index in a split code; any parts after the fifth are ignored.
		/// </summary>
		private static Int32 BackgroundIndex = 0;
		private static Int32 RodIndex = 1;
		private static Int32 IconIndex = 2;
		private static Int32 BackgroundColorIndex = 3;
		private static Int32 IconColorIndex = 4;

		[Inject]
		private global::Utilities.ISpriteManager _spriteManager;
		private readonly List<AsyncSprite> _backgrounds = new List<AsyncSprite>();
		private readonly List<RodSprites> _rods = new List<RodSprites>();
		private readonly List<AsyncSprite> _icons = new List<AsyncSprite>();
		private readonly List<Color> _colors = new List<Color>();
		/// <summary>
		/// Cache keyed by the raw code string. Only successful parses are stored, so a bad code is
		/// parsed and logged again on every call. Codes such as "1_0_0_0_0" and "01_0_0_0_0" are
		/// cached as separate entries.
		/// </summary>
		private readonly Dictionary<string, GerbEntity> _gerbsMap = new Dictionary<string, GerbEntity>();

		
		public List<AsyncSprite> Backgrounds
		{
			get
			{
				return _backgrounds;
			}
		}
		public List<RodSprites> Rods
		{
			get { return _rods; }
		}
		public List<AsyncSprite> Icons
		{
			get { return _icons; }
		}
		public List<Color> Colors
		{
			get { return _colors; }
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Fills the lists synchronously here. GetGerb indexes into them, so it only resolves
			// codes after Initialize has run.
			OnSpriteManagerInitialized();
		}
		
		private void OnSpriteManagerInitialized()
		{
			// Ten backgrounds, three rod pairs, ten icons and twelve colors, each indexed from
			// zero in a code; for example, backgrounds accept 0 to 9 and colors accept 0 to 11.
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_01"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_02"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_03"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_04"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_05"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_06"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_07"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_08"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_09"));
			_backgrounds.Add(_spriteManager.GetSprite("gerb_background_10"));

			_rods.Add(new RodSprites(_spriteManager.GetSprite("gerb_middle_back_01"), 
				_spriteManager.GetSprite("gerb_middle_top_01")));
			_rods.Add(new RodSprites(_spriteManager.GetSprite("gerb_middle_back_02"), 
				_spriteManager.GetSprite("gerb_middle_top_02")));
			_rods.Add(new RodSprites(_spriteManager.GetSprite("gerb_middle_back_03"),
				_spriteManager.GetSprite("gerb_middle_top_02")));

			_icons.Add(_spriteManager.GetSprite("gerb_image_01"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_02"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_03"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_04"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_05"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_06"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_07"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_08"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_09"));
			_icons.Add(_spriteManager.GetSprite("gerb_image_10"));

			// Background and icon colors in a code both index this one list.
			_colors.Add(new Color32(0, 134, 220, 255));
			_colors.Add(new Color32(70, 213, 240, 255));
			_colors.Add(new Color32(65, 173, 72, 255));
			_colors.Add(new Color32(180, 218, 80, 255));
			_colors.Add(new Color32(255, 200, 0, 255));
			_colors.Add(new Color32(255, 255, 75, 255));
			_colors.Add(new Color32(255, 109, 82, 255));
			_colors.Add(new Color32(207, 79, 154, 255));
			_colors.Add(new Color32(142, 109, 198, 255));
			_colors.Add(new Color32(164, 126, 66, 255));
			_colors.Add(new Color32(75, 73, 74, 255));
			_colors.Add(new Color32(255, 255, 255, 255));
		}

		public GerbEntity GetGerb(string gerb)
		{
			if (gerb == null)
				return null;
			if (_gerbsMap.ContainsKey(gerb))
				return _gerbsMap[gerb];
			// Fewer than five parts, non-numeric parts and out-of-range indexes (including
			// negative ones) all throw inside this block, which ends in a logged error and a null
			// result.
			try
			{
				// Example: "2_1_5_0_11" picks background 2, rod pair 1, icon 5, colors[0] for the
				// background and colors[11] for the icon.
				var index = gerb.Split('_');
				var backgroundIndex = Int32.Parse(index[BackgroundIndex]);
				var rodIndex = Int32.Parse(index[RodIndex]);
				var iconIndex = Int32.Parse(index[IconIndex]);
				var backgroundColorIndex = Int32.Parse(index[BackgroundColorIndex]);
				var iconColorIndex = Int32.Parse(index[IconColorIndex]);

				GerbEntity GerbEntity = new GerbEntity();
				GerbEntity.BackgroundSprite = _backgrounds[backgroundIndex];
				var rods = _rods[rodIndex];
				GerbEntity.RodBackSprite = rods.RodBack;
				GerbEntity.RodIconSprite = rods.RodFront;
				GerbEntity.IconSprite = _icons[iconIndex];
				GerbEntity.BackgroundColor = _colors[backgroundColorIndex];
				GerbEntity.IconColor = _colors[iconColorIndex];
				
				_gerbsMap.Add(gerb, GerbEntity);
				return GerbEntity;
			}
			catch (Exception e)
			{
				Common.Utilities.Logger.LogError("[GerbManager] Error parce gerb code - " + e.StackTrace);
			}
			return null;
		}
	}
}
