using UnityEngine;

namespace Pirates.UI.ProgressPanel
{
    /// <summary>
    /// Localization info storage
    /// </summary>
    public class ProgressPanelEntities : OverrodeOperator
    {
        /// <summary>
        /// Gets or sets the research upgrade.
        /// </summary>
        /// <value>The research upgrade.</value>
        public string ResearchUpgrade { get; set; }

        /// <summary>
        /// Gets or sets the bldng construction.
        /// </summary>
        /// <value>The bldng construction.</value>
        public string BldngConstruction { get;set;}

        /// <summary>
        /// Gets or sets the bldng upgrade.
        /// </summary>
        /// <value>The bldng upgrade.</value>
        public string BldngUpgrade { get; set; }

        /// <summary>
        /// Gets or sets the type of the bldng ch.
        /// </summary>
        /// <value>The type of the bldng ch.</value>
        public string BldngChType { get; set; }

        /// <summary>
        /// Gets or sets the unit creation.
        /// </summary>
        /// <value>The unit creation.</value>
        public string UnitCreation { get; set; }

        /// <summary>
        /// Gets or sets the artif creation.
        /// </summary>
        /// <value>The artif creation.</value>
        public string ArtifCreation { get; set; }

        /// <summary>
        /// Gets or sets the unit heal.
        /// </summary>
        /// <value>The unit heal.</value>
        public string UnitHeal { get; set; }

        /// <summary>
        /// Gets or sets the clan help.
        /// </summary>
        /// <value>The clan help.</value>
        public string ClanHelp { get; set; }

        /// <summary>
        /// Gets or sets the speed up.
        /// </summary>
        /// <value>The speed up.</value>
        public string SpeedUp { get; set; }

        /// <summary>
        /// Gets or sets the free.
        /// </summary>
        /// <value>The free.</value>
        public string Free { get; set; }

        /// <summary>
        /// Gets or sets the expand.
        /// </summary>
        /// <value>The expand.</value>
        public string Expand { get; set; }

        /// <summary>
        /// Gets or sets the collapse.
        /// </summary>
        /// <value>The collapse.</value>
        public string Collapse { get; set; }

        /// <summary>
        /// Gets or sets the march.
        /// </summary>
        /// <value>The march.</value>
        public string March { get; set; }

        /// <summary>
        /// Gets or sets the returned march.
        /// </summary>
        /// <value>The returned march.</value>
        public string ReturnedMarch { get; set; }

        /// <summary>
        /// Gets or sets the process icons.
        /// </summary>
        /// <value>The process icons.</value>
        public UnityEngine.AsyncSprite[] ProcessIcons { get; set; }

        /// <summary>
        /// Gets or sets the button backgrounds.
        /// </summary>
        /// <value>The button backgrounds.</value>
        public UnityEngine.AsyncSprite[] ButtonBackgrounds { get; set; }
    }
}
