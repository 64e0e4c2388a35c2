/*
 * Builds and looks up the mediators behind the building info panel's progress bars and text rows.
 * Initialize must run after the injector has been supplied. It creates one mediator per entry,
 * injects it, gives it its id and stores it under a configuration made of the id, an optional
 * building-type filter and an optional game-state filter. The two getters scan their collection
 * for the first entry whose id matches and whose filters accept the given building type and game
 * state, and return null when none does. Every matching lookup returns the same stored instance,
 * so callers share it.
 */
using Injection;
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Mediator;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingProgressBarsMediatorFactory
    {
        /// <summary>
        /// Progress-bar entries keyed by configuration. The configuration class defines no
        /// equality, so keys compare by reference and lookups scan the entries instead of using the
        /// key.
        /// </summary>
        private Dictionary<InfoBuildingProgressBarConfiguration, InfoBuildingProgressBarBaseMediator> _prograssBarsCollection = new Dictionary<InfoBuildingProgressBarConfiguration, InfoBuildingProgressBarBaseMediator>();
        /// <summary>
        /// Text-row entries, filled and searched the same way as the progress-bar entries.
        /// </summary>
        private Dictionary<InfoBuildingProgressBarConfiguration, InfoBuildingTextMediatorBase> _textBarsCollection = new Dictionary<InfoBuildingProgressBarConfiguration, InfoBuildingTextMediatorBase>();


        /// <summary>
        /// Used by both Map methods. It must be injected before Initialize, or the first mapping
        /// call throws on the null reference.
        /// </summary>
        [Inject]
        private IInject _inject;


        public InfoBuildingProgressBarsMediatorFactory()
        {
        }


        /// <summary>
        /// Registers each mediator once per call. Calling it again adds duplicate entries instead
        /// of replacing them, because every key is a new object.
        /// </summary>
        public void Initialize()
        {
            // Filtered to the Defence building type, so a request for this id from any other type
            // gets null.
            this.MapProgressBar("buildgin_damage_per_shot",
                new int[] { BuildingType.Defence.Value },
                new InfoBuildingDamagePerShopPBMediator()
            );

            // A null type list turns the building-type filter off, so this entry matches any
            // building type.
            this.MapProgressBar("building_buff_academy",
                null,
				new InfoBuildingBuffAcademyPBMediator()
            );

            this.MapProgressBar("building_buff_forge",
                null,
                new Pirates.U.Mediators.InfoBuildingBuffForgePBMediator()
            );

            this.MapProgressBar("building_buff_gymnos",
                null,
                new Pirates.UI.Mediator.InfoBuildingBuffGymnosPBMediator()
            );

            this.MapProgressBar("building_buff_market",
                null,
                new InfoBuildingBuffMarketPBMediator()
                );

            // Reuses the market buff mediator class under a second id, as a separate instance with
            // its own id and view.
            this.MapProgressBar("building_unit_buff",
                null,
                new InfoBuildingBuffMarketPBMediator()
                );

            this.MapProgressBar("building_capacity",
                null,
		        new InfoBuildingCapacityPBMediator()
            );

            this.MapProgressBar("building_capacity_march",
                null,
                new InfoBuildingCapacityMarchPBMediator()
            );

            this.MapProgressBar("building_capacity_unit",
                null,
                new InfoBuildingCapacityUnitPBMediator()
            );

            // This entry, like the recharge-price and capacity-damage entries below, is served
            // only for the Bomb building type.
            this.MapProgressBar("building_damage",
                new int[] { BuildingType.Bomb.Value },
                new InfoBuildingDamagePBMediator()
            );

            this.MapProgressBar("building_hp",
                null,
                new InfoBuildingHealthPBMediator()
             );

            this.MapProgressBar("building_param_market",
                null,
                new InfoBuildingParamMarketPBMediator()
            );

            this.MapProgressBar("building_param_war",
                null,
                new InfoBuildingParamWarPBMediator()
            );

            this.MapProgressBar("building_param_war_radius",
                null,
                new InfoBuildingParamWarRadiusPBMediator()
            );

            // Served only for the ResourceMine building type.
            this.MapProgressBar("building_perfomance",
                new int[] { BuildingType.ResourceMine.Value },
                new InfoBuildingPerformansePBMediator()
            );

            this.MapProgressBar("building_recharge_price",
                new int[] { BuildingType.Bomb.Value },
                new InfoBuildingRechargePricePBMediator()
            );

            this.MapProgressBar("building_capacity_damage",
                new int[] { BuildingType.Bomb.Value },
                new InfoBuildingCapacityDamagePBMediator()
            );


            // Text rows go into the second collection and are fetched with GetTextMediator, not
            // GetProgressBarMediator.
            this.MapTextBar("building_damage_type",
                null,
                new InfoBuildingDamageTypeTBMediator()
             );

            this.MapTextBar("building_exp",
                null,
                new InfoBuildingHeroExpTBMediator()
             );

            this.MapTextBar("building_garrison",
                null,
                new InfoBuildingGarrisonRadiusTBMediator()
             );

            this.MapTextBar("building_radius",
                null,
                new InfoBuildingRadiusTBMediator()
             );

            this.MapTextBar("building_rating",
                null,
                new InfoBuildingRatingTBMediator()
             );
        }

        /// <summary>
        /// Injects before SetId so the stored mediator is fully prepared. No call here passes
        /// states, so the game-state filter stays off for every entry.
        /// </summary>
        private void MapProgressBar(string id, int[] buildingType, InfoBuildingProgressBarBaseMediator mediator, int[] states = null)
        {
            _inject.Inject(mediator);
            mediator.SetId(id);
            _prograssBarsCollection.Add(new InfoBuildingProgressBarConfiguration(id, buildingType, states), mediator);
        }

        private void MapTextBar(string id, int[] buildingType, InfoBuildingTextMediatorBase mediator, int[] states = null)
        {
            _inject.Inject(mediator);
            mediator.SetId(id);
            _textBarsCollection.Add(new InfoBuildingProgressBarConfiguration(id, buildingType, states), mediator);
        }

        /// <summary>
        /// Example: building_damage with the Bomb type and any game state passes both filters and
        /// returns the damage mediator. The same id with another building type is skipped and, with
        /// no other entry for that id, yields null.
        /// </summary>
        public InfoBuildingProgressBarBaseMediator GetProgressBarMediator(string id, int buildingType, int gameState)
        {
            foreach (var item in _prograssBarsCollection)
            {
                if (item.Key.Id == id)
                {
                    if (item.Key.UseBuildingType
                        && !item.Key.BuildingTypes.Contains(buildingType))
                    {
                        continue;
                    }

                    // A null state list accepts any game state. An empty array rejects every
                    // state, unlike an empty building-type array, which turns that filter off.
                    if (item.Key.GameStates != null
                        && !item.Key.GameStates.Contains(gameState))
                    {
                        continue;
                    }

                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same matching rules as GetProgressBarMediator, applied to the text-row entries.
        /// </summary>
        public InfoBuildingTextMediatorBase GetTextMediator(string id, int buildingType, int gameState)
        {
            foreach (var item in _textBarsCollection)
            {
                if (item.Key.Id == id)
                {
                    if (item.Key.UseBuildingType
                        && !item.Key.BuildingTypes.Contains(buildingType))
                    {
                        continue;
                    }

                    if (item.Key.GameStates != null 
                        && !item.Key.GameStates.Contains(gameState))
                    {
                        continue;
                    }

                    return item.Value;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Describes when an entry applies: an id plus optional building-type and game-state filters,
    /// all set once in the constructor.
    /// </summary>
    public class InfoBuildingProgressBarConfiguration
    {
        public InfoBuildingProgressBarConfiguration(string id, int[] buildingTypes, int[] states)
        {
            _buildingTypes = buildingTypes;
            _id = id;
            // The building-type filter is on only for a non-null, non-empty array.
            _useBuildingType = (buildingTypes != null 
                && buildingTypes.Length > 0);
            _gameStateList = states;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public int[] BuildingTypes
        {
            get 
            {
                return _buildingTypes;
            }
        }

        public int[] GameStates
        {
            get
            {
                return _gameStateList;
            }
        }

        public bool UseBuildingType
        {
            get 
            {
                return _useBuildingType;
            }
        }

        private int[] _buildingTypes;
        private int[] _gameStateList;
        private bool _useBuildingType;
        private string _id;
    }
}
