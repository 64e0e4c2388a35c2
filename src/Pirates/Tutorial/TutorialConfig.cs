/*
 * Holds fixed tutorial settings: per-step network command substitutions, the table of step classes
 * and per-step character tables. The character tables hold direction, index and a wait-for-click
 * flag. The table lookups turn a 1-based step number into an array index, while Steps is indexed
 * by the step number itself.
 */
using System;
using System.Collections.Generic;
using Map;
using Map.Net.Commands;
using Net.NetCommands.Purchases;
using Net.NetCommands.Shop;
using Net.Summary.Purchases;
using Pirates.Net.Summary.Shop;
using UnityEngine;
using UserOffersCommand = Net.NetCommands.Shop.UserOffersCommand;

namespace Pirates.Tutorial
{
    public sealed class TutorialConfig {
        private readonly int[] _characterDirectionsMap;
        private readonly int[] _characterIndexesMap;
        private readonly int[] _isWaitForClickOnCharacterMap;

        /// <summary>
        /// Keys are step numbers. Each array pairs a normal command type with the tutorial command
        /// type that stands in for it, plus a name string. Steps 1, 6 and 12 have entries.
        /// </summary>
        public readonly Dictionary<int, TutorialNetListenerData[]> NetListenersMap;
        
        public readonly Type[] Steps;

        public readonly int StepWithMapHud = 13;

        public TutorialConfig() {
            NetListenersMap = new Dictionary<int, TutorialNetListenerData[]>();

            // Step 1
            NetListenersMap.Add( 1, new []{
                new TutorialNetListenerData(typeof(MapRegionCommand),           typeof(TutorialMapRegionWithEnemyCommand), "mapRegion" ),
                new TutorialNetListenerData(typeof(TransferInfoCommand),        typeof(TutorialTransferInfoCommand),       "transferInfo" ),
                new TutorialNetListenerData(typeof(UserOffersCommand),          typeof(TutorialUserOffersCommand),         "userOffers" ),
                new TutorialNetListenerData(typeof(PurchasesProcessedCommand),  typeof(TutorialPurchaseProcessedCommand),  "purchasesProcessed" )
            });

            // At step 6 both march info commands map to the "on enemy" tutorial commands. At step
            // 12 the same two map to the "return from enemy" versions.
            NetListenersMap.Add(6, new []{
                new TutorialNetListenerData(typeof(MapMarchesInfoCommand),      typeof(TutorialMapMarchesOnEnemyInfoCommand),   "mapMarchesInfo" ),
                new TutorialNetListenerData(typeof(MapMarchesFullInfoCommand),  typeof(TutorialMapMarchesOnEnemyFullInfoCommand),  "mapMarches" ),
            });

            NetListenersMap.Add(12, new []{
                new TutorialNetListenerData(typeof(MapMarchesInfoCommand),      typeof(TutorialMapMarchesReturnFromEnemyInfoCommand),   "mapMarchesInfo" ),
                new TutorialNetListenerData(typeof(MapMarchesFullInfoCommand),  typeof(TutorialMapMarchesReturnFromEnemyFullInfoCommand),  "mapMarches" ),
            });

            // ~~~~~~~ Settings ~~~~~~~
            Steps = new [] {
                null,
                typeof(TutorialStep1),
                typeof(TutorialStep2),
                typeof(TutorialStep3),
                null,
                null,
                null,
                typeof(TutorialStep7),
                null,
                null,
                null,
                null,
                typeof(TutorialStep12),
                null,
                typeof(TutorialStep14),
                null,
                null,
                null,
                null,
                typeof(TutorialStep19),
                null,
                null,
                null,
                typeof(TutorialStep23),
                typeof(TutorialStep24),
                null,
                typeof(TutorialStep26),
                typeof(TutorialStep27),
                typeof(TutorialStep28),
                typeof(TutorialStep29),
                typeof(TutorialStep30)
            };

            // There is one entry per step 1 to 30, with entry i belonging to step i + 1, as the
            // trailing comments show. Values are -1, 0 or 1 and are passed unchanged to the
            // character mediator.
            _characterDirectionsMap = new [] {
                1, // 1
                0, // 2
                0, // 3
                0, // 4
                0, // 5
                0, // 6
                -1,// 7
                -1,// 8
                -1,// 9
                0, // 10
                -1,// 11
                0, // 12
                -1,// 13
                1, // 14
                0, // 15
                0, // 16
                0, // 17
                1, // 18
                1, // 19
                1, // 20
                0, // 21
                1, // 22
                1, // 23
                0, // 24
                0, // 25
                1, // 26
                1, // 27
                1, // 28
                1, // 29
                1  // 30
            };
            // Same layout as the direction table: 30 entries for steps 1 to 30, here holding
            // values 0 to 4.
            _characterIndexesMap = new [] {
                4, // 1
                0, // 2
                0, // 3
                0, // 4
                0, // 5
                0, // 6
                2, // 7
                2, // 8
                4, // 9
                0, // 10
                4, // 11
                0, // 12
                2, // 13
                2, // 14
                0, // 15
                0, // 16
                0, // 17
                3, // 18
                2, // 19
                2, // 20
                0, // 21
                2, // 22
                2, // 23
                0, // 24
                0, // 25
                1, // 26
                2, // 27
                2, // 28
                2, // 29
                2, // 30
            };

            // Same layout. IsWaitForClickOnCharacterMap treats only 1 as true, so any other value
            // means no wait.
            _isWaitForClickOnCharacterMap = new [] {
                0, // 1
                1, // 2
                1, // 3
                1, // 4
                1, // 5
                1, // 6
                0, // 7
                1, // 8
                0, // 9
                1, // 10
                1, // 11
                1, // 12
                0, // 13
                0, // 14
                1, // 15
                1, // 16
                1, // 17
                1, // 18
                0, // 19
                0, // 20
                1, // 21
                0, // 22
                0, // 23
                1, // 24
                1, // 25
                0, // 26
                0, // 27
                0, // 28
                0, // 29
                1, // 30
            };
        }

        public int CharacterDirectionByStep(int step) {
            return GetValueByStep(step, _characterDirectionsMap);
        }

        public int CharacterIndexByStep(int step) {
            return GetValueByStep(step, _characterIndexesMap);
        }

        public bool IsWaitForClickOnCharacterMap(int step) {
            return GetValueByStep(step, _isWaitForClickOnCharacterMap) == 1;
        }

        /// <summary>
        /// Valid steps are 1 to 30. Step 0 or 31 throws IndexOutOfRangeException. For example, step
        /// 7 reads index 6, giving direction -1, index 2 and no wait.
        /// </summary>
        private int GetValueByStep(int step, int[] steps) {
            return steps[step-1];
        }
    }

    /// <summary>
    /// Plain record of one substitution: the source command type, the tutorial type that replaces
    /// it and a name string.
    /// </summary>
    public sealed class TutorialNetListenerData {
        public readonly Type SourceType;
        public readonly Type TutorialType;
        public readonly string Name;

        public TutorialNetListenerData ( Type sourceType, Type tutorialType, string name ) {
            SourceType = sourceType;
            TutorialType = tutorialType;
            Name = name;
        }
    }

}
