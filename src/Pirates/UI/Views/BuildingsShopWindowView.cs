/*
 * Drives the buildings shop window's five tabs. Each tab is identified by a string key that is
 * also the localization key for its button label. Initialize must run first: it fills three
 * key-indexed dictionaries with each tab's button, group switcher and shader switcher, binds the
 * labels and hooks up the clicks. Selecting a tab stores its key in _tabIndex, notifies
 * TAB_BUTTON_CLICK subscribers and then swaps which group and shader switcher are active.
 * GetItemById finds an item view across the tab views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.BuildingsShop;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Views;
using Pirates.Managers;

namespace Pirates.UI.Views
{
public class BuildingsShopWindowView : BaseWindowView, ILocalizeableView
{

    [Space(10)]
    [SerializeField] BuildingsShopProductionView _resourceView;
    [SerializeField] BuildingsShopArmyView _armyView;
    [SerializeField] BuildingsShopStrategicView _strategicView;
    [SerializeField] BuildingsShopDefenceView _defenseView;
    [SerializeField] BuildingsShopDecorView _decorView;

    public BuildingsShopProductionView ResourceView { get { return _resourceView; } }
    public BuildingsShopArmyView ArmyView { get { return _armyView; } }
    public BuildingsShopStrategicView StrategicView { get { return _strategicView; } }
    public BuildingsShopDefenceView DefenceView { get { return _defenseView; } }
    public BuildingsShopDecorView DecorView { get { return _decorView; } }

    [Space(10)]
    [SerializeField] Button _resourceButton;
    [SerializeField] Button _armyButton;
    [SerializeField] Button _strategicButton;
    [SerializeField] Button _defenseButton;
    [SerializeField] Button _decorButton;

    public GameObject BottomContainer { get { return _bottomContainer; } }
    public Button DefenseButton { get { return _defenseButton; } }
    public Button ResourceButton { get { return _resourceButton; } }
    public Button ArmyButton { get { return _armyButton; } }
    public Button StrategicButton { get { return _strategicButton; } }

    [Space(10)]
    [SerializeField] GroupSwitcher _resourceGroupSwitcher;
    [SerializeField] GroupSwitcher _armyGroupSwitcher;
    [SerializeField] GroupSwitcher _strategicGroupSwitcher;
    [SerializeField] GroupSwitcher _defenceGroupSwitcher;
    [SerializeField] GroupSwitcher _decorGroupSwitcher;

    [SerializeField][Space(10)] ShaderSwitcher _resourceShaderSwitcher;
    [SerializeField] ShaderSwitcher _armyShaderSwitcher;
    [SerializeField] ShaderSwitcher _strategicShaderSwitcher;
    [SerializeField] ShaderSwitcher _defenceShaderSwitcher;
    [SerializeField] ShaderSwitcher _decorShaderSwitcher;

    [Space(10)]
    [SerializeField] Text _resourceButtonText;
    [SerializeField] Text _armyButtonText;
    [SerializeField] Text _strategicButtonText;
    [SerializeField] Text _defenceButtonText;
    [SerializeField] Text _decorButtonText;

    [SerializeField][Space(10)] GameObject _bottomContainer;
    [SerializeField] Text _bottomLineText;
    [SerializeField] Text _buildingsCountText;

    /// <summary>
    /// Switchers of the tab now shown. Both stay null until the first selection, which is why
    /// SelectTabView checks them before switching them back.
    /// </summary>
    ShaderSwitcher _selectedShaderSwitcher;
    GroupSwitcher _selectedGroupSwitcher;

    /// <summary>
    /// Keyed by the same tab strings used in Initialize and the click handlers; SelectTabView looks
    /// up the group and shader entries with the current key.
    /// </summary>
    Dictionary<string, Button> _buttonCollection = new Dictionary<string, Button>();
    Dictionary<string, GroupSwitcher> _groupSwitcherCollection = new Dictionary<string, GroupSwitcher>();
    Dictionary<string, ShaderSwitcher> _shaderSwitcherCollection = new Dictionary<string, ShaderSwitcher>();

    readonly OneListener<string> _onIndexChange = new OneListener<string>();

    /// <summary>
    /// Key of the current tab. It starts null, so the first click on any tab passes the guard in
    /// its handler.
    /// </summary>
    string _tabIndex;
    /// <summary>
    /// Subscribers receive the tab key before the views are switched.
    /// </summary>
    public event Action<string> TAB_BUTTON_CLICK
    {
        add { _onIndexChange.Add(value); }
        remove { _onIndexChange.Remove(value); }
    }

    /// <summary>
    /// Checks the resource, army, strategic and defence tab views in that order and returns the
    /// first item whose ObjectId equals objectId, or null if none matches; the decor tab is not
    /// searched.
    /// </summary>
    internal BuildingShopItemView GetItemById(int objectId)
    {
        BuildingShopTabBaseView[] items = { _resourceView, _armyView, _strategicView, _defenseView };
        foreach (BuildingShopTabBaseView item in items)
        {
            BuildingShopItemView t = item.ItemCollection.FirstOrDefault(temp => temp.ObjectId.Equals(objectId));
            if (null != t)
                return t;
        }
        return null;
    }

    /// <summary>
    /// Each tab goes through the same steps: its button and switchers are registered under its key,
    /// its label is bound to that key, and its click listener is added.
    /// </summary>
    public void Initialize(LocalizationManager localizationManager)
    {
        // Clearing first stops a repeat call from passing an existing key to Dictionary.Add, which
        // would throw ArgumentException.
        _buttonCollection.Clear();
        _groupSwitcherCollection.Clear();
        _shaderSwitcherCollection.Clear();

        _buttonCollection.Add("buildings_resources", _resourceButton);
        _groupSwitcherCollection.Add("buildings_resources", _resourceGroupSwitcher);
        _shaderSwitcherCollection.Add("buildings_resources", _resourceShaderSwitcher);

        localizationManager.Bind(_resourceButtonText, "buildings_resources", "text");
        _resourceButton.onClick.AddListener(OnResourceClick);

        _buttonCollection.Add("buildings_army", _armyButton);
        _groupSwitcherCollection.Add("buildings_army", _armyGroupSwitcher);
        _shaderSwitcherCollection.Add("buildings_army", _armyShaderSwitcher);

        localizationManager.Bind(_armyButtonText, "buildings_army", "text");
        _armyButton.onClick.AddListener(OnArmyClick);

        _buttonCollection.Add("buildings_strategic", _strategicButton);
        _groupSwitcherCollection.Add("buildings_strategic", _strategicGroupSwitcher);
        _shaderSwitcherCollection.Add("buildings_strategic", _strategicShaderSwitcher);

        localizationManager.Bind(_strategicButtonText, "buildings_strategic", "text");
        _strategicButton.onClick.AddListener(OnStrategicClick);

        _buttonCollection.Add("buildings_defense", _defenseButton);
        _groupSwitcherCollection.Add("buildings_defense", _defenceGroupSwitcher);
        _shaderSwitcherCollection.Add("buildings_defense", _defenceShaderSwitcher);

        localizationManager.Bind(_defenceButtonText, "buildings_defense", "text");
        _defenseButton.onClick.AddListener(OnDefenceClick);

        _buttonCollection.Add("buildings_decor", _decorButton);
        _groupSwitcherCollection.Add("buildings_decor", _decorGroupSwitcher);
        _shaderSwitcherCollection.Add("buildings_decor", _decorShaderSwitcher);

        localizationManager.Bind(_decorButtonText, "buildings_decor", "text");
        _decorButton.onClick.AddListener(OnDecorClick);

        // Every shader switcher starts in the true state, which SelectTabView treats as the
        // unselected look; only the chosen tab's switcher is later set to false.
        foreach (ShaderSwitcher item in _shaderSwitcherCollection.Values)
            item.Switch(true);
    }

    void OnArmyClick()
    {
        // A click on the tab that is already open does nothing, so listeners are not notified
        // twice for the same tab; the other four handlers follow the same pattern.
        if (_tabIndex != "buildings_army")
        {
             _tabIndex = "buildings_army";
            _onIndexChange.Invoke(_tabIndex);
            SelectTabView(_tabIndex);
        }
    }

    void OnDefenceClick()
    {
        if (_tabIndex != "buildings_defense")
        {
            _tabIndex = "buildings_defense";
            _onIndexChange.Invoke(_tabIndex);
            SelectTabView(_tabIndex);
        }
    }

    void OnResourceClick()
    {
        if (_tabIndex != "buildings_resources")
        {
            _tabIndex = "buildings_resources";
            _onIndexChange.Invoke(_tabIndex);
            SelectTabView(_tabIndex);
        }
    }

    void OnStrategicClick()
    {
        if (_tabIndex != "buildings_strategic")
        {
            _tabIndex = "buildings_strategic";
            _onIndexChange.Invoke(_tabIndex);
            SelectTabView(_tabIndex);
        }
    }

    void OnDecorClick()
    {
        if (_tabIndex != "buildings_decor")
        {
            _tabIndex = "buildings_decor";
            _onIndexChange.Invoke(_tabIndex);
            SelectTabView(_tabIndex);
        }
    }

    /// <summary>
    /// Restores the previous tab (group off, shader true) before showing the new one (group on,
    /// shader false). Example: going from army to decor switches the army group off and its shader
    /// on, then the decor group on and its shader off. Relies on Initialize having registered
    /// index.
    /// </summary>
    void SelectTabView(string index)
    {
        if (null != _selectedGroupSwitcher)
            _selectedGroupSwitcher.Switch(false);
        if (null != _selectedShaderSwitcher)
            _selectedShaderSwitcher.Switch(true);

        _selectedGroupSwitcher = _groupSwitcherCollection.GetValue(index);
        _selectedGroupSwitcher.Switch(true);

        _selectedShaderSwitcher = _shaderSwitcherCollection.GetValue(index);
        _selectedShaderSwitcher.Switch(false);
    }

    /// <summary>
    /// Unlike the click handlers, this has no same-tab check, so it notifies listeners and
    /// reapplies the switchers even when index is already the current tab.
    /// </summary>
    public void SelectTab(string index)
    {
        _tabIndex = index;
        _onIndexChange.Invoke(_tabIndex);
        SelectTabView(index);
    }


    /// <summary>
    /// Writes straight to the serialized Text with no null check, unlike ButtonsPopupView.
    /// </summary>
    public void SetBottomLineText(string value)
    {
        _bottomLineText.text = value;
    }
    public void SetBuildingCountOnTab(string value)
    {
        _buildingsCountText.text = value;
    }

    /// <summary>
    /// Always returns a new empty list; the button labels are localized through the Bind calls in
    /// Initialize instead.
    /// </summary>
    public IEnumerable<ALocalizedField> LocalizedFields
    {
        get
        {
            return new List<ALocalizedField>();
        }
    }
}
}
