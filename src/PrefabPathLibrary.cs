/*
 * Maps short asset names to slash-separated resource paths, so a lookup such as
 * this["building_farm_007"] returns
 * "Buildings/building_farm/building_farm_007/Prefab/building_farm_007". The class is itself a
 * string-to-string dictionary, and its one constructor fills it with a fixed set of pairs. Nothing
 * else is declared, so every lookup, enumeration or later edit goes through the inherited
 * Dictionary members. Keys use the default string comparer, which is ordinal and case-sensitive,
 * so names that differ only in letter case lead to different paths. The paths carry no file
 * extension and no leading slash, and each instance builds its own independent table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Inherits Dictionary rather than wrapping one, so callers get the whole Dictionary surface: the
/// indexer, TryGetValue, ContainsKey, Keys, Values, and also Add, Remove and Clear. Any holder of
/// an instance can therefore change or empty the table, and those changes are seen only through
/// that same instance, because a new instance rebuilds all pairs from the literals below. Reading a
/// missing key through the indexer throws KeyNotFoundException and a null key throws
/// ArgumentNullException, so TryGetValue is the non-throwing way to probe for an optional asset.
/// </summary>
public class PrefabPathLibrary : Dictionary<string, string>
{
	/// <summary>
	/// Passes 1064 as the initial capacity, which equals the number of assignments in this body
	/// (the first at the BuildingUI entry, the last at Island_9), so the table does not regrow
	/// while it is being filled. Capacity is only a sizing hint: adding or removing entries here
	/// still works without touching the number, at the cost of a possible resize. Each assignment
	/// uses the indexer setter, which replaces a value when the key already exists instead of
	/// throwing as Add would, so a repeated key would silently keep only its last path.
	/// </summary>
	public PrefabPathLibrary() : base(1064)
	{
        // The two first keys map to themselves: the path is a bare name with no folder, so the
        // asset is expected at the root of whatever location the consumer loads from. Looking up
        // "BuildingUI" returns the same string "BuildingUI". The same single-segment shape appears
        // later for the map entries, so a path without a slash is a normal case here and not an
        // empty or partial value.
        this["BuildingUI"] = "BuildingUI";
        this["Location"] = "Location";
        // Academy levels 001 through 012, twelve keys in all. Each path repeats the level name
        // twice, once as a folder and once after a Prefab folder: "building_academy_003" maps to
        // Buildings/building_academy/building_academy_003/Prefab/building_academy_003. The level
        // is written with three zero-padded digits, so a key built with the format "D3" from the
        // number 3 gives "003" and matches, while a plain 3 gives "building_academy_3" and is not
        // found.
        this["building_academy_001"] = "Buildings/building_academy/building_academy_001/Prefab/building_academy_001";
        this["building_academy_002"] = "Buildings/building_academy/building_academy_002/Prefab/building_academy_002";
        this["building_academy_003"] = "Buildings/building_academy/building_academy_003/Prefab/building_academy_003";
        this["building_academy_004"] = "Buildings/building_academy/building_academy_004/Prefab/building_academy_004";
        this["building_academy_005"] = "Buildings/building_academy/building_academy_005/Prefab/building_academy_005";
        this["building_academy_006"] = "Buildings/building_academy/building_academy_006/Prefab/building_academy_006";
        this["building_academy_007"] = "Buildings/building_academy/building_academy_007/Prefab/building_academy_007";
        this["building_academy_008"] = "Buildings/building_academy/building_academy_008/Prefab/building_academy_008";
        this["building_academy_009"] = "Buildings/building_academy/building_academy_009/Prefab/building_academy_009";
        this["building_academy_010"] = "Buildings/building_academy/building_academy_010/Prefab/building_academy_010";
        this["building_academy_011"] = "Buildings/building_academy/building_academy_011/Prefab/building_academy_011";
        this["building_academy_012"] = "Buildings/building_academy/building_academy_012/Prefab/building_academy_012";
        // Cannon levels follow the same twelve-entry, three-digit layout as the academy. A key for
        // level 13, "building_cannon_013", has no entry, so the indexer throws
        // KeyNotFoundException; code that derives a level from game data past 12 has to check with
        // TryGetValue or ContainsKey before reading.
        this["building_cannon_001"] = "Buildings/building_cannon/building_cannon_001/Prefab/building_cannon_001";
        this["building_cannon_002"] = "Buildings/building_cannon/building_cannon_002/Prefab/building_cannon_002";
        this["building_cannon_003"] = "Buildings/building_cannon/building_cannon_003/Prefab/building_cannon_003";
        this["building_cannon_004"] = "Buildings/building_cannon/building_cannon_004/Prefab/building_cannon_004";
        this["building_cannon_005"] = "Buildings/building_cannon/building_cannon_005/Prefab/building_cannon_005";
        this["building_cannon_006"] = "Buildings/building_cannon/building_cannon_006/Prefab/building_cannon_006";
        this["building_cannon_007"] = "Buildings/building_cannon/building_cannon_007/Prefab/building_cannon_007";
        this["building_cannon_008"] = "Buildings/building_cannon/building_cannon_008/Prefab/building_cannon_008";
        this["building_cannon_009"] = "Buildings/building_cannon/building_cannon_009/Prefab/building_cannon_009";
        this["building_cannon_010"] = "Buildings/building_cannon/building_cannon_010/Prefab/building_cannon_010";
        this["building_cannon_011"] = "Buildings/building_cannon/building_cannon_011/Prefab/building_cannon_011";
        this["building_cannon_012"] = "Buildings/building_cannon/building_cannon_012/Prefab/building_cannon_012";
        // Decoration entries come in seven pairs whose keys differ only in the case of the N.
        // Because the default comparer is case-sensitive, "building_decoration_N1_004" and
        // "building_decoration_n1_004" are two separate entries with different paths: the
        // upper-case key points straight into the group folder with no Prefab folder, while the
        // lower-case key points into a per-item folder that has a Prefab folder. Changing the case
        // of a key changes which asset it resolves to.
        this["building_decoration_N1_004"] = "Buildings/building_decoration_n1/building_decoration_N1_004";
        // Lower-case twin of the entry above, resolving to
        // Buildings/building_decoration_n1/building_decoration_n1_004/Prefab/building_decoration_n1_004.
        // Normalising key case before a lookup, for example with ToLowerInvariant, would always
        // land on these lower-case paths and never reach the upper-case ones.
        this["building_decoration_n1_004"] = "Buildings/building_decoration_n1/building_decoration_n1_004/Prefab/building_decoration_n1_004";
        // Each decoration has one fixed number, not a level range: 004 for n1, 003 for n2, n3 and
        // n4, 001 for n5, 004 for n6 and 005 for n7. A key such as "building_decoration_n2_001"
        // has no entry. The same seven suffixes reappear in the island-clean and
        // island-part-destroy effect keys further down.
        this["building_decoration_N2_003"] = "Buildings/building_decoration_n2/building_decoration_N2_003";
        this["building_decoration_n2_003"] = "Buildings/building_decoration_n2/building_decoration_n2_003/Prefab/building_decoration_n2_003";
        this["building_decoration_N3_003"] = "Buildings/building_decoration_n3/building_decoration_N3_003";
        this["building_decoration_n3_003"] = "Buildings/building_decoration_n3/building_decoration_n3_003/Prefab/building_decoration_n3_003";
        this["building_decoration_N4_003"] = "Buildings/building_decoration_n4/building_decoration_N4_003";
        this["building_decoration_n4_003"] = "Buildings/building_decoration_n4/building_decoration_n4_003/Prefab/building_decoration_n4_003";
        // The n5 pair is the only decoration pair whose suffix is 001; its upper-case key resolves
        // to Buildings/building_decoration_n5/building_decoration_N5_001, without a Prefab folder.
        this["building_decoration_N5_001"] = "Buildings/building_decoration_n5/building_decoration_N5_001";
        this["building_decoration_n5_001"] = "Buildings/building_decoration_n5/building_decoration_n5_001/Prefab/building_decoration_n5_001";
        this["building_decoration_N6_004"] = "Buildings/building_decoration_n6/building_decoration_N6_004";
        this["building_decoration_n6_004"] = "Buildings/building_decoration_n6/building_decoration_n6_004/Prefab/building_decoration_n6_004";
        // Last decoration pair, n7 with suffix 005. The upper-case paths of all seven pairs end in
        // the upper-case name while their folder stays lower-case, as in
        // building_decoration_n7/building_decoration_N7_005, so the folder and file parts of a
        // path are not always in the same case.
        this["building_decoration_N7_005"] = "Buildings/building_decoration_n7/building_decoration_N7_005";
        this["building_decoration_n7_005"] = "Buildings/building_decoration_n7/building_decoration_n7_005/Prefab/building_decoration_n7_005";
        // Embassy levels 001 to 012 use the same Buildings/type/level/Prefab/level layout. The
        // type folder building_embassy is the key with its level suffix removed, which holds for
        // each of the twelve-level building groups in this table.
        this["building_embassy_001"] = "Buildings/building_embassy/building_embassy_001/Prefab/building_embassy_001";
        this["building_embassy_002"] = "Buildings/building_embassy/building_embassy_002/Prefab/building_embassy_002";
        this["building_embassy_003"] = "Buildings/building_embassy/building_embassy_003/Prefab/building_embassy_003";
        this["building_embassy_004"] = "Buildings/building_embassy/building_embassy_004/Prefab/building_embassy_004";
        this["building_embassy_005"] = "Buildings/building_embassy/building_embassy_005/Prefab/building_embassy_005";
        this["building_embassy_006"] = "Buildings/building_embassy/building_embassy_006/Prefab/building_embassy_006";
        this["building_embassy_007"] = "Buildings/building_embassy/building_embassy_007/Prefab/building_embassy_007";
        this["building_embassy_008"] = "Buildings/building_embassy/building_embassy_008/Prefab/building_embassy_008";
        this["building_embassy_009"] = "Buildings/building_embassy/building_embassy_009/Prefab/building_embassy_009";
        this["building_embassy_010"] = "Buildings/building_embassy/building_embassy_010/Prefab/building_embassy_010";
        this["building_embassy_011"] = "Buildings/building_embassy/building_embassy_011/Prefab/building_embassy_011";
        this["building_embassy_012"] = "Buildings/building_embassy/building_embassy_012/Prefab/building_embassy_012";
        // Farm levels 001 to 012. Worked lookup: "building_farm_012" yields
        // Buildings/building_farm/building_farm_012/Prefab/building_farm_012, and
        // "building_farm_000" has no entry, since numbering starts at 001.
        this["building_farm_001"] = "Buildings/building_farm/building_farm_001/Prefab/building_farm_001";
        this["building_farm_002"] = "Buildings/building_farm/building_farm_002/Prefab/building_farm_002";
        this["building_farm_003"] = "Buildings/building_farm/building_farm_003/Prefab/building_farm_003";
        this["building_farm_004"] = "Buildings/building_farm/building_farm_004/Prefab/building_farm_004";
        this["building_farm_005"] = "Buildings/building_farm/building_farm_005/Prefab/building_farm_005";
        this["building_farm_006"] = "Buildings/building_farm/building_farm_006/Prefab/building_farm_006";
        this["building_farm_007"] = "Buildings/building_farm/building_farm_007/Prefab/building_farm_007";
        this["building_farm_008"] = "Buildings/building_farm/building_farm_008/Prefab/building_farm_008";
        this["building_farm_009"] = "Buildings/building_farm/building_farm_009/Prefab/building_farm_009";
        this["building_farm_010"] = "Buildings/building_farm/building_farm_010/Prefab/building_farm_010";
        this["building_farm_011"] = "Buildings/building_farm/building_farm_011/Prefab/building_farm_011";
        this["building_farm_012"] = "Buildings/building_farm/building_farm_012/Prefab/building_farm_012";
        // Fire tower keys contain two underscores inside the type name, so splitting a key on '_'
        // to recover type and level does not give a fixed number of parts:
        // "building_fire_tower_005" splits into four pieces, while "building_farm_005" splits into
        // three. Taking the text after the last underscore gives the level in both cases.
        this["building_fire_tower_001"] = "Buildings/building_fire_tower/building_fire_tower_001/Prefab/building_fire_tower_001";
        this["building_fire_tower_002"] = "Buildings/building_fire_tower/building_fire_tower_002/Prefab/building_fire_tower_002";
        this["building_fire_tower_003"] = "Buildings/building_fire_tower/building_fire_tower_003/Prefab/building_fire_tower_003";
        this["building_fire_tower_004"] = "Buildings/building_fire_tower/building_fire_tower_004/Prefab/building_fire_tower_004";
        this["building_fire_tower_005"] = "Buildings/building_fire_tower/building_fire_tower_005/Prefab/building_fire_tower_005";
        this["building_fire_tower_006"] = "Buildings/building_fire_tower/building_fire_tower_006/Prefab/building_fire_tower_006";
        this["building_fire_tower_007"] = "Buildings/building_fire_tower/building_fire_tower_007/Prefab/building_fire_tower_007";
        this["building_fire_tower_008"] = "Buildings/building_fire_tower/building_fire_tower_008/Prefab/building_fire_tower_008";
        this["building_fire_tower_009"] = "Buildings/building_fire_tower/building_fire_tower_009/Prefab/building_fire_tower_009";
        this["building_fire_tower_010"] = "Buildings/building_fire_tower/building_fire_tower_010/Prefab/building_fire_tower_010";
        this["building_fire_tower_011"] = "Buildings/building_fire_tower/building_fire_tower_011/Prefab/building_fire_tower_011";
        this["building_fire_tower_012"] = "Buildings/building_fire_tower/building_fire_tower_012/Prefab/building_fire_tower_012";
        // Forge levels 001 to 012, twelve keys with the standard per-level Prefab folder.
        this["building_forge_001"] = "Buildings/building_forge/building_forge_001/Prefab/building_forge_001";
        this["building_forge_002"] = "Buildings/building_forge/building_forge_002/Prefab/building_forge_002";
        this["building_forge_003"] = "Buildings/building_forge/building_forge_003/Prefab/building_forge_003";
        this["building_forge_004"] = "Buildings/building_forge/building_forge_004/Prefab/building_forge_004";
        this["building_forge_005"] = "Buildings/building_forge/building_forge_005/Prefab/building_forge_005";
        this["building_forge_006"] = "Buildings/building_forge/building_forge_006/Prefab/building_forge_006";
        this["building_forge_007"] = "Buildings/building_forge/building_forge_007/Prefab/building_forge_007";
        this["building_forge_008"] = "Buildings/building_forge/building_forge_008/Prefab/building_forge_008";
        this["building_forge_009"] = "Buildings/building_forge/building_forge_009/Prefab/building_forge_009";
        this["building_forge_010"] = "Buildings/building_forge/building_forge_010/Prefab/building_forge_010";
        this["building_forge_011"] = "Buildings/building_forge/building_forge_011/Prefab/building_forge_011";
        this["building_forge_012"] = "Buildings/building_forge/building_forge_012/Prefab/building_forge_012";
        // Gold vault levels 001 to 012; like the fire tower, the type part "gold_vault" itself
        // contains an underscore.
        this["building_gold_vault_001"] = "Buildings/building_gold_vault/building_gold_vault_001/Prefab/building_gold_vault_001";
        this["building_gold_vault_002"] = "Buildings/building_gold_vault/building_gold_vault_002/Prefab/building_gold_vault_002";
        this["building_gold_vault_003"] = "Buildings/building_gold_vault/building_gold_vault_003/Prefab/building_gold_vault_003";
        this["building_gold_vault_004"] = "Buildings/building_gold_vault/building_gold_vault_004/Prefab/building_gold_vault_004";
        this["building_gold_vault_005"] = "Buildings/building_gold_vault/building_gold_vault_005/Prefab/building_gold_vault_005";
        this["building_gold_vault_006"] = "Buildings/building_gold_vault/building_gold_vault_006/Prefab/building_gold_vault_006";
        this["building_gold_vault_007"] = "Buildings/building_gold_vault/building_gold_vault_007/Prefab/building_gold_vault_007";
        this["building_gold_vault_008"] = "Buildings/building_gold_vault/building_gold_vault_008/Prefab/building_gold_vault_008";
        this["building_gold_vault_009"] = "Buildings/building_gold_vault/building_gold_vault_009/Prefab/building_gold_vault_009";
        this["building_gold_vault_010"] = "Buildings/building_gold_vault/building_gold_vault_010/Prefab/building_gold_vault_010";
        this["building_gold_vault_011"] = "Buildings/building_gold_vault/building_gold_vault_011/Prefab/building_gold_vault_011";
        this["building_gold_vault_012"] = "Buildings/building_gold_vault/building_gold_vault_012/Prefab/building_gold_vault_012";
        // Gymnos levels 001 to 012, same layout as the other building groups.
        this["building_gymnos_001"] = "Buildings/building_gymnos/building_gymnos_001/Prefab/building_gymnos_001";
        this["building_gymnos_002"] = "Buildings/building_gymnos/building_gymnos_002/Prefab/building_gymnos_002";
        this["building_gymnos_003"] = "Buildings/building_gymnos/building_gymnos_003/Prefab/building_gymnos_003";
        this["building_gymnos_004"] = "Buildings/building_gymnos/building_gymnos_004/Prefab/building_gymnos_004";
        this["building_gymnos_005"] = "Buildings/building_gymnos/building_gymnos_005/Prefab/building_gymnos_005";
        this["building_gymnos_006"] = "Buildings/building_gymnos/building_gymnos_006/Prefab/building_gymnos_006";
        this["building_gymnos_007"] = "Buildings/building_gymnos/building_gymnos_007/Prefab/building_gymnos_007";
        this["building_gymnos_008"] = "Buildings/building_gymnos/building_gymnos_008/Prefab/building_gymnos_008";
        this["building_gymnos_009"] = "Buildings/building_gymnos/building_gymnos_009/Prefab/building_gymnos_009";
        this["building_gymnos_010"] = "Buildings/building_gymnos/building_gymnos_010/Prefab/building_gymnos_010";
        this["building_gymnos_011"] = "Buildings/building_gymnos/building_gymnos_011/Prefab/building_gymnos_011";
        this["building_gymnos_012"] = "Buildings/building_gymnos/building_gymnos_012/Prefab/building_gymnos_012";
        // Healer levels 001 to 012, with one extra entry between levels 005 and 006. The position
        // of that entry has no effect on lookups, and callers should not rely on enumeration order
        // of a Dictionary to list levels in sequence.
        this["building_healer_001"] = "Buildings/building_healer/building_healer_001/Prefab/building_healer_001";
        this["building_healer_002"] = "Buildings/building_healer/building_healer_002/Prefab/building_healer_002";
        this["building_healer_003"] = "Buildings/building_healer/building_healer_003/Prefab/building_healer_003";
        this["building_healer_004"] = "Buildings/building_healer/building_healer_004/Prefab/building_healer_004";
        this["building_healer_005"] = "Buildings/building_healer/building_healer_005/Prefab/building_healer_005";
        // "Magma_bubble" is stored inside the healer_006 folder but sits directly there rather
        // than under its Prefab folder, and its key carries no building prefix. A lookup by
        // "Magma_bubble" returns Buildings/building_healer/building_healer_006/Magma_bubble.
        this["Magma_bubble"] = "Buildings/building_healer/building_healer_006/Magma_bubble";
        // Healer level 006 resumes the usual Prefab layout, so the extra asset above does not
        // change how level keys resolve.
        this["building_healer_006"] = "Buildings/building_healer/building_healer_006/Prefab/building_healer_006";
        this["building_healer_007"] = "Buildings/building_healer/building_healer_007/Prefab/building_healer_007";
        this["building_healer_008"] = "Buildings/building_healer/building_healer_008/Prefab/building_healer_008";
        this["building_healer_009"] = "Buildings/building_healer/building_healer_009/Prefab/building_healer_009";
        this["building_healer_010"] = "Buildings/building_healer/building_healer_010/Prefab/building_healer_010";
        this["building_healer_011"] = "Buildings/building_healer/building_healer_011/Prefab/building_healer_011";
        this["building_healer_012"] = "Buildings/building_healer/building_healer_012/Prefab/building_healer_012";
        // Iron mine levels 001 to 012; the type part "iron_mine" contains an underscore, as with
        // fire tower and gold vault.
        this["building_iron_mine_001"] = "Buildings/building_iron_mine/building_iron_mine_001/Prefab/building_iron_mine_001";
        this["building_iron_mine_002"] = "Buildings/building_iron_mine/building_iron_mine_002/Prefab/building_iron_mine_002";
        this["building_iron_mine_003"] = "Buildings/building_iron_mine/building_iron_mine_003/Prefab/building_iron_mine_003";
        this["building_iron_mine_004"] = "Buildings/building_iron_mine/building_iron_mine_004/Prefab/building_iron_mine_004";
        this["building_iron_mine_005"] = "Buildings/building_iron_mine/building_iron_mine_005/Prefab/building_iron_mine_005";
        this["building_iron_mine_006"] = "Buildings/building_iron_mine/building_iron_mine_006/Prefab/building_iron_mine_006";
        this["building_iron_mine_007"] = "Buildings/building_iron_mine/building_iron_mine_007/Prefab/building_iron_mine_007";
        this["building_iron_mine_008"] = "Buildings/building_iron_mine/building_iron_mine_008/Prefab/building_iron_mine_008";
        this["building_iron_mine_009"] = "Buildings/building_iron_mine/building_iron_mine_009/Prefab/building_iron_mine_009";
        this["building_iron_mine_010"] = "Buildings/building_iron_mine/building_iron_mine_010/Prefab/building_iron_mine_010";
        this["building_iron_mine_011"] = "Buildings/building_iron_mine/building_iron_mine_011/Prefab/building_iron_mine_011";
        this["building_iron_mine_012"] = "Buildings/building_iron_mine/building_iron_mine_012/Prefab/building_iron_mine_012";
        // Main house levels 001 to 012, twelve keys, standard Prefab layout.
        this["building_main_house_001"] = "Buildings/building_main_house/building_main_house_001/Prefab/building_main_house_001";
        this["building_main_house_002"] = "Buildings/building_main_house/building_main_house_002/Prefab/building_main_house_002";
        this["building_main_house_003"] = "Buildings/building_main_house/building_main_house_003/Prefab/building_main_house_003";
        this["building_main_house_004"] = "Buildings/building_main_house/building_main_house_004/Prefab/building_main_house_004";
        this["building_main_house_005"] = "Buildings/building_main_house/building_main_house_005/Prefab/building_main_house_005";
        this["building_main_house_006"] = "Buildings/building_main_house/building_main_house_006/Prefab/building_main_house_006";
        this["building_main_house_007"] = "Buildings/building_main_house/building_main_house_007/Prefab/building_main_house_007";
        this["building_main_house_008"] = "Buildings/building_main_house/building_main_house_008/Prefab/building_main_house_008";
        this["building_main_house_009"] = "Buildings/building_main_house/building_main_house_009/Prefab/building_main_house_009";
        this["building_main_house_010"] = "Buildings/building_main_house/building_main_house_010/Prefab/building_main_house_010";
        this["building_main_house_011"] = "Buildings/building_main_house/building_main_house_011/Prefab/building_main_house_011";
        this["building_main_house_012"] = "Buildings/building_main_house/building_main_house_012/Prefab/building_main_house_012";
        // Market levels 001 to 012. The key "building_market_004" yields
        // Buildings/building_market/building_market_004/Prefab/building_market_004.
        this["building_market_001"] = "Buildings/building_market/building_market_001/Prefab/building_market_001";
        this["building_market_002"] = "Buildings/building_market/building_market_002/Prefab/building_market_002";
        this["building_market_003"] = "Buildings/building_market/building_market_003/Prefab/building_market_003";
        this["building_market_004"] = "Buildings/building_market/building_market_004/Prefab/building_market_004";
        this["building_market_005"] = "Buildings/building_market/building_market_005/Prefab/building_market_005";
        this["building_market_006"] = "Buildings/building_market/building_market_006/Prefab/building_market_006";
        this["building_market_007"] = "Buildings/building_market/building_market_007/Prefab/building_market_007";
        this["building_market_008"] = "Buildings/building_market/building_market_008/Prefab/building_market_008";
        this["building_market_009"] = "Buildings/building_market/building_market_009/Prefab/building_market_009";
        this["building_market_010"] = "Buildings/building_market/building_market_010/Prefab/building_market_010";
        this["building_market_011"] = "Buildings/building_market/building_market_011/Prefab/building_market_011";
        this["building_market_012"] = "Buildings/building_market/building_market_012/Prefab/building_market_012";
        // Marquee levels 001 to 012, same layout.
        this["building_marquee_001"] = "Buildings/building_marquee/building_marquee_001/Prefab/building_marquee_001";
        this["building_marquee_002"] = "Buildings/building_marquee/building_marquee_002/Prefab/building_marquee_002";
        this["building_marquee_003"] = "Buildings/building_marquee/building_marquee_003/Prefab/building_marquee_003";
        this["building_marquee_004"] = "Buildings/building_marquee/building_marquee_004/Prefab/building_marquee_004";
        this["building_marquee_005"] = "Buildings/building_marquee/building_marquee_005/Prefab/building_marquee_005";
        this["building_marquee_006"] = "Buildings/building_marquee/building_marquee_006/Prefab/building_marquee_006";
        this["building_marquee_007"] = "Buildings/building_marquee/building_marquee_007/Prefab/building_marquee_007";
        this["building_marquee_008"] = "Buildings/building_marquee/building_marquee_008/Prefab/building_marquee_008";
        this["building_marquee_009"] = "Buildings/building_marquee/building_marquee_009/Prefab/building_marquee_009";
        this["building_marquee_010"] = "Buildings/building_marquee/building_marquee_010/Prefab/building_marquee_010";
        this["building_marquee_011"] = "Buildings/building_marquee/building_marquee_011/Prefab/building_marquee_011";
        this["building_marquee_012"] = "Buildings/building_marquee/building_marquee_012/Prefab/building_marquee_012";
        // Mortira levels 001 to 012; the type name is used exactly as written here in both the key
        // and the folders.
        this["building_mortira_001"] = "Buildings/building_mortira/building_mortira_001/Prefab/building_mortira_001";
        this["building_mortira_002"] = "Buildings/building_mortira/building_mortira_002/Prefab/building_mortira_002";
        this["building_mortira_003"] = "Buildings/building_mortira/building_mortira_003/Prefab/building_mortira_003";
        this["building_mortira_004"] = "Buildings/building_mortira/building_mortira_004/Prefab/building_mortira_004";
        this["building_mortira_005"] = "Buildings/building_mortira/building_mortira_005/Prefab/building_mortira_005";
        this["building_mortira_006"] = "Buildings/building_mortira/building_mortira_006/Prefab/building_mortira_006";
        this["building_mortira_007"] = "Buildings/building_mortira/building_mortira_007/Prefab/building_mortira_007";
        this["building_mortira_008"] = "Buildings/building_mortira/building_mortira_008/Prefab/building_mortira_008";
        this["building_mortira_009"] = "Buildings/building_mortira/building_mortira_009/Prefab/building_mortira_009";
        this["building_mortira_010"] = "Buildings/building_mortira/building_mortira_010/Prefab/building_mortira_010";
        this["building_mortira_011"] = "Buildings/building_mortira/building_mortira_011/Prefab/building_mortira_011";
        this["building_mortira_012"] = "Buildings/building_mortira/building_mortira_012/Prefab/building_mortira_012";
        // Obelisk levels 001 to 012, same layout.
        this["building_obelisk_001"] = "Buildings/building_obelisk/building_obelisk_001/Prefab/building_obelisk_001";
        this["building_obelisk_002"] = "Buildings/building_obelisk/building_obelisk_002/Prefab/building_obelisk_002";
        this["building_obelisk_003"] = "Buildings/building_obelisk/building_obelisk_003/Prefab/building_obelisk_003";
        this["building_obelisk_004"] = "Buildings/building_obelisk/building_obelisk_004/Prefab/building_obelisk_004";
        this["building_obelisk_005"] = "Buildings/building_obelisk/building_obelisk_005/Prefab/building_obelisk_005";
        this["building_obelisk_006"] = "Buildings/building_obelisk/building_obelisk_006/Prefab/building_obelisk_006";
        this["building_obelisk_007"] = "Buildings/building_obelisk/building_obelisk_007/Prefab/building_obelisk_007";
        this["building_obelisk_008"] = "Buildings/building_obelisk/building_obelisk_008/Prefab/building_obelisk_008";
        this["building_obelisk_009"] = "Buildings/building_obelisk/building_obelisk_009/Prefab/building_obelisk_009";
        this["building_obelisk_010"] = "Buildings/building_obelisk/building_obelisk_010/Prefab/building_obelisk_010";
        this["building_obelisk_011"] = "Buildings/building_obelisk/building_obelisk_011/Prefab/building_obelisk_011";
        this["building_obelisk_012"] = "Buildings/building_obelisk/building_obelisk_012/Prefab/building_obelisk_012";
        // Quarry levels 001 to 012, same layout.
        this["building_quarry_001"] = "Buildings/building_quarry/building_quarry_001/Prefab/building_quarry_001";
        this["building_quarry_002"] = "Buildings/building_quarry/building_quarry_002/Prefab/building_quarry_002";
        this["building_quarry_003"] = "Buildings/building_quarry/building_quarry_003/Prefab/building_quarry_003";
        this["building_quarry_004"] = "Buildings/building_quarry/building_quarry_004/Prefab/building_quarry_004";
        this["building_quarry_005"] = "Buildings/building_quarry/building_quarry_005/Prefab/building_quarry_005";
        this["building_quarry_006"] = "Buildings/building_quarry/building_quarry_006/Prefab/building_quarry_006";
        this["building_quarry_007"] = "Buildings/building_quarry/building_quarry_007/Prefab/building_quarry_007";
        this["building_quarry_008"] = "Buildings/building_quarry/building_quarry_008/Prefab/building_quarry_008";
        this["building_quarry_009"] = "Buildings/building_quarry/building_quarry_009/Prefab/building_quarry_009";
        this["building_quarry_010"] = "Buildings/building_quarry/building_quarry_010/Prefab/building_quarry_010";
        this["building_quarry_011"] = "Buildings/building_quarry/building_quarry_011/Prefab/building_quarry_011";
        this["building_quarry_012"] = "Buildings/building_quarry/building_quarry_012/Prefab/building_quarry_012";
        // Sawmill levels 001 to 012, same layout.
        this["building_sawmill_001"] = "Buildings/building_sawmill/building_sawmill_001/Prefab/building_sawmill_001";
        this["building_sawmill_002"] = "Buildings/building_sawmill/building_sawmill_002/Prefab/building_sawmill_002";
        this["building_sawmill_003"] = "Buildings/building_sawmill/building_sawmill_003/Prefab/building_sawmill_003";
        this["building_sawmill_004"] = "Buildings/building_sawmill/building_sawmill_004/Prefab/building_sawmill_004";
        this["building_sawmill_005"] = "Buildings/building_sawmill/building_sawmill_005/Prefab/building_sawmill_005";
        this["building_sawmill_006"] = "Buildings/building_sawmill/building_sawmill_006/Prefab/building_sawmill_006";
        this["building_sawmill_007"] = "Buildings/building_sawmill/building_sawmill_007/Prefab/building_sawmill_007";
        this["building_sawmill_008"] = "Buildings/building_sawmill/building_sawmill_008/Prefab/building_sawmill_008";
        this["building_sawmill_009"] = "Buildings/building_sawmill/building_sawmill_009/Prefab/building_sawmill_009";
        this["building_sawmill_010"] = "Buildings/building_sawmill/building_sawmill_010/Prefab/building_sawmill_010";
        this["building_sawmill_011"] = "Buildings/building_sawmill/building_sawmill_011/Prefab/building_sawmill_011";
        this["building_sawmill_012"] = "Buildings/building_sawmill/building_sawmill_012/Prefab/building_sawmill_012";
        // Storehouse levels 001 to 012, same layout.
        this["building_storehouse_001"] = "Buildings/building_storehouse/building_storehouse_001/Prefab/building_storehouse_001";
        this["building_storehouse_002"] = "Buildings/building_storehouse/building_storehouse_002/Prefab/building_storehouse_002";
        this["building_storehouse_003"] = "Buildings/building_storehouse/building_storehouse_003/Prefab/building_storehouse_003";
        this["building_storehouse_004"] = "Buildings/building_storehouse/building_storehouse_004/Prefab/building_storehouse_004";
        this["building_storehouse_005"] = "Buildings/building_storehouse/building_storehouse_005/Prefab/building_storehouse_005";
        this["building_storehouse_006"] = "Buildings/building_storehouse/building_storehouse_006/Prefab/building_storehouse_006";
        this["building_storehouse_007"] = "Buildings/building_storehouse/building_storehouse_007/Prefab/building_storehouse_007";
        this["building_storehouse_008"] = "Buildings/building_storehouse/building_storehouse_008/Prefab/building_storehouse_008";
        this["building_storehouse_009"] = "Buildings/building_storehouse/building_storehouse_009/Prefab/building_storehouse_009";
        this["building_storehouse_010"] = "Buildings/building_storehouse/building_storehouse_010/Prefab/building_storehouse_010";
        this["building_storehouse_011"] = "Buildings/building_storehouse/building_storehouse_011/Prefab/building_storehouse_011";
        this["building_storehouse_012"] = "Buildings/building_storehouse/building_storehouse_012/Prefab/building_storehouse_012";
        // Tavern levels 001 to 012, same layout.
        this["building_tavern_001"] = "Buildings/building_tavern/building_tavern_001/Prefab/building_tavern_001";
        this["building_tavern_002"] = "Buildings/building_tavern/building_tavern_002/Prefab/building_tavern_002";
        this["building_tavern_003"] = "Buildings/building_tavern/building_tavern_003/Prefab/building_tavern_003";
        this["building_tavern_004"] = "Buildings/building_tavern/building_tavern_004/Prefab/building_tavern_004";
        this["building_tavern_005"] = "Buildings/building_tavern/building_tavern_005/Prefab/building_tavern_005";
        this["building_tavern_006"] = "Buildings/building_tavern/building_tavern_006/Prefab/building_tavern_006";
        this["building_tavern_007"] = "Buildings/building_tavern/building_tavern_007/Prefab/building_tavern_007";
        this["building_tavern_008"] = "Buildings/building_tavern/building_tavern_008/Prefab/building_tavern_008";
        this["building_tavern_009"] = "Buildings/building_tavern/building_tavern_009/Prefab/building_tavern_009";
        this["building_tavern_010"] = "Buildings/building_tavern/building_tavern_010/Prefab/building_tavern_010";
        this["building_tavern_011"] = "Buildings/building_tavern/building_tavern_011/Prefab/building_tavern_011";
        this["building_tavern_012"] = "Buildings/building_tavern/building_tavern_012/Prefab/building_tavern_012";
        // Tower levels 001 to 012. The prefix "building_tower_" is also the start of no other key,
        // since fire tower keys begin "building_fire_tower_", so a StartsWith test on
        // "building_tower_" picks out exactly these twelve.
        this["building_tower_001"] = "Buildings/building_tower/building_tower_001/Prefab/building_tower_001";
        this["building_tower_002"] = "Buildings/building_tower/building_tower_002/Prefab/building_tower_002";
        this["building_tower_003"] = "Buildings/building_tower/building_tower_003/Prefab/building_tower_003";
        this["building_tower_004"] = "Buildings/building_tower/building_tower_004/Prefab/building_tower_004";
        this["building_tower_005"] = "Buildings/building_tower/building_tower_005/Prefab/building_tower_005";
        this["building_tower_006"] = "Buildings/building_tower/building_tower_006/Prefab/building_tower_006";
        this["building_tower_007"] = "Buildings/building_tower/building_tower_007/Prefab/building_tower_007";
        this["building_tower_008"] = "Buildings/building_tower/building_tower_008/Prefab/building_tower_008";
        this["building_tower_009"] = "Buildings/building_tower/building_tower_009/Prefab/building_tower_009";
        this["building_tower_010"] = "Buildings/building_tower/building_tower_010/Prefab/building_tower_010";
        this["building_tower_011"] = "Buildings/building_tower/building_tower_011/Prefab/building_tower_011";
        this["building_tower_012"] = "Buildings/building_tower/building_tower_012/Prefab/building_tower_012";
        // Wall levels 001 to 012 close the building-level groups; there are twenty such groups of
        // twelve keys each, all under the Buildings root.
        this["building_wall_001"] = "Buildings/building_wall/building_wall_001/Prefab/building_wall_001";
        this["building_wall_002"] = "Buildings/building_wall/building_wall_002/Prefab/building_wall_002";
        this["building_wall_003"] = "Buildings/building_wall/building_wall_003/Prefab/building_wall_003";
        this["building_wall_004"] = "Buildings/building_wall/building_wall_004/Prefab/building_wall_004";
        this["building_wall_005"] = "Buildings/building_wall/building_wall_005/Prefab/building_wall_005";
        this["building_wall_006"] = "Buildings/building_wall/building_wall_006/Prefab/building_wall_006";
        this["building_wall_007"] = "Buildings/building_wall/building_wall_007/Prefab/building_wall_007";
        this["building_wall_008"] = "Buildings/building_wall/building_wall_008/Prefab/building_wall_008";
        this["building_wall_009"] = "Buildings/building_wall/building_wall_009/Prefab/building_wall_009";
        this["building_wall_010"] = "Buildings/building_wall/building_wall_010/Prefab/building_wall_010";
        this["building_wall_011"] = "Buildings/building_wall/building_wall_011/Prefab/building_wall_011";
        this["building_wall_012"] = "Buildings/building_wall/building_wall_012/Prefab/building_wall_012";
        // Two bullets share one folder, canon_tower_bullet/Prefab, so the folder name does not
        // tell which key a path came from. "canon_bullet" and "tower_bullet" return paths that
        // differ only in their last segment.
        this["canon_bullet"] = "Bullets/canon_tower_bullet/Prefab/canon_bullet";
        this["tower_bullet"] = "Bullets/canon_tower_bullet/Prefab/tower_bullet";
        // Blow effects for bullets sit under a Prefabs folder, plural, unlike the singular Prefab
        // used for buildings; a path rebuilt from a pattern rather than read from this table must
        // pick the folder name used by that particular entry.
        this["eff_air_trap_bomb_blow"] = "Bullets/eff_air_trap_bomb_blow/Prefabs/eff_air_trap_bomb_blow";
        this["eff_cannon_bomb_blow"] = "Bullets/eff_cannon_bomb_blow/Prefabs/eff_cannon_bomb_blow";
        // The mortar explosion entries have no Prefab folder at all; the asset sits directly in
        // its own folder, so the path is just root, folder, name.
        this["eff_explosion_mortair_big"] = "Bullets/eff_explosion_mortair_big/eff_explosion_mortair_big";
        // The key includes the text "(old)" with its parentheses, and it is distinct from the
        // plain "eff_explosion_mortair_small" on the next line. Both live in the same folder, so
        // which one a caller gets depends on the exact key string, parentheses included.
        this["eff_explosion_mortair_small(old)"] = "Bullets/eff_explosion_mortair_small/eff_explosion_mortair_small(old)";
        this["eff_explosion_mortair_small"] = "Bullets/eff_explosion_mortair_small/eff_explosion_mortair_small";
        this["eff_pvo_bomb_blow"] = "Bullets/eff_pvo_bomb_blow/Prefabs/eff_pvo_bomb_blow";
        this["eff_shooter_bomb_blow"] = "Bullets/eff_shooter_bomb_blow/Prefabs/eff_shooter_bomb_blow";
        this["grenadier_bullet"] = "Bullets/grenadier_bullet/grenadier_bullet";
        // The mortira bullet path uses the intermediate folder name exactly as written here;
        // lookups return it verbatim, so the table is the single place that folder spelling is
        // recorded.
        this["mortira_bullet"] = "Bullets/mortira_bullet/Perfab/mortira_bullet";
        this["shaman_electro_bullet"] = "Bullets/shaman_electro_bullet/shaman_electro_bullet";
        // "Bullet" is a short generic key in the shooter_bullet folder, next to the more specific
        // "shooter_bullet". Since keys are case-sensitive, "bullet" in lower case has no entry.
        this["Bullet"] = "Bullets/shooter_bullet/Bullet";
        this["shooter_bullet"] = "Bullets/shooter_bullet/shooter_bullet";
        // Building shadow assets come in a quad and a ring shape, both under
        // Custom_Shadow/BuildingShadow.
        this["building_quad_shadow"] = "Custom_Shadow/BuildingShadow/building_quad_shadow";
        this["building_ring_shadow"] = "Custom_Shadow/BuildingShadow/building_ring_shadow";
        // These four keys contain spaces, "shadow wall 01" to "shadow wall 04", and the spaces are
        // part of the key. Trimming, replacing spaces with underscores or changing case before the
        // lookup makes it miss.
        this["shadow wall 01"] = "Custom_Shadow/BuildingShadow/shadow wall 01";
        this["shadow wall 02"] = "Custom_Shadow/BuildingShadow/shadow wall 02";
        this["shadow wall 03"] = "Custom_Shadow/BuildingShadow/shadow wall 03";
        this["shadow wall 04"] = "Custom_Shadow/BuildingShadow/shadow wall 04";
        // The single unit shadow lives in its own UnitsShadow folder beside the building shadows.
        this["Unit_Shadow"] = "Custom_Shadow/UnitsShadow/Unit_Shadow";
        // Building effects begin here, all rooted at Effects/building_effects. Some sit under a
        // Prefab or Prefabs folder and some do not, so each path has to be read from its own
        // entry.
        this["eff_boost_building"] = "Effects/building_effects/eff_boost_building/Prefabs/eff_boost_building";
        // The key includes "(smal)" in parentheses and differs from "eff_building_dust" on the
        // next line; all three dust variants share one folder.
        this["eff_building_dust(smal)"] = "Effects/building_effects/eff_building_dust/eff_building_dust(smal)";
        this["eff_building_dust"] = "Effects/building_effects/eff_building_dust/eff_building_dust";
        this["eff_building_dust_wall"] = "Effects/building_effects/eff_building_dust/eff_building_dust_wall";
        // Cannon fire and the two-gun effect share the eff_cannon_fire folder, so "eff_two_guns"
        // resolves to Effects/building_effects/eff_cannon_fire/eff_two_guns even though its key
        // says nothing about cannons.
        this["eff_cannon_fire"] = "Effects/building_effects/eff_cannon_fire/eff_cannon_fire";
        this["eff_two_guns"] = "Effects/building_effects/eff_cannon_fire/eff_two_guns";
        this["eff_explo_building"] = "Effects/building_effects/eff_explo_building/Prefab/eff_explo_building";
        // The plain fire effect and six numbered variants share one Prefab folder. The numbered
        // keys repeat their digit, "eff_fire_building3_3" for variant 3, so a key built as
        // "eff_fire_building" + n alone, such as "eff_fire_building3", has no entry.
        this["eff_fire_building"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building";
        this["eff_fire_building1_1"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building1_1";
        this["eff_fire_building2_2"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building2_2";
        this["eff_fire_building3_3"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building3_3";
        this["eff_fire_building4_4"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building4_4";
        this["eff_fire_building5_5"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building5_5";
        this["eff_fire_building6_6"] = "Effects/building_effects/eff_fire_building/Prefab/eff_fire_building6_6";
        // Main house flag, heat, home flame and glow effects each have their own folder with no
        // Prefab folder inside it.
        this["eff_flag_main_house"] = "Effects/building_effects/eff_flag_main_house/eff_flag_main_house";
        this["eff_flames_heat"] = "Effects/building_effects/eff_flames_heat/eff_flames_heat";
        this["eff_flame_home"] = "Effects/building_effects/eff_flame_home/eff_flame_home";
        this["eff_glow_speed_up"] = "Effects/building_effects/eff_glow_speed_up/Prefab/eff_glow_speed_up";
        // "eff_hial_unit_spell" is stored in the eff_glow_speed_up folder, so folder and key do
        // not share a name here; the table is what ties them together.
        this["eff_hial_unit_spell"] = "Effects/building_effects/eff_glow_speed_up/Prefab/eff_hial_unit_spell";
        this["eff_glow_taverna_work"] = "Effects/building_effects/eff_glow_taverna_work/eff_glow_taverna_work";
        // The gold vault flare sits in a folder named eff_gold_vault, not eff_gold_vault_flare,
        // under its Prefab folder.
        this["eff_gold_vault_flare"] = "Effects/building_effects/eff_gold_vault/Prefab/eff_gold_vault_flare";
        this["eff_hallo"] = "Effects/building_effects/eff_hallo/eff_hallo";
        // The plain island-clean effect sits directly in its folder, while the seven suffixed
        // variants after it sit in a Prefabs folder below it.
        this["eff_island_clean"] = "Effects/building_effects/eff_island_clean/eff_island_clean";
        // Island-clean variants carry a decoration code in parentheses, N1_004 through N7_005,
        // matching the seven upper-case decoration keys near the top. A key built from a
        // decoration name, for example "eff_island_clean(" + "N1_004" + ")", finds its effect only
        // if the code keeps the upper-case N.
        this["eff_island_clean(N1_004)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N1_004)";
        this["eff_island_clean(N2_003)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N2_003)";
        this["eff_island_clean(N3_003)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N3_003)";
        this["eff_island_clean(N4_003)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N4_003)";
        this["eff_island_clean(N5_001)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N5_001)";
        this["eff_island_clean(N6_004)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N6_004)";
        this["eff_island_clean(N7_005)"] = "Effects/building_effects/eff_island_clean/Prefabs/eff_island_clean(N7_005)";
        // Island part-destroy effects use the same seven parenthesised codes as island-clean, but
        // live in a folder whose name is recorded here exactly as the asset tree uses it. For code
        // N4_003 the key is "eff_island_part_destroy(N4_003)".
        this["eff_island_part_destroy(N1_004)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N1_004)";
        this["eff_island_part_destroy(N2_003)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N2_003)";
        this["eff_island_part_destroy(N3_003)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N3_003)";
        this["eff_island_part_destroy(N4_003)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N4_003)";
        this["eff_island_part_destroy(N5_001)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N5_001)";
        this["eff_island_part_destroy(N6_004)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N6_004)";
        this["eff_island_part_destroy(N7_005)"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy(N7_005)";
        // The unsuffixed part-destroy key sits in the same folder as the seven coded variants, so
        // it is a separate entry and not a fallback that lookups reach on their own; a missing
        // coded key still throws.
        this["eff_island_part_destroy"] = "Effects/building_effects/eff_island_part_destroy/Prtefabs/eff_island_part_destroy";
        // The magic rune path uses its intermediate folder name exactly as stored; it returns
        // verbatim.
        this["eff_magic_rune"] = "Effects/building_effects/eff_magic_rune/Perfab/eff_magic_rune";
        this["eff_mortira_fire"] = "Effects/building_effects/eff_mortira_fire/eff_mortira_fire";
        // Resource speed-up comes in a base asset and five square sizes, 1x1 through 5x5. A key
        // built from a size n as "eff_recurce_speed_up_" + n + "x" + n gives
        // "eff_recurce_speed_up_3x3" for n = 3; n = 6 has no entry.
        this["eff_recurce_speed_up"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up";
        this["eff_recurce_speed_up_1x1"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up_1x1";
        this["eff_recurce_speed_up_2x2"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up_2x2";
        this["eff_recurce_speed_up_3x3"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up_3x3";
        this["eff_recurce_speed_up_4x4"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up_4x4";
        this["eff_recurce_speed_up_5x5"] = "Effects/building_effects/eff_recurce_speed_up/Prefab/eff_recurce_speed_up_5x5";
        // Shaman house smoke sits under a folder spelled as stored here; the neighbouring varevo
        // effect has no intermediate folder.
        this["eff_smoke_shamanhouse"] = "Effects/building_effects/eff_smoke_shamanhouse/Perfabs/eff_smoke_shamanhouse";
        // The target point effect is the only entry under eff_target_point, inside a Prefab
        // folder.
        this["eff_target_point"] = "Effects/building_effects/eff_target_point/Prefab/eff_target_point";
        this["eff_varevo_shamanhouse"] = "Effects/building_effects/eff_varevo_shamanhouse/eff_varevo_shamanhouse";
        // Three props effects, 01 to 03, each with a folder of its own name inside
        // eff_vzriv_doms_props.
        this["eff_props_01"] = "Effects/building_effects/eff_vzriv_doms_props/eff_props_01/eff_props_01";
        this["eff_props_02"] = "Effects/building_effects/eff_vzriv_doms_props/eff_props_02/eff_props_02";
        this["eff_props_03"] = "Effects/building_effects/eff_vzriv_doms_props/eff_props_03/eff_props_03";
        // Wall and house explosion prefabs share one Prefab folder; the debris pieces below sit
        // one folder deeper, under Pieces.
        this["eff_explo_wall"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/eff_explo_wall";
        this["eff_vzriv_doms"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/eff_vzriv_doms";
        // Debris pieces use short keys of one or two letters plus a number. These keys are short
        // enough to collide with names elsewhere, but the table holds each key once, so every
        // lookup returns one fixed path. The Bs series runs 1 to 8.
        this["Bs_1"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_1";
        this["Bs_2"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_2";
        this["Bs_3"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_3";
        this["Bs_4"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_4";
        this["Bs_5"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_5";
        this["Bs_6"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_6";
        this["Bs_7"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_7";
        this["Bs_8"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/Bs_8";
        // The B series runs 1 to 8 in these keys, but the sixth piece is stored under the key
        // "B__6" with a double underscore, so a key built as "B_" + 6 has no entry.
        this["B_1"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_1";
        this["B_2"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_2";
        this["B_3"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_3";
        this["B_4"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_4";
        this["B_5"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_5";
        this["B_7"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_7";
        this["B_8"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B_8";
        // The key has two underscores and is placed after B_8; its path ends in B__6, matching the
        // key exactly.
        this["B__6"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/B__6";
        // The D series runs 1 to 6, all in the same Pieces folder.
        this["D_1"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_1";
        this["D_2"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_2";
        this["D_3"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_3";
        this["D_4"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_4";
        this["D_5"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_5";
        this["D_6"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/D_6";
        // The K series runs 1 to 6.
        this["K_1"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_1";
        this["K_2"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_2";
        this["K_3"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_3";
        this["K_4"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_4";
        this["K_5"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_5";
        this["K_6"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/K_6";
        // The S series runs 1 to 9, the longest of the piece series.
        this["S_1"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_1";
        this["S_2"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_2";
        this["S_3"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_3";
        this["S_4"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_4";
        this["S_5"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_5";
        this["S_6"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_6";
        this["S_7"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_7";
        this["S_8"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_8";
        this["S_9"] = "Effects/building_effects/eff_vzriv_doms_walls/Prefab/Pieces/S_9";
        // Sawmill wood effect and "Sparkles" share the eff_wood_sawmill folder; "Sparkles" is a
        // general-looking key but resolves only to this path.
        this["eff_wood_sawmill"] = "Effects/building_effects/eff_wood_sawmill/eff_wood_sawmill";
        this["Sparkles"] = "Effects/building_effects/eff_wood_sawmill/Sparkles";
        // Unit effects begin here, under Effects/units_effects. The bomber blow uses a Prefabs
        // folder, while the others sit directly in their own folders.
        this["eff_bomber_bomb_blow"] = "Effects/units_effects/eff_bomber_bomb_blow/Prefabs/eff_bomber_bomb_blow";
        this["eff_fire_shooter"] = "Effects/units_effects/eff_fire_shooter/eff_fire_shooter";
        this["eff_heal_hero"] = "Effects/units_effects/eff_heal_hero/eff_heal_hero";
        this["eff_hero_1_sword"] = "Effects/units_effects/eff_hero_1_sword/eff_hero_1_sword";
        // Three shaman lightning effects, around, blow and circle, share the eff_shaman_lightning
        // folder, so their keys do not repeat the folder name.
        this["eff_lightning_around"] = "Effects/units_effects/eff_shaman_lightning/eff_lightning_around";
        this["eff_lightning_blow"] = "Effects/units_effects/eff_shaman_lightning/eff_lightning_blow";
        this["eff_lightning_circle"] = "Effects/units_effects/eff_shaman_lightning/eff_lightning_circle";
        this["eff_teleport_new"] = "Effects/units_effects/eff_teleport_new/eff_teleport_new";
        // GUI assets begin here under the GUI root; these two VIP particle effects sit under
        // GUI/Animations/Vip.
        this["vip_particle"] = "GUI/Animations/Vip/vip_particle";
        this["vip_ui_particle"] = "GUI/Animations/Vip/vip_ui_particle";
        // Achievement windows and popups live together in the AchievementsWindows folder.
        this["AchievementsAccountErrorPopup"] = "GUI/Prefabs/AchievementsWindows/AchievementsAccountErrorPopup";
        this["AchievementsAccountWindow"] = "GUI/Prefabs/AchievementsWindows/AchievementsAccountWindow";
        this["AchievementsDisconnectPopup"] = "GUI/Prefabs/AchievementsWindows/AchievementsDisconnectPopup";
        // Many window keys start with a number and a dot, and that prefix is part of the key.
        // "7.BonusUpgradeWindow" resolves, while "BonusUpgradeWindow" alone has no entry; the
        // prefix also appears in the last path segment.
        this["7.BonusUpgradeWindow"] = "GUI/Prefabs/BonusUpgradeWindow/7.BonusUpgradeWindow";
        // Item keys contain spaces around a hyphen, as in "Item - Resource". The exact spacing
        // matters: "Item-Resource" or "Item -Resource" has no entry.
        this["Item - ConditionUpgrade"] = "GUI/Prefabs/BonusUpgradeWindow/Item - ConditionUpgrade";
        this["Item - Resource"] = "GUI/Prefabs/BonusUpgradeWindow/Item - Resource";
        this["Item - Reward"] = "GUI/Prefabs/BonusUpgradeWindow/Item - Reward";
        // Boost list window with prefix 51 and its scroll item in the same folder.
        this["51.BoostsListWindow"] = "GUI/Prefabs/BoostsListWindow/51.BoostsListWindow";
        this["BoostItem - Scroll"] = "GUI/Prefabs/BoostsListWindow/BoostItem - Scroll";
        // Three bubble info prefabs share one folder: the regular and narrow bubbles plus the
        // popup itself.
        this["BubbleInfo"] = "GUI/Prefabs/BubbleInfoPopup/BubbleInfo";
        this["BubbleInfoNarrow"] = "GUI/Prefabs/BubbleInfoPopup/BubbleInfoNarrow";
        this["BubbleInfoPopup"] = "GUI/Prefabs/BubbleInfoPopup/BubbleInfoPopup";
        this["BuilderIsBusyPopup"] = "GUI/Prefabs/BuilderIsBusyPopup/BuilderIsBusyPopup";
        this["BuildingRepairPopup"] = "GUI/Prefabs/BuildingRepairPopup/BuildingRepairPopup";
        this["ButtonsPopup"] = "GUI/Prefabs/ButtonsPopup/ButtonsPopup";
        this["BuyUseObjectPopup"] = "GUI/Prefabs/BuyUseObjectPopup/BuyUseObjectPopup";
        // Buy-use window with prefix 13; its item prefabs, "BuyUse - Item" and "Item -
        // TownSkinParameters", share its folder.
        this["13.BuyUseObjectWindow"] = "GUI/Prefabs/BuyUseObjectWindow/13.BuyUseObjectWindow";
        this["BuyUse - Item"] = "GUI/Prefabs/BuyUseObjectWindow/BuyUse - Item";
        this["Item - TownSkinParameters"] = "GUI/Prefabs/BuyUseObjectWindow/Item - TownSkinParameters";
        // Captain chest popup and its reward item share a folder.
        this["CaptainChestUpPopup"] = "GUI/Prefabs/CaptainChestUpPopup/CaptainChestUpPopup";
        this["Item - CaptainChestReward"] = "GUI/Prefabs/CaptainChestUpPopup/Item - CaptainChestReward";
        // Change-building-type popup carries prefix 35, which is also used by the info-upgrade and
        // marquee-info windows further down, so prefixes are not unique per window.
        this["35.ChangeBuildingTypePopup"] = "GUI/Prefabs/ChangeBuildingTypePopup/35.ChangeBuildingTypePopup";
        this["Item - ChangeType"] = "GUI/Prefabs/ChangeBuildingTypePopup/Item - ChangeType";
        // "10.ChangeHeroNamePopup" and the unprefixed "ChangeHeroNamePopup" further down are
        // different keys with different paths: this one is under ChangeHeroNamePopup, the other
        // under ClanWindows/ChangeClanNamePopup. Dropping or adding the prefix switches which
        // popup is returned.
        this["10.ChangeHeroNamePopup"] = "GUI/Prefabs/ChangeHeroNamePopup/10.ChangeHeroNamePopup";
        this["ChangePlayerNamePopup"] = "GUI/Prefabs/ChangePlayerNamePopup/ChangePlayerNamePopup";
        // Two chat windows share prefix 26 but differ in name, "26.ChatV2Window" and
        // "26.ChatWindow", each with its own folder and items; the news windows further down also
        // use 26.
        this["26.ChatV2Window"] = "GUI/Prefabs/ChatV2Window/26.ChatV2Window";
        this["Item - Admin"] = "GUI/Prefabs/ChatV2Window/Item - Admin";
        this["Item - ChatInbox"] = "GUI/Prefabs/ChatV2Window/Item - ChatInbox";
        this["Item - ChatOutbox"] = "GUI/Prefabs/ChatV2Window/Item - ChatOutbox";
        this["26.ChatWindow"] = "GUI/Prefabs/ChatWindow/26.ChatWindow";
        this["Item - AccountBanChat"] = "GUI/Prefabs/ChatWindow/Item - AccountBanChat";
        this["Item - Chat"] = "GUI/Prefabs/ChatWindow/Item - Chat";
        // Battle choice window, prefix 50, with two scroll item prefabs in its folder.
        this["50.ChoiceBattleWindow"] = "GUI/Prefabs/ChoiceBattleWindow/50.ChoiceBattleWindow";
        this["ScrollItem - ChoiceBattle"] = "GUI/Prefabs/ChoiceBattleWindow/ScrollItem - ChoiceBattle";
        this["ScrollItem - CurrentBattle"] = "GUI/Prefabs/ChoiceBattleWindow/ScrollItem - CurrentBattle";
        // Three windows share prefix 9 in the ChoiceThingsWindow folder; their item prefabs sit
        // one level deeper in subfolders named after each window.
        this["9.ChoiceThingsWindow"] = "GUI/Prefabs/ChoiceThingsWindow/9.ChoiceThingsWindow";
        this["9.DescriptionThingWindow"] = "GUI/Prefabs/ChoiceThingsWindow/9.DescriptionThingWindow";
        this["9.SelectRuneWindow"] = "GUI/Prefabs/ChoiceThingsWindow/9.SelectRuneWindow";
        // The key "Image - EmptyRune_01" mixes spaces, a hyphen and an underscore; all of it is
        // part of the key.
        this["Image - EmptyRune_01"] = "GUI/Prefabs/ChoiceThingsWindow/ChoiceThingsItems/Image - EmptyRune_01";
        this["Item - Parameter"] = "GUI/Prefabs/ChoiceThingsWindow/ChoiceThingsItems/Item - Parameter";
        this["ScrollItem - ChoiceThings"] = "GUI/Prefabs/ChoiceThingsWindow/ChoiceThingsItems/ScrollItem - ChoiceThings";
        this["ScrollItem - Bonus"] = "GUI/Prefabs/ChoiceThingsWindow/DescriptionThingItems/ScrollItem - Bonus";
        this["Resource - Panel"] = "GUI/Prefabs/ChoiceThingsWindow/SelectRuneItems/Resource - Panel";
        this["SelectRune - Item"] = "GUI/Prefabs/ChoiceThingsWindow/SelectRuneItems/SelectRune - Item";
        // Clan windows begin here, each in its own subfolder of GUI/Prefabs/ClanWindows, none with
        // a numeric prefix.
        this["AssaultsClanWindow"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/AssaultsClanWindow";
        this["AssaultsWindow"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/AssaultsWindow";
        this["ScrollItem - AssaultsClan"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/ScrollItem - AssaultsClan";
        this["ScrollItem - AssaultsSlot"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/ScrollItem - AssaultsSlot";
        this["ScrollItem - FreeSlot"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/ScrollItem - FreeSlot";
        this["ScrollItem - LockSlot"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/ScrollItem - LockSlot";
        this["TroopsDetail - Object"] = "GUI/Prefabs/ClanWindows/AssaultsClanWindow/TroopsDetail - Object";
        this["BattleClanMembersWindow"] = "GUI/Prefabs/ClanWindows/BattleClanMembersWindow/BattleClanMembersWindow";
        this["Item - BattleClanMembers"] = "GUI/Prefabs/ClanWindows/BattleClanMembersWindow/Item - BattleClanMembers";
        this["BuyObjectPopup"] = "GUI/Prefabs/ClanWindows/BuyObjectPopup/BuyObjectPopup";
        // This unprefixed key resolves into the ChangeClanNamePopup folder even though its name
        // says hero; see the prefixed "10.ChangeHeroNamePopup" for the other asset with a similar
        // key.
        this["ChangeHeroNamePopup"] = "GUI/Prefabs/ClanWindows/ChangeClanNamePopup/ChangeHeroNamePopup";
        this["ChangeDescriptionPopup"] = "GUI/Prefabs/ClanWindows/ChangeDescriptionClanPopup/ChangeDescriptionPopup";
        this["ChoiceRegionPopup"] = "GUI/Prefabs/ClanWindows/ChoiceRegionPopup/ChoiceRegionPopup";
        this["ItemList - Region"] = "GUI/Prefabs/ClanWindows/ChoiceRegionPopup/ItemList - Region";
        this["ClanBuyingHistoryWindow"] = "GUI/Prefabs/ClanWindows/ClanBuyingHistoryWindow/ClanBuyingHistoryWindow";
        // "Table - Line" and "Title - Table" are generic-looking keys tied to the clan buying
        // history folder; there is one entry for each.
        this["Table - Line"] = "GUI/Prefabs/ClanWindows/ClanBuyingHistoryWindow/Table - Line";
        this["Title - Table"] = "GUI/Prefabs/ClanWindows/ClanBuyingHistoryWindow/Title - Table";
        this["ClanInfoWindow"] = "GUI/Prefabs/ClanWindows/ClanInfoWindow/ClanInfoWindow";
        this["ClanRotationWindow"] = "GUI/Prefabs/ClanWindows/ClanRotationWindow/ClanRotationWindow";
        this["ScrollItem - RequestInboxOutbox"] = "GUI/Prefabs/ClanWindows/ClanRotationWindow/ScrollItem - RequestInboxOutbox";
        this["ScrollItem - RotationClan"] = "GUI/Prefabs/ClanWindows/ClanRotationWindow/ScrollItem - RotationClan";
        this["ClanShopWindow"] = "GUI/Prefabs/ClanWindows/ClanShopWindow/ClanShopWindow";
        this["MenuClanShopWindow"] = "GUI/Prefabs/ClanWindows/ClanShopWindow/MenuClanShopWindow";
        // Clan shop item prefabs sit one folder deeper than the shop windows, under ClanShop and
        // MenuClanShop.
        this["Item - LoyaltyObject"] = "GUI/Prefabs/ClanWindows/ClanShopWindow/ClanShop/Item - LoyaltyObject";
        // This key contains parentheses and the word rubric twice, "RubriclItem -
        // ClanShop(rubric)", and it must be matched character for character.
        this["RubriclItem - ClanShop(rubric)"] = "GUI/Prefabs/ClanWindows/ClanShopWindow/ClanShop/RubriclItem - ClanShop(rubric)";
        this["ButtonMenu - ClanShop"] = "GUI/Prefabs/ClanWindows/ClanShopWindow/MenuClanShop/ButtonMenu - ClanShop";
        this["ClanStatisticsWindow"] = "GUI/Prefabs/ClanWindows/ClanStatisticsWindow/ClanStatisticsWindow";
        this["Item - ClanStatistics"] = "GUI/Prefabs/ClanWindows/ClanStatisticsWindow/Item - ClanStatistics";
        this["ClanWindow"] = "GUI/Prefabs/ClanWindows/ClanWindow/ClanWindow";
        this["Item - ButtonMenu"] = "GUI/Prefabs/ClanWindows/ClanWindow/Item - ButtonMenu";
        this["ScrollItem - PlayerInClan"] = "GUI/Prefabs/ClanWindows/ClanWindow/ScrollItem - PlayerInClan";
        this["ConfirmationClanPopup"] = "GUI/Prefabs/ClanWindows/ConfirmationClanPopup/ConfirmationClanPopup";
        this["CreateClanWindow"] = "GUI/Prefabs/ClanWindows/CreateClanWindow/CreateClanWindow";
        this["ScrollItem - ClanRequest"] = "GUI/Prefabs/ClanWindows/CreateClanWindow/ScrollItem - ClanRequest";
        this["ScrollItem - ClanSearch"] = "GUI/Prefabs/ClanWindows/CreateClanWindow/ScrollItem - ClanSearch";
        // The coat-of-arms editor is stored under the key and folder name CreateGerbWindow.
        this["CreateGerbWindow"] = "GUI/Prefabs/ClanWindows/CreateGerbWindow/CreateGerbWindow";
        this["EditClanWindow"] = "GUI/Prefabs/ClanWindows/EditClanWindow/EditClanWindow";
        this["HelpClanMembersWindow"] = "GUI/Prefabs/ClanWindows/HelpClanMembersWindow/HelpClanMembersWindow";
        this["Item - MyRequests"] = "GUI/Prefabs/ClanWindows/HelpClanMembersWindow/Item - MyRequests";
        this["Item - PlayersRequests"] = "GUI/Prefabs/ClanWindows/HelpClanMembersWindow/Item - PlayersRequests";
        this["InfoAboutPointsPopup"] = "GUI/Prefabs/ClanWindows/InfoAboutPointsPopup/InfoAboutPointsPopup";
        this["RevokeRequestMembershipPopup"] = "GUI/Prefabs/ClanWindows/RevokeRequestMembershipPopup/RevokeRequestMembershipPopup";
        this["SetClanRulesPopup"] = "GUI/Prefabs/ClanWindows/SetClanRulesPopup/SetClanRulesPopup";
        this["UnlockSlotPopup"] = "GUI/Prefabs/ClanWindows/UnlockSlotPopup/UnlockSlotPopup";
        // The wall message window and its player item share a folder; the item key starts with
        // "Player - ".
        this["Player - WallMessage"] = "GUI/Prefabs/ClanWindows/WallMessageWindow/Player - WallMessage";
        this["WallMessageWindow"] = "GUI/Prefabs/ClanWindows/WallMessageWindow/WallMessageWindow";
        // The clothes craft popup has no prefix, while the clothes craft window after it uses
        // prefix 17; they live in different folders.
        this["ClothesCraftPopup"] = "GUI/Prefabs/ClothesCraftPopup/ClothesCraftPopup";
        this["Item - ClothesCraft"] = "GUI/Prefabs/ClothesCraftPopup/Item - ClothesCraft";
        this["17.ClothesCraftWindow"] = "GUI/Prefabs/ClothesCraftWindow/17.ClothesCraftWindow";
        // The combining window key is "31.CombiningComponent", and its folder name is recorded
        // here exactly as the asset tree spells it.
        this["31.CombiningComponent"] = "GUI/Prefabs/CombiningComponenentsWindow/31.CombiningComponent";
        this["Combining - Item"] = "GUI/Prefabs/CombiningComponenentsWindow/Combining - Item";
        this["CompetitionMailVictoryWindow"] = "GUI/Prefabs/CompetitionMailVictoryWindow/CompetitionMailVictoryWindow";
        this["Item - CompetitionReward"] = "GUI/Prefabs/CompetitionMailVictoryWindow/Item - CompetitionReward";
        // Generic confirmation, connection error and console prefabs, each in its own folder.
        this["ConfirmationPopup"] = "GUI/Prefabs/ConfirmationPopup/ConfirmationPopup";
        this["ConnectionErrorPopup"] = "GUI/Prefabs/ConnectionErrorPopup/ConnectionErrorPopup";
        this["ConsoleWindow"] = "GUI/Prefabs/Console/ConsoleWindow";
        this["CraftSelectItemPopup"] = "GUI/Prefabs/CraftSelectItemPopup/CraftSelectItemPopup";
        // The create-march window uses prefix 56.
        this["56.CreateMarchWindow"] = "GUI/Prefabs/CreateMarchWindow/56.CreateMarchWindow";
        this["ScrollItem - CreateMarch"] = "GUI/Prefabs/CreateMarchWindow/ScrollItem - CreateMarch";
        // Two troop windows share prefix 36 in the CreateTroopsWindows folder, alongside six item
        // and list prefabs.
        this["36.CreateTroopsWindow"] = "GUI/Prefabs/CreateTroopsWindows/36.CreateTroopsWindow";
        this["36.SelectForCreateTroopsWindow"] = "GUI/Prefabs/CreateTroopsWindows/36.SelectForCreateTroopsWindow";
        this["BonusesSubTitle - List"] = "GUI/Prefabs/CreateTroopsWindows/BonusesSubTitle - List";
        this["BonusesTitle - List"] = "GUI/Prefabs/CreateTroopsWindows/BonusesTitle - List";
        this["PB_InfoUpgradeItem"] = "GUI/Prefabs/CreateTroopsWindows/PB_InfoUpgradeItem";
        this["SelectTroops - ScrollItem"] = "GUI/Prefabs/CreateTroopsWindows/SelectTroops - ScrollItem";
        this["SelectTroops - UnitGroup"] = "GUI/Prefabs/CreateTroopsWindows/SelectTroops - UnitGroup";
        this["TextParameters_Item"] = "GUI/Prefabs/CreateTroopsWindows/TextParameters_Item";
        // Daily reward popup and its item share a folder.
        this["DailyRewardUpPopup"] = "GUI/Prefabs/DailyRewardUpPopup/DailyRewardUpPopup";
        this["Item - DailyReward"] = "GUI/Prefabs/DailyRewardUpPopup/Item - DailyReward";
        // The key "Developer Id" contains a space.
        this["Developer Id"] = "GUI/Prefabs/DeveloperId/Developer Id";
        this["ErrorPopup"] = "GUI/Prefabs/ErrorPopup/ErrorPopup";
        // Event windows use prefix 52 across three subfolders of EventsWindows: points, popups and
        // the info window. The prefix alone does not identify the subfolder.
        this["52.EventsClanMembersPoints"] = "GUI/Prefabs/EventsWindows/EventsPoints/52.EventsClanMembersPoints";
        this["ScrollItem - ClanMembersPoints"] = "GUI/Prefabs/EventsWindows/EventsPoints/ScrollItem - ClanMembersPoints";
        this["TitleItem - NoPoints"] = "GUI/Prefabs/EventsWindows/EventsPoints/TitleItem - NoPoints";
        this["52.EventsBonusPopup"] = "GUI/Prefabs/EventsWindows/EventsPopups/52.EventsBonusPopup";
        this["52.EventsMonstersPopup"] = "GUI/Prefabs/EventsWindows/EventsPopups/52.EventsMonstersPopup";
        this["52.InfoEventsWindow"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/52.InfoEventsWindow";
        this["Item - RatingCrystals"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/Item - RatingCrystals";
        this["MyRatingClans - Item"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/MyRatingClans - Item";
        this["MyRatingPlayers - Item"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/MyRatingPlayers - Item";
        this["RatingClans - Item"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/RatingClans - Item";
        this["RatingPlayers - Item"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/RatingPlayers - Item";
        this["Rewards - Items"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/Rewards - Items";
        this["ScrollItem - QuestsPoints"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/ScrollItem - QuestsPoints";
        this["ScrollItem - Reward"] = "GUI/Prefabs/EventsWindows/InfoEventsWindow/ScrollItem - Reward";
        // The main events window, also prefix 52, is in its own MainEventsWindow subfolder with
        // two item prefabs.
        this["52.MainEventsWindow"] = "GUI/Prefabs/EventsWindows/MainEventsWindow/52.MainEventsWindow";
        this["AllEvents - Item"] = "GUI/Prefabs/EventsWindows/MainEventsWindow/AllEvents - Item";
        this["Competitions - Item"] = "GUI/Prefabs/EventsWindows/MainEventsWindow/Competitions - Item";
        // FAQ answer and FAQ list windows both use prefix 18 but different folders.
        this["18.FAQAnswerWindow"] = "GUI/Prefabs/FAQAnswerWindow/18.FAQAnswerWindow";
        this["ScrollItem - FAQAnswerImage"] = "GUI/Prefabs/FAQAnswerWindow/ScrollItem - FAQAnswerImage";
        this["ScrollItem - FAQAnswerText"] = "GUI/Prefabs/FAQAnswerWindow/ScrollItem - FAQAnswerText";
        this["18.FAQWindow"] = "GUI/Prefabs/FAQWindow/18.FAQWindow";
        this["Item - FAQScroll"] = "GUI/Prefabs/FAQWindow/Item - FAQScroll";
        this["Title - FAQItem"] = "GUI/Prefabs/FAQWindow/Title - FAQItem";
        // Garrison windows use prefix 49, with three scroll item prefabs in the same folder.
        this["49.GarrisonSelectTroopsWindow"] = "GUI/Prefabs/GarrisonWindow/49.GarrisonSelectTroopsWindow";
        this["49.GarrisonWindow"] = "GUI/Prefabs/GarrisonWindow/49.GarrisonWindow";
        this["ScrollItem - GarrisonCreate"] = "GUI/Prefabs/GarrisonWindow/ScrollItem - GarrisonCreate";
        this["ScrollItem - GarrisonEdit"] = "GUI/Prefabs/GarrisonWindow/ScrollItem - GarrisonEdit";
        this["SelectGarrisonTroops - ScrollItem"] = "GUI/Prefabs/GarrisonWindow/SelectGarrisonTroops - ScrollItem";
        // The GuiMenu folder holds a flat set of button prefabs, from AcademyResearchesButton to
        // UpgradeWallsButton, plus one text-name prefab; none has a prefix or subfolder.
        this["AcademyResearchesButton"] = "GUI/Prefabs/GuiMenu/AcademyResearchesButton";
        this["ChangeTypeButton"] = "GUI/Prefabs/GuiMenu/ChangeTypeButton";
        this["ChargeAllButton"] = "GUI/Prefabs/GuiMenu/ChargeAllButton";
        this["ChargeButton"] = "GUI/Prefabs/GuiMenu/ChargeButton";
        this["ClanButton"] = "GUI/Prefabs/GuiMenu/ClanButton";
        this["CleanButton"] = "GUI/Prefabs/GuiMenu/CleanButton";
        this["CraftButton"] = "GUI/Prefabs/GuiMenu/CraftButton";
        this["CrusadeButton"] = "GUI/Prefabs/GuiMenu/CrusadeButton";
        this["GarrisonButton"] = "GUI/Prefabs/GuiMenu/GarrisonButton";
        this["GuiMenu - TextName"] = "GUI/Prefabs/GuiMenu/GuiMenu - TextName";
        this["HelpButton"] = "GUI/Prefabs/GuiMenu/HelpButton";
        this["HeroButton"] = "GUI/Prefabs/GuiMenu/HeroButton";
        this["InfoButton"] = "GUI/Prefabs/GuiMenu/InfoButton";
        this["MarchesReinforcementButton"] = "GUI/Prefabs/GuiMenu/MarchesReinforcementButton";
        this["MarketButton"] = "GUI/Prefabs/GuiMenu/MarketButton";
        this["ReinforcementButton"] = "GUI/Prefabs/GuiMenu/ReinforcementButton";
        this["RepairButton"] = "GUI/Prefabs/GuiMenu/RepairButton";
        this["ResearchButton"] = "GUI/Prefabs/GuiMenu/ResearchButton";
        this["SelectWallsButton"] = "GUI/Prefabs/GuiMenu/SelectWallsButton";
        this["SellButton"] = "GUI/Prefabs/GuiMenu/SellButton";
        this["SpellButton"] = "GUI/Prefabs/GuiMenu/SpellButton";
        this["StatisticButton"] = "GUI/Prefabs/GuiMenu/StatisticButton";
        this["TreatmentButton"] = "GUI/Prefabs/GuiMenu/TreatmentButton";
        this["TurnWallsButton"] = "GUI/Prefabs/GuiMenu/TurnWallsButton";
        this["UnitTrainButton"] = "GUI/Prefabs/GuiMenu/UnitTrainButton";
        this["UpgradeButton"] = "GUI/Prefabs/GuiMenu/UpgradeButton";
        this["UpgradeWallsButton"] = "GUI/Prefabs/GuiMenu/UpgradeWallsButton";
        // Heal-resurrection window, prefix 37, with one resource item and two scroll items.
        this["37.HealResurrectionWindow"] = "GUI/Prefabs/HealResurrectionWindow/37.HealResurrectionWindow";
        this["Resource - Item"] = "GUI/Prefabs/HealResurrectionWindow/Resource - Item";
        this["ScrollItem - HealUnits"] = "GUI/Prefabs/HealResurrectionWindow/ScrollItem - HealUnits";
        this["ScrollItem - ResurrectionUnits"] = "GUI/Prefabs/HealResurrectionWindow/ScrollItem - ResurrectionUnits";
        // Name-and-avatar window with prefix 10, the same number used by "10.ChangeHeroNamePopup".
        this["10.HeroChangeNameAndAvatar"] = "GUI/Prefabs/HeroChangeNameAndAvatar/10.HeroChangeNameAndAvatar";
        this["Button - Avatar"] = "GUI/Prefabs/HeroChangeNameAndAvatar/Button - Avatar";
        // Hero skill window uses prefix 3 and the hero window prefix 1; single-digit prefixes have
        // no leading zero, so "01.HeroWindow" has no entry.
        this["3.HeroSkillWindow"] = "GUI/Prefabs/HeroSkillWindow/3.HeroSkillWindow";
        this["1.HeroWindow"] = "GUI/Prefabs/HeroWindow/1.HeroWindow";
        this["Button - Clothes"] = "GUI/Prefabs/HeroWindow/Button - Clothes";
        // Hero bonus prefabs sit in a HeroBonusesWindow subfolder; "Rubrics - Panel (1)" includes
        // a space and "(1)", and is a different key from "Rubrics - Panel" in the nested prefabs.
        this["Column - III"] = "GUI/Prefabs/HeroWindow/HeroBonusesWindow/Column - III";
        this["Rubrics - Panel (1)"] = "GUI/Prefabs/HeroWindow/HeroBonusesWindow/Rubrics - Panel (1)";
        this["Title - ScrollItem"] = "GUI/Prefabs/HeroWindow/HeroBonusesWindow/Title - ScrollItem";
        // HUD prefabs split into base, battle, map, notification and resource subfolders of
        // GUI/Prefabs/HUD.
        this["Base - HudBottom"] = "GUI/Prefabs/HUD/BaseHud/Base - HudBottom";
        this["Base - HudTop"] = "GUI/Prefabs/HUD/BaseHud/Base - HudTop";
        this["Item - HudTask"] = "GUI/Prefabs/HUD/BaseHud/Item - HudTask";
        // The crystal shop HUD element sits three folders below BaseHud, in
        // ShopOfCrystalsElement/Prefab.
        this["hud_shop_of_crystals"] = "GUI/Prefabs/HUD/BaseHud/ShopOfCrystalsElement/Prefab/hud_shop_of_crystals";
        // Battle HUD prefabs, including two unit card variants, share the BattleHud folder.
        this["Battle - Hud"] = "GUI/Prefabs/HUD/BattleHud/Battle - Hud";
        this["BattleActive - Hud"] = "GUI/Prefabs/HUD/BattleHud/BattleActive - Hud";
        this["BattleAttack - Frame"] = "GUI/Prefabs/HUD/BattleHud/BattleAttack - Frame";
        this["BattleDefense - Hud"] = "GUI/Prefabs/HUD/BattleHud/BattleDefense - Hud";
        this["BattleItem - UnitCard"] = "GUI/Prefabs/HUD/BattleHud/BattleItem - UnitCard";
        this["BattleItem - UnitCardEmpty"] = "GUI/Prefabs/HUD/BattleHud/BattleItem - UnitCardEmpty";
        this["BattleReplay - Hud"] = "GUI/Prefabs/HUD/BattleHud/BattleReplay - Hud";
        this["Item - MapProcess"] = "GUI/Prefabs/HUD/MapHud/Item - MapProcess";
        this["Map - AllArchipelagosHud"] = "GUI/Prefabs/HUD/MapHud/Map - AllArchipelagosHud";
        this["Map - ArchipelagoHud"] = "GUI/Prefabs/HUD/MapHud/Map - ArchipelagoHud";
        this["Item - Notification"] = "GUI/Prefabs/HUD/Notification/Item - Notification";
        this["Notification - Hud"] = "GUI/Prefabs/HUD/Notification/Notification - Hud";
        this["Resource - Hud"] = "GUI/Prefabs/HUD/ResourceHud/Resource - Hud";
        // Hero and VIP level-up popups, each in its own folder; their visual effects are listed
        // further down under GUI/VFX.
        this["IncreasingHeroLevelPopup"] = "GUI/Prefabs/IncreasingHeroLevelPopup/IncreasingHeroLevelPopup";
        this["IncreasingVIPLevelPopup"] = "GUI/Prefabs/IncreasingVIPLevelPopup/IncreasingVIPLevelPopup";
        // Info building window uses prefix 40 and info unit window prefix 39.
        this["40.InfoBuildingWindow"] = "GUI/Prefabs/InfoBuildingWindow/40.InfoBuildingWindow";
        this["39.InfoUnitWindow"] = "GUI/Prefabs/InfoUnitWindow/39.InfoUnitWindow";
        this["Item - UnitsCondition"] = "GUI/Prefabs/InfoUnitWindow/Item - UnitsCondition";
        this["PB_InfoUnitItem"] = "GUI/Prefabs/InfoUnitWindow/PB_InfoUnitItem";
        this["TextParameters_UnitItem"] = "GUI/Prefabs/InfoUnitWindow/TextParameters_UnitItem";
        // Info upgrade and marquee info windows share prefix 35 and folder.
        this["35.InfoUpgradeWindow"] = "GUI/Prefabs/InfoUpgradeWindow/35.InfoUpgradeWindow";
        this["35.MarqueeInfoWindow"] = "GUI/Prefabs/InfoUpgradeWindow/35.MarqueeInfoWindow";
        // The island type-and-level chooser uses prefix 58 and sits in a NavigatorWindows
        // subfolder with its list and scroll items.
        this["58.ChooseIsland_Type_Level_Popup"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/58.ChooseIsland_Type_Level_Popup";
        this["ItemList - Type_Level"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/ItemList - Type_Level";
        this["March - Container"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/March - Container";
        this["ScrollItem - ForDeposits"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/ScrollItem - ForDeposits";
        this["ScrollItem - ForNps"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/ScrollItem - ForNps";
        this["ScrollItem - ForPlayers"] = "GUI/Prefabs/InfoUpgradeWindow/NavigatorWindows/ScrollItem - ForPlayers";
        // Component inventory uses prefix 33 and thing inventory prefix 43.
        this["33.InventoryOfComponents"] = "GUI/Prefabs/InventoryOfComponents/33.InventoryOfComponents";
        this["InventoryOfComponentItem"] = "GUI/Prefabs/InventoryOfComponents/InventoryOfComponentItem";
        this["43.InventoryOfThings"] = "GUI/Prefabs/InventoryOfThings/43.InventoryOfThings";
        this["Item - TypeThings"] = "GUI/Prefabs/InventoryOfThings/Item - TypeThings";
        this["IslandCleanPopup"] = "GUI/Prefabs/IslandCleanPopup/IslandCleanPopup";
        // Log window prefabs share one folder; left and right scroll items and titles come in
        // pairs.
        this["Item - LeftScroll"] = "GUI/Prefabs/LogWindow/Item - LeftScroll";
        this["Item - RightScroll"] = "GUI/Prefabs/LogWindow/Item - RightScroll";
        this["LogWindow"] = "GUI/Prefabs/LogWindow/LogWindow";
        this["PathButton"] = "GUI/Prefabs/LogWindow/PathButton";
        this["TitleLeft - ScrollItem"] = "GUI/Prefabs/LogWindow/TitleLeft - ScrollItem";
        this["TitleRight - ScrollItem"] = "GUI/Prefabs/LogWindow/TitleRight - ScrollItem";
        // Map popups from BaseTransferPopup to StormBeginUpPopup sit directly in MapWindows; the
        // subfolder groups that follow hold their own windows and items.
        this["BaseTransferPopup"] = "GUI/Prefabs/MapWindows/BaseTransferPopup";
        this["CancelMiningPopup"] = "GUI/Prefabs/MapWindows/CancelMiningPopup";
        this["EditBookmarksPopup"] = "GUI/Prefabs/MapWindows/EditBookmarksPopup";
        this["GoCoordinatesConfirmPopup"] = "GUI/Prefabs/MapWindows/GoCoordinatesConfirmPopup";
        this["InfoAboutArchipelagoPopup"] = "GUI/Prefabs/MapWindows/InfoAboutArchipelagoPopup";
        this["MoveByCoordinatesPopup"] = "GUI/Prefabs/MapWindows/MoveByCoordinatesPopup";
        this["NoAvaillableTroopsPopup"] = "GUI/Prefabs/MapWindows/NoAvaillableTroopsPopup";
        this["NotEnoughEnergyPopup"] = "GUI/Prefabs/MapWindows/NotEnoughEnergyPopup";
        this["PeaceTreatyPopup"] = "GUI/Prefabs/MapWindows/PeaceTreatyPopup";
        this["PlayerBasePopup"] = "GUI/Prefabs/MapWindows/PlayerBasePopup";
        this["ProcessMovementBasePopup"] = "GUI/Prefabs/MapWindows/ProcessMovementBasePopup";
        this["SearchArchipelagoPopup"] = "GUI/Prefabs/MapWindows/SearchArchipelagoPopup";
        this["StormBeginUpPopup"] = "GUI/Prefabs/MapWindows/StormBeginUpPopup";
        // Bookmarks window and its item share a subfolder of MapWindows.
        this["BookmarksWindow"] = "GUI/Prefabs/MapWindows/BookmarksWindow/BookmarksWindow";
        this["Item - Bookmarks"] = "GUI/Prefabs/MapWindows/BookmarksWindow/Item - Bookmarks";
        // Deposit prefabs share DepositsWindows; the material button key starts with
        // "DepositButton - ".
        this["DepositButton - Material"] = "GUI/Prefabs/MapWindows/DepositsWindows/DepositButton - Material";
        this["InfoAboutDepositPopup"] = "GUI/Prefabs/MapWindows/DepositsWindows/InfoAboutDepositPopup";
        this["MoreInfoAboutDepositPopup"] = "GUI/Prefabs/MapWindows/DepositsWindows/MoreInfoAboutDepositPopup";
        // Move-base popups and their condition item share the MoveBasePopup folder.
        this["Item - MoveConditions"] = "GUI/Prefabs/MapWindows/MoveBasePopup/Item - MoveConditions";
        this["MoveBaseAlertPopup"] = "GUI/Prefabs/MapWindows/MoveBasePopup/MoveBaseAlertPopup";
        this["MoveBaseConditionsPopup"] = "GUI/Prefabs/MapWindows/MoveBasePopup/MoveBaseConditionsPopup";
        // NPC popups share NpcWindows; "SerialAttack - Item (2)" keeps its trailing space and
        // "(2)" as part of the key.
        this["Conditions - Item"] = "GUI/Prefabs/MapWindows/NpcWindows/Conditions - Item";
        this["NpcAboutPopup"] = "GUI/Prefabs/MapWindows/NpcWindows/NpcAboutPopup";
        this["NpcInfoPopup"] = "GUI/Prefabs/MapWindows/NpcWindows/NpcInfoPopup";
        this["SerialAttack - Item (2)"] = "GUI/Prefabs/MapWindows/NpcWindows/SerialAttack - Item (2)";
        // Storm conditions popup and its item share a folder.
        this["Item - StormConditions"] = "GUI/Prefabs/MapWindows/StormConditionsPopup/Item - StormConditions";
        this["StormConditionsPopup"] = "GUI/Prefabs/MapWindows/StormConditionsPopup/StormConditionsPopup";
        // Market and sending-resources windows share prefix 57 and folder.
        this["57.MarketWindow"] = "GUI/Prefabs/MarketWindow/57.MarketWindow";
        this["57.SendingResourcesWindow"] = "GUI/Prefabs/MarketWindow/57.SendingResourcesWindow";
        this["ItemScroll - Market"] = "GUI/Prefabs/MarketWindow/ItemScroll - Market";
        this["ScrollItem - SendResources"] = "GUI/Prefabs/MarketWindow/ScrollItem - SendResources";
        // Material info and materials popups each keep their items in their own folders.
        this["ItemMaterial - Bonus"] = "GUI/Prefabs/MaterialInfoPopup/ItemMaterial - Bonus";
        this["MaterialInfoPopup"] = "GUI/Prefabs/MaterialInfoPopup/MaterialInfoPopup";
        this["Item - Rubric"] = "GUI/Prefabs/MaterialsPopup/Item - Rubric";
        this["MaterialsPopup"] = "GUI/Prefabs/MaterialsPopup/MaterialsPopup";
        // Menu window uses prefix 53.
        this["53.MenuWindow"] = "GUI/Prefabs/MenuWindow/53.MenuWindow";
        this["MessagePopup"] = "GUI/Prefabs/MessagePopup/MessagePopup";
        // Navigator bonus window with four scroll item prefabs; "ScrollItem - SelectedBonus" and
        // "ScrollItem - SelectedBonus_Child" are separate keys.
        this["NavigatorBonusesWindow"] = "GUI/Prefabs/NavigatorBonusesWindow/NavigatorBonusesWindow";
        this["ScrollItem - NavigatorBonus"] = "GUI/Prefabs/NavigatorBonusesWindow/ScrollItem - NavigatorBonus";
        this["ScrollItem - SelectedBonus"] = "GUI/Prefabs/NavigatorBonusesWindow/ScrollItem - SelectedBonus";
        this["ScrollItem - SelectedBonus_Child"] = "GUI/Prefabs/NavigatorBonusesWindow/ScrollItem - SelectedBonus_Child";
        this["ScrollItem - SelectedNavigatorBonus"] = "GUI/Prefabs/NavigatorBonusesWindow/ScrollItem - SelectedNavigatorBonus";
        // Nested prefabs are shared UI parts, all flat in Nested_Prefabs; several come in numbered
        // or versioned variants, such as "Background - Placeholder" and "Background -
        // Placeholder_v2", each a separate key.
        this["Background - Placeholder"] = "GUI/Prefabs/Nested_Prefabs/Background - Placeholder";
        this["Background - Placeholder_v2"] = "GUI/Prefabs/Nested_Prefabs/Background - Placeholder_v2";
        this["BackgroundMessage - Placeholder"] = "GUI/Prefabs/Nested_Prefabs/BackgroundMessage - Placeholder";
        this["BottomLineTextAndButton"] = "GUI/Prefabs/Nested_Prefabs/BottomLineTextAndButton";
        this["BottomLineWithButton"] = "GUI/Prefabs/Nested_Prefabs/BottomLineWithButton";
        this["BottomLineWithPB"] = "GUI/Prefabs/Nested_Prefabs/BottomLineWithPB";
        this["BottomLineWithText"] = "GUI/Prefabs/Nested_Prefabs/BottomLineWithText";
        this["BottomLineWithTimer"] = "GUI/Prefabs/Nested_Prefabs/BottomLineWithTimer";
        this["BottomLineWithTwoText"] = "GUI/Prefabs/Nested_Prefabs/BottomLineWithTwoText";
        this["Bubble - Popup"] = "GUI/Prefabs/Nested_Prefabs/Bubble - Popup";
        // Decorated buttons encode colour and a number in the key, as in "Button - BlueDecor95";
        // orange exists with 84 and 95, so "Button - BlueDecor84" has no entry.
        this["Button - BlueDecor95"] = "GUI/Prefabs/Nested_Prefabs/Button - BlueDecor95";
        this["Button - Delete"] = "GUI/Prefabs/Nested_Prefabs/Button - Delete";
        this["Button - GreenDecor95"] = "GUI/Prefabs/Nested_Prefabs/Button - GreenDecor95";
        this["Button - Info"] = "GUI/Prefabs/Nested_Prefabs/Button - Info";
        this["Button - Info2"] = "GUI/Prefabs/Nested_Prefabs/Button - Info2";
        this["Button - ListOpen"] = "GUI/Prefabs/Nested_Prefabs/Button - ListOpen";
        this["Button - OrangeDecor84"] = "GUI/Prefabs/Nested_Prefabs/Button - OrangeDecor84";
        this["Button - OrangeDecor95"] = "GUI/Prefabs/Nested_Prefabs/Button - OrangeDecor95";
        this["Button - Plus"] = "GUI/Prefabs/Nested_Prefabs/Button - Plus";
        this["Button - RedDecor95"] = "GUI/Prefabs/Nested_Prefabs/Button - RedDecor95";
        this["Gerb - Clan"] = "GUI/Prefabs/Nested_Prefabs/Gerb - Clan";
        this["Image - BubbleNotification"] = "GUI/Prefabs/Nested_Prefabs/Image - BubbleNotification";
        this["Image - BubbleNotificationHud"] = "GUI/Prefabs/Nested_Prefabs/Image - BubbleNotificationHud";
        this["LevelView - Item"] = "GUI/Prefabs/Nested_Prefabs/LevelView - Item";
        // Progress bar prefabs start with PB_; "PB_Simple" and "PB_Simple_2" are separate keys.
        this["PB_BlueWithTimer"] = "GUI/Prefabs/Nested_Prefabs/PB_BlueWithTimer";
        this["PB_GeneralWithDecor"] = "GUI/Prefabs/Nested_Prefabs/PB_GeneralWithDecor";
        this["PB_GreenWithTimer"] = "GUI/Prefabs/Nested_Prefabs/PB_GreenWithTimer";
        this["PB_OrangeWithTimer"] = "GUI/Prefabs/Nested_Prefabs/PB_OrangeWithTimer";
        this["PB_Simple"] = "GUI/Prefabs/Nested_Prefabs/PB_Simple";
        this["PB_Simple_2"] = "GUI/Prefabs/Nested_Prefabs/PB_Simple_2";
        this["PB_Task_Hud"] = "GUI/Prefabs/Nested_Prefabs/PB_Task_Hud";
        this["PB_TwoForeground"] = "GUI/Prefabs/Nested_Prefabs/PB_TwoForeground";
        this["PopupBackgroundBlue"] = "GUI/Prefabs/Nested_Prefabs/PopupBackgroundBlue";
        this["Progress_Loading"] = "GUI/Prefabs/Nested_Prefabs/Progress_Loading";
        this["Rubrics - Panel"] = "GUI/Prefabs/Nested_Prefabs/Rubrics - Panel";
        this["ScrollTiledPanel"] = "GUI/Prefabs/Nested_Prefabs/ScrollTiledPanel";
        this["Slider - Step2"] = "GUI/Prefabs/Nested_Prefabs/Slider - Step2";
        this["Title - Placeholder"] = "GUI/Prefabs/Nested_Prefabs/Title - Placeholder";
        this["TitleItems - Container"] = "GUI/Prefabs/Nested_Prefabs/TitleItems - Container";
        this["TitleRewards - Container"] = "GUI/Prefabs/Nested_Prefabs/TitleRewards - Container";
        this["TitleRewardYellowBack"] = "GUI/Prefabs/Nested_Prefabs/TitleRewardYellowBack";
        this["Top - Tab - Buttons"] = "GUI/Prefabs/Nested_Prefabs/Top - Tab - Buttons";
        this["Top - Tab - IconsButtons"] = "GUI/Prefabs/Nested_Prefabs/Top - Tab - IconsButtons";
        this["TopHint - Container"] = "GUI/Prefabs/Nested_Prefabs/TopHint - Container";
        this["TopLineWithText"] = "GUI/Prefabs/Nested_Prefabs/TopLineWithText";
        this["TopNameWindow"] = "GUI/Prefabs/Nested_Prefabs/TopNameWindow";
        this["UIInfo"] = "GUI/Prefabs/Nested_Prefabs/UIInfo";
        this["WarningScroll - Container"] = "GUI/Prefabs/Nested_Prefabs/WarningScroll - Container";
        this["WarningScrollRedWithButton"] = "GUI/Prefabs/Nested_Prefabs/WarningScrollRedWithButton";
        this["WarningScrollWithButton"] = "GUI/Prefabs/Nested_Prefabs/WarningScrollWithButton";
        // Window backgrounds come in three forms: no suffix, _v2 and _v3.
        this["WindowBackground"] = "GUI/Prefabs/Nested_Prefabs/WindowBackground";
        this["WindowBackground_v2"] = "GUI/Prefabs/Nested_Prefabs/WindowBackground_v2";
        this["WindowBackground_v3"] = "GUI/Prefabs/Nested_Prefabs/WindowBackground_v3";
        // Wrapper buttons in six variants: Blue, Buy, Edit, Green, Orange and Red.
        this["WrapperButton - Blue"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Blue";
        this["WrapperButton - Buy"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Buy";
        this["WrapperButton - Edit"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Edit";
        this["WrapperButton - Green"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Green";
        this["WrapperButton - Orange"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Orange";
        this["WrapperButton - Red"] = "GUI/Prefabs/Nested_Prefabs/WrapperButton - Red";
        // News windows use prefix 26, shared with the chat windows.
        this["26.NewsDetailWindow"] = "GUI/Prefabs/NewsWindow/26.NewsDetailWindow";
        this["26.NewsListWindow"] = "GUI/Prefabs/NewsWindow/26.NewsListWindow";
        this["ScrollItem - ListNews"] = "GUI/Prefabs/NewsWindow/ScrollItem - ListNews";
        // Notification container and its red and white message components share a folder.
        this["NotificationContainer"] = "GUI/Prefabs/Notification/NotificationContainer";
        this["NotificationMessageRedComponent"] = "GUI/Prefabs/Notification/NotificationMessageRedComponent";
        this["NotificationMessageWhiteComponent"] = "GUI/Prefabs/Notification/NotificationMessageWhiteComponent";
        this["ObjectReplacingPopup"] = "GUI/Prefabs/ObjectReplacingPopup/ObjectReplacingPopup";
        // Objects window uses prefix 22, with three item prefabs.
        this["22.ObjectsWindow"] = "GUI/Prefabs/ObjectsWindow/22.ObjectsWindow";
        this["Item - CustomChest"] = "GUI/Prefabs/ObjectsWindow/Item - CustomChest";
        this["ScrollItem - MyObject"] = "GUI/Prefabs/ObjectsWindow/ScrollItem - MyObject";
        this["ScrollItem - ShopObject"] = "GUI/Prefabs/ObjectsWindow/ScrollItem - ShopObject";
        this["ParallelProcessPopup"] = "GUI/Prefabs/ParallelProcessPopup/ParallelProcessPopup";
        // Personal account window uses prefix 45 and player info window prefix 47.
        this["45.PersonalAccountWindow"] = "GUI/Prefabs/PersonalAccountWindow/45.PersonalAccountWindow";
        this["PlayerAvatarWindow"] = "GUI/Prefabs/PlayerAvatarWindow/PlayerAvatarWindow";
        this["47.PlayerInfoWindow"] = "GUI/Prefabs/PlayerInfoWindow/47.PlayerInfoWindow";
        this["Item - PlayerParameters"] = "GUI/Prefabs/PlayerInfoWindow/Item - PlayerParameters";
        this["Title - PlayerParameters"] = "GUI/Prefabs/PlayerInfoWindow/Title - PlayerParameters";
        // The player menu popup and its button item share a folder; "Item - Button" is distinct
        // from "Button - Info" and similar keys.
        this["Item - Button"] = "GUI/Prefabs/PlayerMenuPopup/Item - Button";
        this["PlayerMenuPopup"] = "GUI/Prefabs/PlayerMenuPopup/PlayerMenuPopup";
        // Four march and garrison windows share prefix 59 and the PoolMarchGarrisonsWindow folder.
        this["59.EnemyMarchDetailsWindow"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.EnemyMarchDetailsWindow";
        this["59.MarchCancelUpPopup"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.MarchCancelUpPopup";
        this["59.MarchGarrisonsDetailsWindow"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.MarchGarrisonsDetailsWindow";
        this["59.PoolMarchGarrisonsWindow"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.PoolMarchGarrisonsWindow";
        this["Item - Bonus"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/Item - Bonus";
        this["ScrollItem - GeneralNumberTroops"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/ScrollItem - GeneralNumberTroops";
        // These items sit in subfolders whose names themselves carry the 59 prefix and a dot, such
        // as 59.EnemyMarchDetailsItems; the dot is part of the folder name.
        this["StormParticipant - Container"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.EnemyMarchDetailsItems/StormParticipant - Container";
        this["ScrollItem - EnemyMarch"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.MarchGarrisonsDetailsItems/ScrollItem - EnemyMarch";
        this["GarrisonsTroops - Item"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.PoolMarchGarrisonsItems/GarrisonsTroops - Item";
        this["ScrollItem - Garrisons"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.PoolMarchGarrisonsItems/ScrollItem - Garrisons";
        this["ScrollItem - OurMarch"] = "GUI/Prefabs/PoolMarchGarrisonsWindow/59.PoolMarchGarrisonsItems/ScrollItem - OurMarch";
        // Post windows use prefix 28, with the chat post window one folder deeper.
        this["28.MainPostWindow"] = "GUI/Prefabs/PostWindow/28.MainPostWindow";
        this["GeneralItem - MainPost"] = "GUI/Prefabs/PostWindow/GeneralItem - MainPost";
        this["28.Post_ChatWindow"] = "GUI/Prefabs/PostWindow/ChatPostWindow/28.Post_ChatWindow";
        // Quests window uses prefix 32, with three item prefabs.
        this["32.QuestsWindow"] = "GUI/Prefabs/QuestsWindow/32.QuestsWindow";
        this["Item - Quest"] = "GUI/Prefabs/QuestsWindow/Item - Quest";
        this["Item - QuestReward"] = "GUI/Prefabs/QuestsWindow/Item - QuestReward";
        this["Item - SmallReward"] = "GUI/Prefabs/QuestsWindow/Item - SmallReward";
        // Received reward popup and its item share a folder.
        this["Item - ReceivedReward"] = "GUI/Prefabs/ReceivedRewardPopup/Item - ReceivedReward";
        this["ReceivedRewardPopup"] = "GUI/Prefabs/ReceivedRewardPopup/ReceivedRewardPopup";
        // Reinforcement windows share prefix 60.
        this["60.ReinforcementsDetailsWindow"] = "GUI/Prefabs/ReinforcementsWindow/60.ReinforcementsDetailsWindow";
        this["60.ReinforcementsWindow"] = "GUI/Prefabs/ReinforcementsWindow/60.ReinforcementsWindow";
        this["ScrollItem - Reinforcements"] = "GUI/Prefabs/ReinforcementsWindow/ScrollItem - Reinforcements";
        this["RemoveTroopsPopup"] = "GUI/Prefabs/RemoveTroopsPopup/RemoveTroopsPopup";
        // Report windows use prefix 24 for the after-fight report and 55 for the reports in
        // subfolders below; two tutorial report prefabs sit in the same top folder.
        this["24.ReportAfterFight"] = "GUI/Prefabs/ReportOfTheAttackedWindow/24.ReportAfterFight";
        this["Item - TroopsAttackDefense"] = "GUI/Prefabs/ReportOfTheAttackedWindow/Item - TroopsAttackDefense";
        this["ScrollItem - LostUnits"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ScrollItem - LostUnits";
        this["ScrollItem - ReportLossUnits"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ScrollItem - ReportLossUnits";
        this["TutorReportWindow01"] = "GUI/Prefabs/ReportOfTheAttackedWindow/TutorReportWindow01";
        this["TutorReportWindow02"] = "GUI/Prefabs/ReportOfTheAttackedWindow/TutorReportWindow02";
        // Each prefix-55 report lives in its own subfolder of ReportOfTheAttackedWindow named
        // after the report without the prefix.
        this["55.ReportAttackDefensePVP"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportAttackDefensePVP/55.ReportAttackDefensePVP";
        this["PlayerAttackDefense - Panel"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportAttackDefensePVP/PlayerAttackDefense - Panel";
        this["55.ReportHelpResourcesWindow"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportHelpResourcesWindow/55.ReportHelpResourcesWindow";
        this["55.ReportMonsterAttack"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportMonsterAttack/55.ReportMonsterAttack";
        this["Item - MonsterAttackBonus"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportMonsterAttack/Item - MonsterAttackBonus";
        // "Item - MonsterAttackBonus" and its _v2 form are separate keys in the same folder.
        this["Item - MonsterAttackBonus_v2"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportMonsterAttack/Item - MonsterAttackBonus_v2";
        this["ReportItem - Reward"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportMonsterAttack/ReportItem - Reward";
        this["55.ReportPvpDepositSpyUnsuccessful"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportPvpDepositSpyUnsuccessful/55.ReportPvpDepositSpyUnsuccessful";
        this["Item - ShieldBonus"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportPvpDepositSpyUnsuccessful/Item - ShieldBonus";
        this["55.ReportRecourceCollectedOfDeposit"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportRecourceCollectedOfDeposit/55.ReportRecourceCollectedOfDeposit";
        this["55.ReportSendReinforcement"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportSendReinforcement/55.ReportSendReinforcement";
        this["55.ReportSpyWindow"] = "GUI/Prefabs/ReportOfTheAttackedWindow/ReportSpyWindow/55.ReportSpyWindow";
        // Research tree window uses prefix 6; its connecting line prefabs sit in a Lines
        // subfolder.
        this["6.ResearchTreeWindow"] = "GUI/Prefabs/ResearchTreeWindow/6.ResearchTreeWindow";
        this["Item - ResearchTree"] = "GUI/Prefabs/ResearchTreeWindow/Item - ResearchTree";
        // Line keys encode start and end column, "from1_to2" through "from3_to3", with "from2_to2"
        // split into _big and _small; "line - from2_to2" alone has no entry.
        this["line - from1_to2"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from1_to2";
        this["line - from1_to3"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from1_to3";
        this["line - from2_to1"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from2_to1";
        this["line - from2_to2_big"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from2_to2_big";
        this["line - from2_to2_small"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from2_to2_small";
        this["line - from2_to3"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from2_to3";
        this["line - from3_to1"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from3_to1";
        this["line - from3_to2"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from3_to2";
        this["line - from3_to3"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - from3_to3";
        this["line - horizontal"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - horizontal";
        this["line - vertical"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line - vertical";
        this["line_last_version"] = "GUI/Prefabs/ResearchTreeWindow/Lines/line_last_version";
        // Connection prefabs sit one folder deeper, in Lines/Connections.
        this["Image - TopLeft"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Image - TopLeft";
        this["Image - TopLeftL"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Image - TopLeftL";
        this["Image - TopRight"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Image - TopRight";
        this["Image - TopRightL"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Image - TopRightL";
        // "Side" and "Top" are among the shortest keys in the table and map only to these
        // connection prefabs.
        this["Side"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Side";
        this["Top"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/Top";
        this["TopLLeft"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/TopLLeft";
        this["TopLRight"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/TopLRight";
        this["TopLTop"] = "GUI/Prefabs/ResearchTreeWindow/Lines/Connections/TopLTop";
        // Research window uses prefix 5.
        this["5.ResearchWindow"] = "GUI/Prefabs/ResearchWindow/5.ResearchWindow";
        this["Item - Scroll"] = "GUI/Prefabs/ResearchWindow/Item - Scroll";
        // Rune bonus popup and its item share a folder.
        this["ItemRune - Bonus"] = "GUI/Prefabs/RuneBonusPopup/ItemRune - Bonus";
        this["RuneBonusPopup"] = "GUI/Prefabs/RuneBonusPopup/RuneBonusPopup";
        // Craft selection window uses prefix 15 and craft-things window prefix 16.
        this["15.SelectCraftWindow"] = "GUI/Prefabs/SelectCraftWindow/15.SelectCraftWindow";
        this["16.SelectThingsForCraft"] = "GUI/Prefabs/SelectThingsForCraft/16.SelectThingsForCraft";
        this["Item - ClothesParameter"] = "GUI/Prefabs/SelectThingsForCraft/Item - ClothesParameter";
        this["Item - SelectCraftThings"] = "GUI/Prefabs/SelectThingsForCraft/Item - SelectCraftThings";
        // Table item prefabs for craft sit in a TableItems subfolder.
        this["Buff - Title"] = "GUI/Prefabs/SelectThingsForCraft/TableItems/Buff - Title";
        this["TableLine - BonusName"] = "GUI/Prefabs/SelectThingsForCraft/TableItems/TableLine - BonusName";
        this["TableLine - Chance"] = "GUI/Prefabs/SelectThingsForCraft/TableItems/TableLine - Chance";
        this["TableObject - Title"] = "GUI/Prefabs/SelectThingsForCraft/TableItems/TableObject - Title";
        // Set info window uses prefix 8, with its own TableItems subfolder.
        this["8.SetInfoWindow"] = "GUI/Prefabs/SetInfoWindow/8.SetInfoWindow";
        this["Item - InfoClothes"] = "GUI/Prefabs/SetInfoWindow/Item - InfoClothes";
        this["TableLine - Colors"] = "GUI/Prefabs/SetInfoWindow/TableItems/TableLine - Colors";
        // Settings windows share prefix 29.
        this["29.LanguagePopup"] = "GUI/Prefabs/SettingsWindow/29.LanguagePopup";
        this["29.PushNotificationsWindow"] = "GUI/Prefabs/SettingsWindow/29.PushNotificationsWindow";
        this["29.SettingsWindow"] = "GUI/Prefabs/SettingsWindow/29.SettingsWindow";
        this["Button - Language"] = "GUI/Prefabs/SettingsWindow/Button - Language";
        this["Item - PushNotifications"] = "GUI/Prefabs/SettingsWindow/Item - PushNotifications";
        // Crystal shop window uses prefix 41 and lot detail window prefix 42.
        this["41.ShopOfCrystalsWindow"] = "GUI/Prefabs/ShopOfCrystalsWindow/41.ShopOfCrystalsWindow";
        this["42.LotDetailWindow"] = "GUI/Prefabs/ShopOfCrystalsWindow/42.LotDetailWindow";
        this["Chest - Item"] = "GUI/Prefabs/ShopOfCrystalsWindow/Chest - Item";
        this["Item - CrystalShopBonus"] = "GUI/Prefabs/ShopOfCrystalsWindow/Item - CrystalShopBonus";
        this["Object - Item"] = "GUI/Prefabs/ShopOfCrystalsWindow/Object - Item";
        // These items sit in a folder whose name contains spaces and a hyphen, "ShopOfCrystals -
        // Items"; the path keeps them verbatim.
        this["DailyLot_CrystalShop"] = "GUI/Prefabs/ShopOfCrystalsWindow/ShopOfCrystals - Items/DailyLot_CrystalShop";
        this["GeneralSlot - Item"] = "GUI/Prefabs/ShopOfCrystalsWindow/ShopOfCrystals - Items/GeneralSlot - Item";
        this["ScrollItem - Object"] = "GUI/Prefabs/ShopOfCrystalsWindow/ShopOfCrystals - Items/ScrollItem - Object";
        this["StockLot_LotWithTimer"] = "GUI/Prefabs/ShopOfCrystalsWindow/ShopOfCrystals - Items/StockLot_LotWithTimer";
        // Shop window uses prefix 23 and smithy window prefix 14.
        this["23.ShopWindow"] = "GUI/Prefabs/ShopWindow/23.ShopWindow";
        this["Item - Shop"] = "GUI/Prefabs/ShopWindow/Item - Shop";
        this["14.SmithyWindow"] = "GUI/Prefabs/SmithyWindow/14.SmithyWindow";
        this["OpenWindowButton"] = "GUI/Prefabs/SmithyWindow/OpenWindowButton";
        // Snap recovery popups, window and items share one folder.
        this["ChangingBasePopup"] = "GUI/Prefabs/SnapRecoveryBaseWindows/ChangingBasePopup";
        this["ConfirmationSnapRecoveryPopup"] = "GUI/Prefabs/SnapRecoveryBaseWindows/ConfirmationSnapRecoveryPopup";
        this["RecoveryBasePopup"] = "GUI/Prefabs/SnapRecoveryBaseWindows/RecoveryBasePopup";
        this["SnapRecoveryBaseWindow"] = "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryBaseWindow";
        this["SnapRecoveryCurrent - Item"] = "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryCurrent - Item";
        this["SnapRecoveryWithHint - Item"] = "GUI/Prefabs/SnapRecoveryBaseWindows/SnapRecoveryWithHint - Item";
        // Answer window uses prefix 20, with chat items in a "Content - Chat" subfolder; question
        // window uses prefix 19.
        this["20.SP_AnswerWindow"] = "GUI/Prefabs/SP_AnswerWindow/20.SP_AnswerWindow";
        this["ScrollItem - ChatAnswer"] = "GUI/Prefabs/SP_AnswerWindow/Content - Chat/ScrollItem - ChatAnswer";
        this["ScrollItem - ChatYourQuestion"] = "GUI/Prefabs/SP_AnswerWindow/Content - Chat/ScrollItem - ChatYourQuestion";
        this["ScrollItem - FullQuestion"] = "GUI/Prefabs/SP_AnswerWindow/Content - Chat/ScrollItem - FullQuestion";
        this["19.SP_QuestionWindow"] = "GUI/Prefabs/SP_QuestionWindow/19.SP_QuestionWindow";
        this["ScrollItem - MyQuestion"] = "GUI/Prefabs/SP_QuestionWindow/ScrollItem - MyQuestion";
        // Statistics windows share prefix 46, with menu and list items in Economy, Hero, Military
        // and detail subfolders.
        this["46.StatisticsDetailWindow"] = "GUI/Prefabs/StatisticsWindow/46.StatisticsDetailWindow";
        this["46.StatisticsWindow"] = "GUI/Prefabs/StatisticsWindow/46.StatisticsWindow";
        this["ItemList - ScrollGeneral"] = "GUI/Prefabs/StatisticsWindow/ItemList - ScrollGeneral";
        this["ButtonMenu - Economy"] = "GUI/Prefabs/StatisticsWindow/Economy/ButtonMenu - Economy";
        this["EconomyList - Items"] = "GUI/Prefabs/StatisticsWindow/Economy/EconomyList - Items";
        this["HeroList - Items"] = "GUI/Prefabs/StatisticsWindow/Hero/HeroList - Items";
        this["ButtonMenu - Military"] = "GUI/Prefabs/StatisticsWindow/Military/ButtonMenu - Military";
        this["Item - Military_Power_Info"] = "GUI/Prefabs/StatisticsWindow/Military/Item - Military_Power_Info";
        this["EconomyDetail - Item"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/EconomyDetail - Item";
        this["ItemList - ScrollDetail"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/ItemList - ScrollDetail";
        this["ItemList - ThreeColumn"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/ItemList - ThreeColumn";
        this["MilitaryDetailList - Items"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/MilitaryDetailList - Items";
        this["ThreeColumnsDetail - Item"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/ThreeColumnsDetail - Item";
        this["TitleSecond - Item"] = "GUI/Prefabs/StatisticsWindow/StatisticsDetailWindow/TitleSecond - Item";
        // Combine-all popup and two tooltips, building and unit.
        this["ToCombineAllPopup"] = "GUI/Prefabs/ToCombineAllPopup/ToCombineAllPopup";
        this["BuildingToolTip"] = "GUI/Prefabs/ToolTips/BuildingToolTip";
        this["UnitToolTip"] = "GUI/Prefabs/ToolTips/UnitToolTip";
        // Top windows share prefix 54 with filter, rating and current-item prefabs.
        this["54.TopFiltersPopup"] = "GUI/Prefabs/TopWindow/54.TopFiltersPopup";
        this["54.TopWindow"] = "GUI/Prefabs/TopWindow/54.TopWindow";
        this["ItemList - Filter"] = "GUI/Prefabs/TopWindow/ItemList - Filter";
        this["NameRating - Item"] = "GUI/Prefabs/TopWindow/NameRating - Item";
        this["OtherRating - Item"] = "GUI/Prefabs/TopWindow/OtherRating - Item";
        this["TopClans - CurrentItem"] = "GUI/Prefabs/TopWindow/TopClans - CurrentItem";
        this["TopClans - Item"] = "GUI/Prefabs/TopWindow/TopClans - Item";
        this["TopPlayers - CurrentItem"] = "GUI/Prefabs/TopWindow/TopPlayers - CurrentItem";
        this["TopPlayers - Item"] = "GUI/Prefabs/TopWindow/TopPlayers - Item";
        // Troops disband popup, then tutorial overlay prefabs in GUI/Prefabs/Tutorial.
        this["TroopsDisbandPopup"] = "GUI/Prefabs/TroopsDisbandPopup/TroopsDisbandPopup";
        this["TutorialArrowView"] = "GUI/Prefabs/Tutorial/TutorialArrowView";
        this["TutorialBlocker"] = "GUI/Prefabs/Tutorial/TutorialBlocker";
        this["TutorialCharacterInfoView"] = "GUI/Prefabs/Tutorial/TutorialCharacterInfoView";
        this["TutorialCircleView"] = "GUI/Prefabs/Tutorial/TutorialCircleView";
        this["TutorialElementsView"] = "GUI/Prefabs/Tutorial/TutorialElementsView";
        this["TutorialSlideArrowView"] = "GUI/Prefabs/Tutorial/TutorialSlideArrowView";
        // VIP windows use prefix 21. "ScrollItem SilverVIP" and "ScrollItem GoldVIP" have a space
        // and no hyphen, unlike most scroll item keys.
        this["21.VIPSilverWindow"] = "GUI/Prefabs/VIPSilver_Gold_Windows/21.VIPSilverWindow";
        this["ScrollItem - GoldBonusVip"] = "GUI/Prefabs/VIPSilver_Gold_Windows/ScrollItem - GoldBonusVip";
        this["ScrollItem SilverVIP"] = "GUI/Prefabs/VIPSilver_Gold_Windows/ScrollItem SilverVIP";
        this["21.VIPGoldWindow"] = "GUI/Prefabs/VIPSilver_Gold_Windows/VIPGoldWindow/21.VIPGoldWindow";
        this["ScrollItem GoldVIP"] = "GUI/Prefabs/VIPSilver_Gold_Windows/VIPGoldWindow/ScrollItem GoldVIP";
        // Preloader and island info prefabs sit outside GUI/Prefabs.
        this["Preloader - ThePirates"] = "GUI/Preloader/Prefab/Preloader - ThePirates";
        this["island_info_window"] = "GUI/UIIsland/island_info_window";
        // Level-up visual effects sit under GUI/VFX, grouped by the popup they belong to;
        // "CircleGlowFX-idle" and "CircleGlowFX" are separate keys.
        this["RewardFX"] = "GUI/VFX/IncreasingHeroLevelPopup/Prefab/RewardFX";
        this["Spin-spark-FX"] = "GUI/VFX/IncreasingHeroLevelPopup/Prefab/Spin-spark-FX";
        this["CircleGlowFX-idle"] = "GUI/VFX/IncreasingVIPLevelPopup/Prefabs/CircleGlowFX-idle";
        this["CircleGlowFX"] = "GUI/VFX/IncreasingVIPLevelPopup/Prefabs/CircleGlowFX";
        this["Line-glow-FX01"] = "GUI/VFX/IncreasingVIPLevelPopup/Prefabs/Line-glow-FX01";
        this["Line-Idle-FX01"] = "GUI/VFX/IncreasingVIPLevelPopup/Prefabs/Line-Idle-FX01";
        // Research tree effects sit in a folder named "Item - ResearchTree", with spaces and a
        // hyphen.
        this["ResearchTree-Complete-FX"] = "GUI/VFX/Item - ResearchTree/Prefabs/ResearchTree-Complete-FX";
        this["ResearchTree-Progress-FX"] = "GUI/VFX/Item - ResearchTree/Prefabs/ResearchTree-Progress-FX";
        this["ResearchTree-Selected-FX"] = "GUI/VFX/Item - ResearchTree/Prefabs/ResearchTree-Selected-FX";
        // Ship ripple effect under GUI/VFX/Ship.
        this["Ship - RippleFX"] = "GUI/VFX/Ship/Prefab/Ship - RippleFX";
        // Location prefabs: the self view and its crow group share a Prefabs folder.
        this["CrowGroup"] = "Locations/location_self_view/Prefabs/CrowGroup";
        this["location_self_view"] = "Locations/location_self_view/Prefabs/location_self_view";
        // Seven zone prefabs, zone_01 to zone_07, with two-digit numbering.
        this["zone_01"] = "Locations/zone/zone_01";
        this["zone_02"] = "Locations/zone/zone_02";
        this["zone_03"] = "Locations/zone/zone_03";
        this["zone_04"] = "Locations/zone/zone_04";
        this["zone_05"] = "Locations/zone/zone_05";
        this["zone_06"] = "Locations/zone/zone_06";
        this["zone_07"] = "Locations/zone/zone_07";
        // Unit prefabs begin here. Bersrek, bigbro and fatman each have four levels with
        // three-digit numbering: level 2 gives "unit_bigbro_002".
        this["unit_bersrek_001"] = "Units/unit_bersrek/unit_bersrek_001/Prefab/unit_bersrek_001";
        this["unit_bersrek_002"] = "Units/unit_bersrek/unit_bersrek_002/Prefab/unit_bersrek_002";
        this["unit_bersrek_003"] = "Units/unit_bersrek/unit_bersrek_003/Prefab/unit_bersrek_003";
        this["unit_bersrek_004"] = "Units/unit_bersrek/unit_bersrek_004/Prefab/unit_bersrek_004";
        this["unit_bigbro_001"] = "Units/unit_bigbro/unit_bigbro_001/Prefab/unit_bigbro_001";
        this["unit_bigbro_002"] = "Units/unit_bigbro/unit_bigbro_002/Prefab/unit_bigbro_002";
        this["unit_bigbro_003"] = "Units/unit_bigbro/unit_bigbro_003/Prefab/unit_bigbro_003";
        this["unit_bigbro_004"] = "Units/unit_bigbro/unit_bigbro_004/Prefab/unit_bigbro_004";
        this["unit_fatman_001"] = "Units/unit_fatman/unit_fatman_001/Prefab/unit_fatman_001";
        this["unit_fatman_002"] = "Units/unit_fatman/unit_fatman_002/Prefab/unit_fatman_002";
        this["unit_fatman_003"] = "Units/unit_fatman/unit_fatman_003/Prefab/unit_fatman_003";
        this["unit_fatman_004"] = "Units/unit_fatman/unit_fatman_004/Prefab/unit_fatman_004";
        // Fighter_v2 levels use two digits, unit_fighter_v2_01 to _04, unlike the three-digit
        // units above. A key built with "D3" from level 1 gives "unit_fighter_v2_001", which has
        // no entry.
        this["unit_fighter_v2_01"] = "Units/unit_fighter_v2/unit_fighter_v2_01/Prefab/unit_fighter_v2_01";
        this["unit_fighter_v2_02"] = "Units/unit_fighter_v2/unit_fighter_v2_02/Prefab/unit_fighter_v2_02";
        this["unit_fighter_v2_03"] = "Units/unit_fighter_v2/unit_fighter_v2_03/Prefab/unit_fighter_v2_03";
        this["unit_fighter_v2_04"] = "Units/unit_fighter_v2/unit_fighter_v2_04/Prefab/unit_fighter_v2_04";
        // The hero glow sits in a Hero_Glow folder inside the hero unit folder, next to its Prefab
        // folder.
        this["hero_glow_select"] = "Units/unit_hero_01/unit_hero_01/Hero_Glow/hero_glow_select";
        this["unit_hero_01"] = "Units/unit_hero_01/unit_hero_01/Prefab/unit_hero_01";
        // Minions are distinguished by colour, green and orange, rather than by level.
        this["unit_minion_green"] = "Units/unit_minion/unit_minion_green/Prefab/unit_minion_green";
        this["unit_minion_orange"] = "Units/unit_minion/unit_minion_orange/Prefab/unit_minion_orange";
        // One princess prefab, with its folder name repeated twice in the path.
        this["unit_princess_02"] = "Units/unit_princess_02/unit_princess_02/Prefab/unit_princess_02";
        // Shaman levels 001 to 004, three-digit numbering.
        this["unit_shaman_001"] = "Units/unit_shaman/unit_shaman_001/Prefab/unit_shaman_001";
        this["unit_shaman_002"] = "Units/unit_shaman/unit_shaman_002/Prefab/unit_shaman_002";
        this["unit_shaman_003"] = "Units/unit_shaman/unit_shaman_003/Prefab/unit_shaman_003";
        this["unit_shaman_004"] = "Units/unit_shaman/unit_shaman_004/Prefab/unit_shaman_004";
        // Shooter levels use two digits, 01 to 04, like fighter_v2.
        this["unit_shooter_01"] = "Units/unit_shooter/unit_shooter_01/Prefab/unit_shooter_01";
        this["unit_shooter_02"] = "Units/unit_shooter/unit_shooter_02/Prefab/unit_shooter_02";
        this["unit_shooter_03"] = "Units/unit_shooter/unit_shooter_03/Prefab/unit_shooter_03";
        this["unit_shooter_04"] = "Units/unit_shooter/unit_shooter_04/Prefab/unit_shooter_04";
        // Three map prefabs with bare names and no folder, like the first two entries of the
        // table.
        this["MapArchipelago"] = "MapArchipelago";
        this["MapSelectedCell"] = "MapSelectedCell";
        this["MapWorld"] = "MapWorld";
        // Ship motion arrows in five colours: blue, green, grey, orange and red.
        this["arrow_ship_motion_blue"] = "ArrowShipMotion/arrow_ship_motion_blue";
        this["arrow_ship_motion_green"] = "ArrowShipMotion/arrow_ship_motion_green";
        this["arrow_ship_motion_grey"] = "ArrowShipMotion/arrow_ship_motion_grey";
        this["arrow_ship_motion_orange"] = "ArrowShipMotion/arrow_ship_motion_orange";
        this["arrow_ship_motion_red"] = "ArrowShipMotion/arrow_ship_motion_red";
        // Player bases are listed as 01, 02, 03 and then odd numbers 05 to 21, twelve entries.
        // Numbers such as 04 or 06 have no entry, so "player_base_04" throws from the indexer.
        this["player_base_01"] = "Bases/player_base_01";
        this["player_base_02"] = "Bases/player_base_02";
        this["player_base_03"] = "Bases/player_base_03";
        this["player_base_05"] = "Bases/player_base_05";
        this["player_base_07"] = "Bases/player_base_07";
        this["player_base_09"] = "Bases/player_base_09";
        this["player_base_11"] = "Bases/player_base_11";
        this["player_base_13"] = "Bases/player_base_13";
        this["player_base_15"] = "Bases/player_base_15";
        this["player_base_17"] = "Bases/player_base_17";
        this["player_base_19"] = "Bases/player_base_19";
        this["player_base_21"] = "Bases/player_base_21";
        // Base skins 01, 02, 03, 05 and 06; "base_skin_04" has no entry.
        this["base_skin_01"] = "Bases_Skins/base_skin_01";
        this["base_skin_02"] = "Bases_Skins/base_skin_02";
        this["base_skin_03"] = "Bases_Skins/base_skin_03";
        this["base_skin_05"] = "Bases_Skins/base_skin_05";
        this["base_skin_06"] = "Bases_Skins/base_skin_06";
        // Deposits come in six resources, crystals, food, gold, iron, rock and wood, each with
        // levels lvl01 to lvl06, thirty-six keys. Food at level 3 is "deposit_food_lvl03"; level 7
        // has no entry.
        this["deposit_crystals_lvl01"] = "Deposits/deposit_crystals_lvl01";
        this["deposit_crystals_lvl02"] = "Deposits/deposit_crystals_lvl02";
        this["deposit_crystals_lvl03"] = "Deposits/deposit_crystals_lvl03";
        this["deposit_crystals_lvl04"] = "Deposits/deposit_crystals_lvl04";
        this["deposit_crystals_lvl05"] = "Deposits/deposit_crystals_lvl05";
        this["deposit_crystals_lvl06"] = "Deposits/deposit_crystals_lvl06";
        this["deposit_food_lvl01"] = "Deposits/deposit_food_lvl01";
        this["deposit_food_lvl02"] = "Deposits/deposit_food_lvl02";
        this["deposit_food_lvl03"] = "Deposits/deposit_food_lvl03";
        this["deposit_food_lvl04"] = "Deposits/deposit_food_lvl04";
        this["deposit_food_lvl05"] = "Deposits/deposit_food_lvl05";
        this["deposit_food_lvl06"] = "Deposits/deposit_food_lvl06";
        this["deposit_gold_lvl01"] = "Deposits/deposit_gold_lvl01";
        this["deposit_gold_lvl02"] = "Deposits/deposit_gold_lvl02";
        this["deposit_gold_lvl03"] = "Deposits/deposit_gold_lvl03";
        this["deposit_gold_lvl04"] = "Deposits/deposit_gold_lvl04";
        this["deposit_gold_lvl05"] = "Deposits/deposit_gold_lvl05";
        this["deposit_gold_lvl06"] = "Deposits/deposit_gold_lvl06";
        this["deposit_iron_lvl01"] = "Deposits/deposit_iron_lvl01";
        this["deposit_iron_lvl02"] = "Deposits/deposit_iron_lvl02";
        this["deposit_iron_lvl03"] = "Deposits/deposit_iron_lvl03";
        this["deposit_iron_lvl04"] = "Deposits/deposit_iron_lvl04";
        this["deposit_iron_lvl05"] = "Deposits/deposit_iron_lvl05";
        this["deposit_iron_lvl06"] = "Deposits/deposit_iron_lvl06";
        this["deposit_rock_lvl01"] = "Deposits/deposit_rock_lvl01";
        this["deposit_rock_lvl02"] = "Deposits/deposit_rock_lvl02";
        this["deposit_rock_lvl03"] = "Deposits/deposit_rock_lvl03";
        this["deposit_rock_lvl04"] = "Deposits/deposit_rock_lvl04";
        this["deposit_rock_lvl05"] = "Deposits/deposit_rock_lvl05";
        this["deposit_rock_lvl06"] = "Deposits/deposit_rock_lvl06";
        this["deposit_wood_lvl01"] = "Deposits/deposit_wood_lvl01";
        this["deposit_wood_lvl02"] = "Deposits/deposit_wood_lvl02";
        this["deposit_wood_lvl03"] = "Deposits/deposit_wood_lvl03";
        this["deposit_wood_lvl04"] = "Deposits/deposit_wood_lvl04";
        this["deposit_wood_lvl05"] = "Deposits/deposit_wood_lvl05";
        this["deposit_wood_lvl06"] = "Deposits/deposit_wood_lvl06";
        // A default deposit prefab sits in a Default subfolder; it is an ordinary entry, and a
        // failed lookup does not fall back to it.
        this["DepositDefault"] = "Deposits/Default/DepositDefault";
        // Map landmarks in five colours: blue, green, red, violet and yellow.
        this["map_landmark_blue"] = "Landmark/map_landmark_blue";
        this["map_landmark_green"] = "Landmark/map_landmark_green";
        this["map_landmark_red"] = "Landmark/map_landmark_red";
        this["map_landmark_violet"] = "Landmark/map_landmark_violet";
        this["map_landmark_yellow"] = "Landmark/map_landmark_yellow";
        // Six monster kinds: crab, fish, golem, kraken, ship and skeleton.
        this["monster_crab"] = "Monsters/monster_crab";
        this["monster_fish"] = "Monsters/monster_fish";
        this["monster_golem"] = "Monsters/monster_golem";
        this["monster_kraken"] = "Monsters/monster_kraken";
        this["monster_ship"] = "Monsters/monster_ship";
        this["monster_skeleton"] = "Monsters/monster_skeleton";
        // Home versions of the same six monsters, in a separate Monsters_Home folder with a
        // "monster_home_" key prefix.
        this["monster_home_crab"] = "Monsters_Home/monster_home_crab";
        this["monster_home_fish"] = "Monsters_Home/monster_home_fish";
        this["monster_home_golem"] = "Monsters_Home/monster_home_golem";
        this["monster_home_kraken"] = "Monsters_Home/monster_home_kraken";
        this["monster_home_ship"] = "Monsters_Home/monster_home_ship";
        this["monster_home_skeleton"] = "Monsters_Home/monster_home_skeleton";
        // One shield effect under ShieldEffects/Prefab.
        this["active_shield_green_low"] = "ShieldEffects/Prefab/active_shield_green_low";
        // Four ship prefabs; "ship_hero_with_troops" and "ship_hero_with_troops_02" are separate
        // keys.
        this["ship_hero"] = "Ships/ship_hero";
        this["ship_hero_with_troops"] = "Ships/ship_hero_with_troops";
        this["ship_hero_with_troops_02"] = "Ships/ship_hero_with_troops_02";
        this["ship_transfer_resources"] = "Ships/ship_transfer_resources";
        // Four map bubble prefabs under a UI folder, which is separate from the GUI root used
        // above.
        this["DepositBubble"] = "UI/DepositBubble";
        this["InfoArchipelagoBubble"] = "UI/InfoArchipelagoBubble";
        this["NpcBubble"] = "UI/NpcBubble";
        this["PlayerBaseBubble"] = "UI/PlayerBaseBubble";
        // Forty island prefabs, Island_1 to Island_40, listed in ordinal string order, so
        // Island_10 to Island_19 come right after Island_1. Numbers have no zero padding:
        // "Island_7" resolves and "Island_07" does not.
        this["Island_1"] = "World/Prefabs/Island_1";
        this["Island_10"] = "World/Prefabs/Island_10";
        this["Island_11"] = "World/Prefabs/Island_11";
        this["Island_12"] = "World/Prefabs/Island_12";
        this["Island_13"] = "World/Prefabs/Island_13";
        this["Island_14"] = "World/Prefabs/Island_14";
        this["Island_15"] = "World/Prefabs/Island_15";
        this["Island_16"] = "World/Prefabs/Island_16";
        this["Island_17"] = "World/Prefabs/Island_17";
        this["Island_18"] = "World/Prefabs/Island_18";
        this["Island_19"] = "World/Prefabs/Island_19";
        this["Island_2"] = "World/Prefabs/Island_2";
        this["Island_20"] = "World/Prefabs/Island_20";
        this["Island_21"] = "World/Prefabs/Island_21";
        this["Island_22"] = "World/Prefabs/Island_22";
        this["Island_23"] = "World/Prefabs/Island_23";
        this["Island_24"] = "World/Prefabs/Island_24";
        this["Island_25"] = "World/Prefabs/Island_25";
        this["Island_26"] = "World/Prefabs/Island_26";
        this["Island_27"] = "World/Prefabs/Island_27";
        this["Island_28"] = "World/Prefabs/Island_28";
        this["Island_29"] = "World/Prefabs/Island_29";
        this["Island_3"] = "World/Prefabs/Island_3";
        this["Island_30"] = "World/Prefabs/Island_30";
        this["Island_31"] = "World/Prefabs/Island_31";
        this["Island_32"] = "World/Prefabs/Island_32";
        this["Island_33"] = "World/Prefabs/Island_33";
        this["Island_34"] = "World/Prefabs/Island_34";
        this["Island_35"] = "World/Prefabs/Island_35";
        this["Island_36"] = "World/Prefabs/Island_36";
        this["Island_37"] = "World/Prefabs/Island_37";
        this["Island_38"] = "World/Prefabs/Island_38";
        this["Island_39"] = "World/Prefabs/Island_39";
        this["Island_4"] = "World/Prefabs/Island_4";
        this["Island_40"] = "World/Prefabs/Island_40";
        this["Island_5"] = "World/Prefabs/Island_5";
        this["Island_6"] = "World/Prefabs/Island_6";
        this["Island_7"] = "World/Prefabs/Island_7";
        this["Island_8"] = "World/Prefabs/Island_8";
        // Last of the 1064 assignments, which is the count the constructor passes as capacity.
        this["Island_9"] = "World/Prefabs/Island_9";
	}
}
