/*
 * Deserializes JSON arrays with JsonFx into record arrays, parses them into the building and unit
 * record maps, and checks lookups by id, by level and by type. Level lists are indexed from zero,
 * so MaxLevel is one less than the number of entries. For example, the cannon's three entries give
 * MaxLevel 2, and GetLevel(2) is the third entry with 520 hitpoints. A level past MaxLevel gives
 * null.
 */
using JsonFx;
using Pirates.Records;
using Xunit;

namespace Pirates.Tests.Managers
{
	/// <summary>Building and unit records read as the client reads the server's initialization packet, looked up by id and level.</summary>
	public class RecordTests
	{
		// The building and unit sections of the server's initialization packet.
		private const string Buildings = @"[
			{ ""id"": 5, ""type"": 9, ""name"": ""cannon"", ""size"": { ""width"": 3, ""height"": 3 },
			  ""levels"": [ { ""hitpoints"": 0 }, { ""hitpoints"": 400, ""damage"": 20 }, { ""hitpoints"": 520, ""damage"": 26 } ] },
			{ ""id"": 6, ""type"": 11, ""name"": ""wall"", ""size"": { ""width"": 1, ""height"": 1 }, ""levels"": [ { ""hitpoints"": 0 } ] }
		]";

		private const string Units = @"[
			{ ""id"": 3, ""type"": 1, ""trainPosition"": 2, ""levels"": [ { ""name"": ""pirate_0"" }, { ""name"": ""pirate_1"", ""hitpoints"": 45 } ] },
			{ ""id"": 17, ""type"": 17, ""levels"": [ { ""name"": ""captain"" } ] }
		]";

		[Fact]
		public void BuildingRecordsByIdAndLevel()
		{
			var map = new BuildingRecordMap();
			map.Parse(JsonReader.Deserialize<BuildingRecord[]>(Buildings));

			var cannon = map.GetBuildingRecord(5);
			Assert.Equal("cannon", cannon.name);
			Assert.Equal(2, cannon.MaxLevel);
			Assert.Equal(520, cannon.GetLevel(2).hitpoints);
			Assert.Null(cannon.GetLevel(3));
			Assert.Equal(12, cannon.FightHalfSize);
			// Only the wall has type 11, so GetBuildingRecords(11) holds exactly that record, the
			// same instance that GetBuildingRecord(6) returns.
			Assert.Same(map.GetBuildingRecord(6), Assert.Single(map.GetBuildingRecords(11)));
			// An id absent from the parsed array gives null rather than an exception.
			Assert.Null(map.GetBuildingRecord(7));
		}

		[Fact]
		public void UnitRecordsByIdAndLevel()
		{
			var map = new UnitRecordMap();
			map.Parse(JsonReader.Deserialize<UnitRecord[]>(Units));

			var pirate = map.GetById(3);
			Assert.Equal(1, pirate.MaxLevel);
			Assert.Equal(45, pirate.GetLevelInfo(1).hitpoints);
			// The pirate has two entries, so level 1 is its last, and level 2 is null.
			Assert.Null(pirate.GetLevelInfo(2));
			Assert.False(pirate.IsHero);
			// Of the two parsed units, GetHero returns the record with id 17, while the pirate
			// reports IsHero false.
			Assert.Same(map.GetById(17), map.GetHero());
			Assert.Null(map.GetById(4));
		}
	}
}
