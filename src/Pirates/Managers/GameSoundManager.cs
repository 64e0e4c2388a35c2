/*
 * Plays sounds in response to game events from many managers and from the currently selected
 * location. Each such event is tied to a GameSoundActionWrapper named after its sound, which is
 * kept in _actionsMap so the same delegate can be found again and unsubscribed. Global events are
 * hooked in Initialize and released in Dispose. Location events are hooked when the location model
 * selects a location, and released when another location is selected or the location unloads.
 * Handlers that need event data, such as the march and battle handlers, are plain methods that
 * choose a sound from that data.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Managers;
using Map;
using Pirates;
using Pirates.Net.Summary;
using Common;

namespace Pirates.Managers
{
    /// <summary>
    /// Ties one sound name to event subscriptions. Its OnFired overloads drop their arguments and
    /// raise ON_FIRED with the wrapper itself, so one wrapper can be attached to events with zero,
    /// one or two parameters.
    /// </summary>
    public sealed class GameSoundActionWrapper
    {
        public readonly string SoundName;

        private readonly OneListener<GameSoundActionWrapper> _onFiredListener =
            new OneListener<GameSoundActionWrapper>();

        public GameSoundActionWrapper(string soundName)
        {
            SoundName = soundName;
        }

        public event Action<GameSoundActionWrapper> ON_FIRED
        {
            add { _onFiredListener.Add(value); }
            remove { _onFiredListener.Remove(value); }
        }

        public void OnFired()
        {
            _onFiredListener.SafeInvoke(this);
        }

        public void OnFired<T>(T arg)
        {
            _onFiredListener.SafeInvoke(this);
        }

        public void OnFired<T, T1>(T arg, T1 arg1)
        {
            _onFiredListener.SafeInvoke(this);
        }
    }

    sealed public class GameSoundManager : Manager
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private AudioManager _audioManager;

        [Inject]
        private HeroManager _heroManager;

        [Inject]
        private CardManager _cardManager;

        [Inject]
        private MapActiveMarchesManager _mapActiveMarchesManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private MapWorldManager _mapWorldManager;

        [Inject]
        private ClanHelpManager _clanHelpManager;

        [Inject]
        private Integration.PurchaseManager _purchaseManager;

        [Inject]
        private GiftsManager _giftsManager;

        [Inject]
        private RuneManager _runeManager;

        [Inject]
        private QuestManager _questManager;

        [Inject]
        private ThingsManager _thingsManager;

        [Inject]
        private IWindowsManager _windowsManager;

        private Location _location;

        /// <summary>
        /// Maps a sound name to its wrapper. Dictionary.Add throws on a repeated key, so each sound
        /// name can be live only once at a time and must be removed through GetEventAndRemove
        /// before it is added again.
        /// </summary>
        private readonly Dictionary<string, GameSoundActionWrapper> _actionsMap;

        public GameSoundManager()
        {
            _actionsMap = new Dictionary<string, GameSoundActionWrapper>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            _locationModel.SelectLocation += OnSelectLocation;

            // Hooks the location that is already current at start; SelectLocation returns early on
            // null.
            SelectLocation(_locationModel.Current);

            _heroManager.OnChangeLevel += AddEvent("sound_start_game").OnFired;
            _cardManager.OnResearch += OnCardResearch;
            _mapActiveMarchesManager.ADD += MapActiveMarchesManagerOnAdd;
            _mapActiveMarchesManager.REMOVE += MapActiveMarchesManagerOnRemove;

            // One wrapper serves both clan help events and plays through PlaySingleSound rather
            // than PlaySound.
            var clanHelpEvent = AddSingleEvent("sound_return_scene");
            _clanHelpManager.HELP += clanHelpEvent.OnFired;
            _clanHelpManager.USER_HELP += clanHelpEvent.OnFired;

            _purchaseManager.END_PURCHASE += AddEvent("sound_gold").OnFired;
            _giftsManager.DAILY_GIFT_RECEIVED += AddEvent("music_chest6").OnFired;
            _giftsManager.CHEST_RECEIVED += AddEvent("music_chest5").OnFired;
            _runeManager.OnRuneInserted += AddEvent("sound_gem_add").OnFired;
            _questManager.QuestCompleated += AddEvent("sound_quest_complete").OnFired;
            _questManager.GetQuestReward += AddEvent("sound_quest_reward").OnFired;
            _thingsManager.BoughtItem += AddEvent("sound_thing_buy").OnFired;
            _thingsManager.RemovedItem += AddEvent("sound_thing_apply").OnFired;
            _windowsManager.OPEN += AddEvent("sound_select_item").OnFired;
        }

        public override void Dispose()
        {
            base.Dispose();
            _locationModel.SelectLocation -= OnSelectLocation;

            UnselectLocation();

            // Each GetEventAndRemove returns the same wrapper that Initialize subscribed, which -=
            // needs to match the delegate; a new wrapper would leave the old handler attached. A
            // name missing from the map makes the indexer throw KeyNotFoundException.
            _heroManager.OnChangeLevel -= GetEventAndRemove("sound_start_game").OnFired;
            _cardManager.OnResearch -= OnCardResearch;
            _mapActiveMarchesManager.ADD -= MapActiveMarchesManagerOnAdd;
            _mapActiveMarchesManager.REMOVE -= MapActiveMarchesManagerOnRemove;

            var clanHelpEvent = GetEventAndRemove("sound_return_scene");
            _clanHelpManager.HELP -= clanHelpEvent.OnFired;
            _clanHelpManager.USER_HELP -= clanHelpEvent.OnFired;

            _purchaseManager.END_PURCHASE -= GetEventAndRemove("sound_gold").OnFired;
            _giftsManager.DAILY_GIFT_RECEIVED -= GetEventAndRemove("music_chest6").OnFired;
            _giftsManager.CHEST_RECEIVED -= GetEventAndRemove("music_chest5").OnFired;
            _runeManager.OnRuneInserted -= GetEventAndRemove("sound_gem_add").OnFired;
            _questManager.QuestCompleated -= GetEventAndRemove("sound_quest_complete").OnFired;
            _questManager.GetQuestReward -= GetEventAndRemove("sound_quest_reward").OnFired;
            _thingsManager.BoughtItem -= GetEventAndRemove("sound_thing_buy").OnFired;
            _thingsManager.RemovedItem -= GetEventAndRemove("sound_thing_apply").OnFired;
            _windowsManager.OPEN -= GetEventAndRemove("sound_select_item").OnFired;
        }

        private void UnselectLocation()
        {
            if (null == _location || _location.Disposed)
            {
                return;
            }

            _location.Unload -= OnLocationUnload;
            _location.Logics.Get<LocationBattleLogic>().BattleEnd -= OnBattleEnd;
            _location.Logics.Get<LocationUnitTrainLogic>().START_TRAIN -= GetEventAndRemove("sound_taverna_placed")
                .OnFired;
            _location.Logics.Get<LocationUnitTrainLogic>().FINISH_TRAIN -= GetEventAndRemove("sound_unit_trained_10")
                .OnFired;
            _location.Logics.Get<LocationUnitTreatmentLogic>().START_TRAIN -=
                GetEventAndRemove("sound_spell_queue_full").OnFired;
            _location.Logics.Get<LocationUnitTreatmentLogic>().FINISH_TREAT -=
                GetEventAndRemove("sound_spell_complete").OnFired;
            _location.Managers.Get<LocationKilledUnitManager>().KILLED_UNITS_REMOVE -=
                GetEventAndRemove("sound_collect_gold").OnFired;
            _location.Logics.Get<CraftLogic>().ADD -= GetEventAndRemove("sound_kraft_start").OnFired;
            _location.Logics.Get<CraftLogic>().COMPLETE -= GetEventAndRemove("sound_kraft_complete").OnFired;
            _location.Logics.Get<ResearchCardLogic>().ADD -= GetEventAndRemove("sound_research_start").OnFired;
            _location = null;
        }

        public void CombineItems()
        {
            PlaySound("sound_combine_start");
        }

        private void OnSelectLocation(Location location)
        {
            SelectLocation(location);
        }

        /// <summary>
        /// The location's sounds are released before it is disposed, while its logics are still
        /// there, so the next selection can add them again.
        /// </summary>
        private void OnLocationUnload(Location location)
        {
            UnselectLocation();
        }

        private void SelectLocation(Location location)
        {
            // Releases the previous location first, which also removes its sound names from the
            // map, so the AddEvent calls below do not hit existing keys.
            UnselectLocation();
            if (null == location)
            {
                return;
            }

            _location = location;
            _location.Unload += OnLocationUnload;
            _location.Logics.Get<LocationBattleLogic>().BattleEnd += OnBattleEnd;
            _location.Logics.Get<LocationUnitTrainLogic>().START_TRAIN += AddEvent("sound_taverna_placed").OnFired;
            _location.Logics.Get<LocationUnitTrainLogic>().FINISH_TRAIN += AddEvent("sound_unit_trained_10").OnFired;
            _location.Logics.Get<LocationUnitTreatmentLogic>().START_TRAIN += AddEvent("sound_spell_queue_full").OnFired;
            _location.Logics.Get<LocationUnitTreatmentLogic>().FINISH_TREAT += AddEvent("sound_spell_complete").OnFired;
            _location.Managers.Get<LocationKilledUnitManager>().KILLED_UNITS_REMOVE +=
                AddEvent("sound_collect_gold").OnFired;
            _location.Logics.Get<CraftLogic>().ADD += AddEvent("sound_kraft_start").OnFired;
            _location.Logics.Get<CraftLogic>().COMPLETE += AddEvent("sound_kraft_complete").OnFired;
            _location.Logics.Get<ResearchCardLogic>().ADD += AddEvent("sound_research_start").OnFired;
        }

        private GameSoundActionWrapper AddEvent(string soundName)
        {
            var wrapper = new GameSoundActionWrapper(soundName);
            _actionsMap.Add(soundName, wrapper);
            wrapper.ON_FIRED += OnActionFired;
            return wrapper;
        }

        private GameSoundActionWrapper AddSingleEvent(string soundName)
        {
            var wrapper = new GameSoundActionWrapper(soundName);
            _actionsMap.Add(soundName, wrapper);
            wrapper.ON_FIRED += OnSingleActionFired;
            return wrapper;
        }

        private void OnActionFired(GameSoundActionWrapper soundEvent)
        {
            PlaySound(soundEvent.SoundName);
        }

        private void OnSingleActionFired(GameSoundActionWrapper soundEvent)
        {
            PlaySingleSound(soundEvent.SoundName);
        }

        /// <summary>
        /// Detaches both handlers because the caller does not say whether the wrapper came from
        /// AddEvent or AddSingleEvent.
        /// </summary>
        private GameSoundActionWrapper GetEventAndRemove(string soundName)
        {
            var item = _actionsMap[soundName];
            _actionsMap.Remove(soundName);
            item.ON_FIRED -= OnActionFired;
            item.ON_FIRED -= OnSingleActionFired;
            return item;
        }

        private void OnBattleEnd()
        {
            // Reads the result from the location selected when the handler was hooked; this music
            // goes to the Effect channel instead of the default Sound channel.
            var message = _location.Logics.Get<LocationBattleLogic>().IsWin ? "music_win" : "music_loose";
            PlaySound(message, AudioClipChannel.Effect);
        }

        private void OnCardResearch(int id, bool value)
        {
            // True plays the improve-parameter sound, false the research-complete sound.
            PlaySound(value ? "sound_improve_parameter" : "sound_research_complete");
        }

        private void PlaySound(string sound, AudioClipChannel channel = AudioClipChannel.Sound)
        {
            _audioManager.Play(sound, channel);
        }

        private void PlaySingleSound(string sound, AudioClipChannel channel = AudioClipChannel.Sound)
        {
            _audioManager.PlaySingle(sound, channel);
        }


        private void MapActiveMarchesManagerOnAdd(int marchId)
        {
            var march = _mapActiveMarchesManager.Get(marchId);

            // Only the player's own marches count, and not ones heading to the player's own
            // coordinates. For example, an own Assault march to another tile plays the clan castle
            // sound, a Resources march plays sound_spell_used_3, and any other type plays
            // sound_spell_used_4.
            if (march.OwnerId != _playerInfo.UserId || march.To == _mapWorldManager.UserCoords)
            {
                return;
            }

            if (march.Type == MarchType.Assault)
            {
                PlaySound("sound_clan_castle_full");
                return;
            }

            if (march.Type == MarchType.Resources)
            {
                PlaySound("sound_spell_used_3");
                return;
            }

            PlaySound("sound_spell_used_4");
        }

        private void MapActiveMarchesManagerOnRemove(int marchId)
        {
            var march = _mapActiveMarchesManager.Get(marchId);
            // A sound plays only for a march that can still be looked up, has no time left, ends
            // at the player's coordinates and belongs to another user; a null march stops here
            // before its fields are read.
            var ending = march != null
                         && march.RemainingTime <= 0
                         && march.To == _mapWorldManager.UserCoords
                         && march.OwnerId != _playerInfo.UserId;
            if (!ending)
            {
                return;
            }

            // Resources and DefenceUnits arrivals each have a sound; other march types play
            // nothing.
            if (march.Type == MarchType.Resources)
            {
                PlaySound("sound_spell_research_complete");
            }

            if (march.Type == MarchType.DefenceUnits)
            {
                PlaySound("sound_clan_castle_full");
            }
        }
    }
}
