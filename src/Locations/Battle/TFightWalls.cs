/*
 * Registry of a fight's walls. Add gives each wall a FightObjectId from FAllWalls, which keeps
 * every wall for disposal. The wall is then placed under that id in FWalls, the live list, and in
 * FWallsByIDs under a key packed from its geodata cell. Add does not put walls in FWallsModified.
 * RemoveDestroyed takes walls marked NeedRemove out of the live structures and calls their
 * OnRemove. Lookups by cell go through the packed key.
 */
using System;
using System.Collections.Generic;

using Pirates.Types;
using UnityEngine;

using Pirates;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightWalls : IDisposable
    {
        private TFightActorsList<TFightWallBase> FWalls;
        private TFightActorsList<TFightWallBase> FWallsModified;
        private TFightActorsList<TFightWallBase> FAllWalls;
        private Dictionary<int, TFightWallBase> FWallsByIDs;
        
        public TFightWalls()
        {
            FWalls = new TFightActorsList<TFightWallBase>();
            FWallsModified = new TFightActorsList<TFightWallBase>();
            FAllWalls = new TFightActorsList<TFightWallBase>();
            FWallsByIDs = new Dictionary<int, TFightWallBase>();
        }

        public TFightActorsList<TFightWallBase> AllWalls
        {
            get { return FAllWalls; }
        }

        /// <summary>
        /// The index is a packed cell key, not a list position. A missing key returns null.
        /// </summary>
        public TFightWallBase this[int AIndex]
        {
            get { return GetWall(AIndex);}
        }

        /// <summary>
        /// Reads the live list FWalls rather than FAllWalls.
        /// </summary>
        public int Count
        {
            get { return FWalls.Count; }
        }
        
        /// <summary>
        /// Dictionary.Add throws if two walls share a cell key.
        /// </summary>
        public void Add(TFightWallBase AFightWall)
        {
            AFightWall.FightObjectId = FAllWalls.Add(AFightWall);
            FWalls.Add(AFightWall.FightObjectId, AFightWall);
            FWallsByIDs.Add(GetWallID(AFightWall.GeodataCoords), AFightWall);
        }

        public void RemoveDestroyed()
        {
            // Walks the live list by its inclusive index range. The index equals the FightObjectId
            // used when the wall was added.
            for (int i = FWalls.StartIndex; i <= FWalls.EndIndex; i++)
            {
                var AWall = FWalls[i];
                if (AWall != null)
                {
                    if (AWall.NeedRemove)
                    {
                        FWalls.Remove(i);
                        FWallsModified.Remove(i);
                        FWallsByIDs.Remove(GetWallID(AWall.Coords));
                        // OnRemove runs only after the wall has left every lookup.
                        AWall.OnRemove();
                    }
                }
            }
            
        }

        public void AddDamages()
        {
            FWallsModified.AddDamages();
        }

        public void AddStepHash(FightHash hash, int step)
        {
            FWalls.AddStepHash(hash, step);
        }

        /// <summary>
        /// y goes into the high bits above 8 bits of x. For example, (3,5) gives 5×256+3 = 1283.
        /// Keys stay distinct while x is below 256.
        /// </summary>
        private int GetWallID(int AX, int AY)
        {
            return AY << 8 | AX;
        }

        private int GetWallID(Point aPoint)
        {
            return GetWallID(aPoint.x, aPoint.y);
        }

        private TFightWallBase GetWall(int AIndex)
        {
            TFightWallBase AWall;
            FWallsByIDs.TryGetValue(AIndex, out AWall);
            return AWall;
        }

        public bool ContainsKey(int key)
        {
            return FWallsByIDs.ContainsKey(key);
        }

        /// <summary>
        /// Returns false, with AWall null, when no wall is stored at that cell.
        /// </summary>
        public bool TryGetWall(int AX, int AY, out TFightWallBase AWall)
        {
            AWall = GetWall(GetWallID(AX, AY));
            return AWall != null;
        }

        public bool TryGetWall(Point aPoint, out TFightWallBase AWall)
        {
            AWall = GetWall(GetWallID(aPoint));
            return AWall != null;
        }

        public void Dispose()
        {
            // Disposes every wall ever added, including walls already removed by RemoveDestroyed.
            for (int i = FAllWalls.StartIndex; i <= FAllWalls.EndIndex; i++)
            {
                var AWall = FAllWalls[i];
                if (AWall != null)
                {
                    AWall.Dispose();
                }
            }

            FWalls.Dispose();
            FWallsModified.Dispose();
            FAllWalls.Dispose();
            FWallsByIDs.Clear();

            FWalls = null;
            FWallsModified = null;
            FAllWalls = null;
            FWallsByIDs = null;
        }
    }
}
