/*
 * Tutorial step that queues the actions guiding the player to build the building named by the
 * record's object id. The actions run in order: show the location, click the shop button on the
 * bottom HUD, click the shop tab that holds that building, click the building in the shop, then
 * press apply. The tab is chosen by scanning the shop window records for one of four building
 * categories whose items contain the id. A missing or unknown category falls back to the defense
 * tab.
 */
using Common.Data;
using Injection;
using Pirates;
using Pirates.Records;
using Pirates.Tutorial;
using Records;
using Records.Initialization;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Managers
{
    public sealed class GuideBuildBuilding : GuideStep
    {
        [Inject]
        private WindowsRecordMap _windowsRecordMap;

        public GuideBuildBuilding(GuideRecord record)
            : base(record)
        {
        }

        public override bool Do()
        {
            AddAction(new GuideShowLocation());

            AddAction(new GuideDetectClickOnTargetAction(UILinkKey.BaseHudBottomView_ShopBuildingsButton, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnTargetAction(GetBuildingsShopWindowViewTabButton(), ArrowDirection.Down, typeof(GuideWithTabSkipCommand)));
            AddAction(new GuideDetectClickOnBuildingShopAction(_record.objectId, UILinkKey.BuildingsShopWindowView, ArrowDirection.Up));
            AddAction(new GuideDetectOnApplyBuildAction(UILinkKey.BuildingUIController_ApplyButton, ArrowDirection.Down));

            // The step marks itself complete and returns true as soon as its actions are queued.
            Complete(true);

            return true;
        }

        private UILinkKey GetBuildingsShopWindowViewTabButton()
        {
            ShopWindowRecord record = GetRecordById(_record.objectId);
            Dictionary<string, UILinkKey> labelKeyDict = new Dictionary<string, UILinkKey>
            {
                { "buildings_defense",   UILinkKey.BuildingsShopWindowView_DefenseButton   },
                { "buildings_army",      UILinkKey.BuildingsShopWindowView_ArmyButton      },
                { "buildings_resources", UILinkKey.BuildingsShopWindowView_ResourceButton   },
                { "buildings_strategic", UILinkKey.BuildingsShopWindowView_StrategicButton  }
            };

            // Example: a record labelled "buildings_army" gives the army tab button, while a null
            // record or a label outside the dictionary gives the defense tab.
            return record != null && labelKeyDict.ContainsKey(record.label) ? labelKeyDict[record.label] : UILinkKey.BuildingsShopWindowView_DefenseButton;
        }

        private ShopWindowRecord GetRecordById(int id)
        {
            string[] keys =
            {
                "buildings_defense",
                "buildings_army",
                "buildings_resources",
                "buildings_strategic"
            };

            foreach (ShopWindowRecord record in _windowsRecordMap.Collection)
            {
                // Returns the first record in collection order that has one of the four building
                // labels and an item with the given id; if no record matches, the method returns
                // null.
                if (keys.Contains(record.label) && record.items.FirstOrDefault(temp => temp.id.Equals(id)) != null)
                {
                    return record;
                }
            }

            return null;
        }
    }
}
