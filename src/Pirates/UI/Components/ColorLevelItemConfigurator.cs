/*
 * Maps item levels 1 to 6 to a tint color, background sprites and a localized, color-tagged level
 * label. Config, called through IConfigurable, runs RegisterColors, which fetches sprites from the
 * injected sprite manager and stores one ColorInfo per level through Register. GetInfo later reads
 * that store and builds a default for any level never registered. The injected fields must be set
 * before Config or GetInfo runs, since both call the sprite manager and the label methods call the
 * localization manager. Running Config again replaces each level's entry instead of adding
 * duplicates.
 */
using MVC.Configurations;
using Context;
using Locations;
using Pirates.Managers;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Components
{
    public class ColorLevelItemConfigurator : IConfigurable
    {
        /// <summary>
        /// Display data for one level: a tint color plus three sprite slots.
        /// </summary>
        public class ColorInfo
        {
            public Color      color;
            public AsyncSprite sprite;
            public AsyncSprite heroItemSprite;
            public AsyncSprite rectItemSprite;
        }

        #region injections

        [Injection.Inject]
        private ISpriteManager _spriteManager;

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private LocalizationManager _localizationManager;
        #endregion

        /// <summary>
        /// Store filled by RegisterColors and read by GetInfo, keyed by the level number passed to
        /// Register.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, ColorInfo> _collection = new System.Collections.Generic.Dictionary<int, ColorInfo>();

        private System.Collections.Generic.Dictionary<int, string> _levelToLocalizationName;

        /// <summary>
        /// Built on the first read and cached afterwards. It maps levels 1 to 6 to the localization
        /// keys lvl_1 to lvl_6 that GetColoredLevel resolves.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> LevelToName
        {
            get
            {
                if (_levelToLocalizationName == null)
                    _levelToLocalizationName = new System.Collections.Generic.Dictionary<int, string>
                           {
							{1, "lvl_1"},
							{2, "lvl_2"},
							{3, "lvl_3"},
							{4, "lvl_4"},
							{5, "lvl_5"},
							{6, "lvl_6"},
                           };
                return _levelToLocalizationName;
            }
        }

        /// <summary>
        /// Unlike LevelToName, this builds a fresh dictionary on every call and resolves all six
        /// keys through the localization manager each time.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> LevelToNameLocalize()
        {
            return new System.Collections.Generic.Dictionary<int, string>
                   {
					{1, _localizationManager.Get("lvl_1")},
					{2, _localizationManager.Get("lvl_2")},
					{3, _localizationManager.Get("lvl_3")},
					{4, _localizationManager.Get("lvl_4")},
					{5, _localizationManager.Get("lvl_5")},
					{6, _localizationManager.Get("lvl_6")},
                   };
        }

        public void Config(IContext context)
        {
            RegisterColors();
        }

        private void SpriteManagerInitialized()
        {
            RegisterColors();
        }

        /// <summary>
        /// Levels 1 to 6 each get a color from getColor and two sprites looked up by name. The
        /// sprite manager is asked at registration time, not when GetInfo is called.
        /// </summary>
        private void RegisterColors()
        {
            Register(1, new ColorInfo
                                          {
											  color = getColor(236, 234, 234),
											  sprite = _spriteManager.GetSprite("object_back_gray"),
											  rectItemSprite = _spriteManager.GetSprite("object_back_sq_gray")
                                          });

            Register(2, new ColorInfo
                                        {
                                            color = getColor(255, 255, 255),
                                            sprite = _spriteManager.GetSprite("object_back_white"),
                                            rectItemSprite = _spriteManager.GetSprite("object_back_sq_white")
                                        });

            Register(3, new ColorInfo
                                         {
                                             color = getColor(232, 250, 78),
                                             sprite = _spriteManager.GetSprite("object_back_green"),
                                             rectItemSprite = _spriteManager.GetSprite("object_back_sq_green")
                                         });

            Register(4, new ColorInfo
                                           { 
                                               color = getColor(70, 250, 250),
                                               sprite = _spriteManager.GetSprite("object_back_blue"),
                                               rectItemSprite = _spriteManager.GetSprite("object_back_sq_blue")
                                           });

            Register(5, new ColorInfo
                                         {
                                             color = getColor(250, 181, 252),
                                             sprite = _spriteManager.GetSprite("object_back_violet"),
                                             rectItemSprite = _spriteManager.GetSprite("object_back_sq_violet")
                                         });

            Register(6, new ColorInfo
                                           { 
                                               color = getColor(253, 250, 76),
                                               sprite = _spriteManager.GetSprite("object_back_yellow"),
                                               rectItemSprite = _spriteManager.GetSprite("object_back_sq_orange")
                                           });
        }

        /// <summary>
        /// Adds or replaces, so the last info registered for a level wins and repeated
        /// configuration never throws on a duplicate key.
        /// </summary>
        public void Register(int level, ColorInfo info)
        {
            if (_collection.ContainsKey(level))
            {
                _collection[level] = info;
            }
            else
            {
                _collection.Add(level, info);
            }
        }

        /// <summary>
        /// A registered level returns the stored instance, shared by all callers. Any other level,
        /// such as 0 or 7, gets a newly built white default with the general background sprite on
        /// each call, and that default is not stored.
        /// </summary>
        public ColorInfo GetInfo(int level)
        {
            ColorInfo inf;
            if (_collection.TryGetValue(level, out inf))
            {
                return inf;
            }
            return new ColorInfo
                   {
                       color = Color.white,
                       sprite = _spriteManager.GetSprite("object_general_back"),
                       rectItemSprite = _spriteManager.GetSprite("object_back_sq_violet")
                   };
        }

        /// <summary>
        /// Picks a rich-text color tag by level, then wraps the localized level name in parentheses
        /// inside it. For example, level 3 gives the #46870d tag, then "(", the text for lvl_3, ")"
        /// and the closing tag.
        /// </summary>
        public string GetColoredLevel(int level)
        {
            string res = null;
            string coloredElement = null;
            switch (level)
            {
                case 1:
                    coloredElement = "<color=#7d7d7dFF>";
                    break;
                case 2:
                    coloredElement = "<color=#FFFFFFFF>";
                    break;
                case 3:
                    coloredElement = "<color=#46870dFF>";
                    break;
                case 4:
                    coloredElement = "<color=#1860aaFF>";
                    break;
                case 5:
                    coloredElement = "<color=#84268fff>";
                    break;
                case 6:
                    coloredElement = "<color=#efba00ff>";
                    break;
                default:
                    coloredElement = "<color=#efba00ff>";
                    break;
            }
            // LevelToName holds only keys 1 to 6, so for any other level this lookup throws
            // KeyNotFoundException.
            res = string.Format("{0}({1}){2}", coloredElement, _localizationManager.Get(LevelToName[level]) , "</color>");
            return res;
        }

        /// <summary>
        /// Turns 0 to 255 channels into Unity's 0 to 1 floats with alpha 1; for example, 232
        /// becomes about 0.91. Because the parameters are bytes, a constant argument outside 0 to
        /// 255 is rejected at compile time.
        /// </summary>
        private Color getColor(byte r, byte g, byte b)
        {
            return new Color(r/255.0f, g/255.0f, b/255.0f);
        }
    }
}
