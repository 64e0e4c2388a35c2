/*
 * Registers the map's network commands on the shared NetListener during initialisation. Each
 * incoming message key is bound to the command type that handles its payload, so a server message
 * such as "mapRegion" ends up in MapRegionCommand.Execute.
 */
using Injection;
using Map;
using Map.Net.Commands;
using MVC.Initializations;
using System.Collections.Generic;
using System;

namespace Net
{
    public class MapNetListener : IInitialize
    {
        [Inject]
        private NetListener _netListener;

        protected override void Initialize()
        {
            base.Initialize();

            // Each key must match the incoming message name exactly, and each key is bound to one
            // command type here.
            Add<MapServersCommand>("mapServers");
            Add<TransferInfoCommand>("transferInfo");

            Add<MapFavoritesCommand>("mapFavorites");

            Add<MapRemoveMarchCommand>("mapRemoveMarch");
            Add<MapMarchInfoCommand>("mapMarchInfo");
            Add<MapMarchCommand>("mapMarch");
            Add<MapMarchBlockedCommand>("marchBlocked");
            Add<MapMarchesFullInfoCommand>("mapMarches");
            Add<MapMarchesInfoCommand>("mapMarchesInfo");
            Add<MapBaseInTheFireCommand>("mapBaseInTheFire");

            Add<MapUserCommand>("mapUser");
            Add<MapNpcCommand>("mapNpc");
            Add<MapDepositCommand>("mapDeposit");
            Add<MapRegionCommand>("mapRegion");

            Add<MapUserInfoCommand>("mapUserInfo");

            Add<MapRemoveObjectCommand>("mapRemoveObject");
            Add<MapSeriesAttacksCommand>("mapSeriesAttacks");

            Add<MapServerInfoCommand>("mapServerInfo");

            Add<MapAttackingMarchCommand>("mapAttackingMarch");
            Add<MapWatchtowerCommand>("mapWatchtower");
            Add<MapAttackingMarchCanceledCommand>("mapAttackingMarchCanceled");
        }

        /// <summary>
        /// Every registration helper does nothing when no NetListener was injected.
        /// </summary>
        public void Add<T>(string key) where T : INetCommand
        {
            if (_netListener != null)
            {
                _netListener.Add<T>(key);
            }
        }

        /// <summary>
        /// Non-generic forms for callers that only have the command Type at runtime.
        /// </summary>
        internal void Add(string key, Type type)
        {
            if(_netListener != null)
            {
                _netListener.Add(key, type);
            }
        }

        /// <summary>
        /// Removes a key and type binding through the same NetListener.
        /// </summary>
        internal void Remove(string key, Type type)
        {
            if(_netListener != null)
            {
                _netListener.Remove(key, type);
            }
        }

        public override void Dispose()
        {
        }
    }
}
