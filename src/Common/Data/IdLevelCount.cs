/*
 * Id, level and count entry whose sort order comes from unit design records, looked up through an
 * injected design data source, so injection must happen before any comparison.
 */
using System;
using Pirates.Records;
using Injection;

namespace Common.Data
{
	public class IdLevelCount : IComparable<IdLevelCount>
	{
        [Inject]
        DesignData _designData;

        public int id;

        public int level;

        public int count;

        public IdLevelCount()
        {
            
        }

        /// <summary>
        /// Heroes sort before non-heroes, and heroes sort among themselves by id. Other units sort
        /// by building id, then by train position. If either id has no record, the pair counts as
        /// equal.
        /// </summary>
        public int CompareTo(IdLevelCount obj)
        {
            UnitRecord record1 = _designData.UnitRecordMap.GetById(id);
            UnitRecord record2 = _designData.UnitRecordMap.GetById(obj.id);
            if (record1 == null || record2 == null)
            {
                return 0;
            }
            if (record1.IsHero && record2.IsHero)
            {
                return id.CompareTo(obj.id);
            }
            if (!record1.IsHero && !record2.IsHero)
            {
                if (record1.buildingId != record2.buildingId)
                {
                    return record1.buildingId.CompareTo(record2.buildingId);
                }
                return record1.trainPosition.CompareTo(record2.trainPosition);
            }
            if (record1.IsHero && !record2.IsHero)
            {
                return -1;
            }
            if (!record1.IsHero && record2.IsHero)
            {
                return 1;
            }
            return 0;
        }
	}
}
