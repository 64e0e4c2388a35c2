/*
 * Turns a coarse path of grid squares into a detailed path of world points that moves through the
 * quarters of each square. The constructor precomputes four tables: step pairs for crossing into
 * the next square, step pairs for entering the last square and reaching a chosen quarter, single
 * steps between quarters, and the quarters in every mask. DetalizePath reads the coarse path pair
 * by pair, looks steps up by direction, current quarter and square masks, and feeds them to
 * AddPointToPath, which merges runs of equal steps into entries.
 */
using System;
using System.Collections.Generic;
using Locations.Battle;

namespace Locations.PathSearchers
{
	/// <summary>
	/// Tables are filled once in the constructor and only read afterwards; Dispose empties them,
	/// after which the lookups in DetalizePath throw.
	/// </summary>
	public class PathDetalizer : IDisposable
	{
		/// <summary>
		/// Crossing table: key built by GetKey, value packed by GetValue with up to two steps;
		/// combinations with no route get no entry.
		/// </summary>
		private Dictionary<Int32, Int32> FDetalizedSquares;
		private Dictionary<Int32, Int32> FDetalizedEndSquares;
		/// <summary>
		/// Key is (from &lt;&lt; 4) | to over quarter flags; value is (to &lt;&lt; 8) | direction,
		/// or 0 when from equals to.
		/// </summary>
		private Dictionary<Int32, Int32> FDetalizedOneSquarePath;
		/// <summary>
		/// For each byte 0..255, the quarter flags set in its low four bits, in ALL_ENTRIES order.
		/// </summary>
		private Dictionary<byte, List<byte>> FLastPathSquares;

		public PathDetalizer()
		{
			FDetalizedSquares = new Dictionary<Int32, Int32>();
			FDetalizedEndSquares = new Dictionary<Int32, Int32>();
			FDetalizedOneSquarePath = new Dictionary<Int32, Int32>();
			FLastPathSquares = new Dictionary<byte, List<byte>>();
			// Each of these calls fills only its own table, so their order does not matter.
			DetalizeSquares();
			DetalizeEndSquares();
			DetalizeOneSquarePath();
			AddLastPathSquares();
		}

		public void Dispose()
		{
			FDetalizedSquares.Clear();
			FDetalizedEndSquares.Clear();
			FDetalizedOneSquarePath.Clear();

			foreach (List<byte> list in FLastPathSquares.Values)
			{
				list.Clear();
			}
			FLastPathSquares.Clear();
		}

		/// <summary>
		/// Small squares are quarters: halving small coordinates gives the containing large square,
		/// so (5, 2) lies in (2, 1).
		/// </summary>
		private bool SmallSquareInLarge(Point ASmallSquare, Point ALargeSquare)
		{
			return ASmallSquare.x >> 1 == ALargeSquare.x && ASmallSquare.y >> 1 == ALargeSquare.y ;
		}

		/// <summary>
		/// Clamps the small square into the large square's 2×2 block, so the result is true inside
		/// the block or touching it by side or corner. Example: (3, 2) against large (2, 1) clamps
		/// to (4, 2), distance² 1, true; (2, 2) clamps to (4, 2), distance² 4, false.
		/// </summary>
		private bool SmallSquareNearLarge(Point ASmallSquare, Point ALargeSquare)
		{
			Point FTmp = new Point(
				MathHelper.EnsureRange(ASmallSquare.x, ALargeSquare.x * 2, ALargeSquare.x * 2 + 1), 
				MathHelper.EnsureRange(ASmallSquare.y, ALargeSquare.y * 2, ALargeSquare.y * 2 + 1));
			return (ASmallSquare - FTmp).SqrLength <= 2;
		}

        /// <summary>
        /// Bits 12–19 hold the direction, 8–11 the start quarter, 4–7 the start square mask and 0–3
        /// the end square mask; masks above 15 would spill into the next field.
        /// </summary>
        private int GetKey(byte ADirection, Int32 AStartPos, byte AStartMoveMask, byte AEndMoveMask)
		{
			// Индексация: (ADirection shl 12) + (AStartPos shl 8) + (AStartMoveMask shl 4) + AEndMoveMask
			return (ADirection << 12) | (AStartPos << 8) | (AStartMoveMask << 4) | AEndMoveMask;
		}

        /// <summary>
        /// Bits 0–7 hold the last step and 8–15 the quarter it lands in; with AUseFirstPoint, bits
        /// 16–23 add the first step and 24–31 the quarter after it. A found route always has a
        /// nonzero last step, so 0 means no route.
        /// </summary>
        private int GetValue(Point AMidPoint, Point AEndPoint, byte ADirection1, byte ADirection2, Boolean AUseFirstPoint)
		{
			Int32 tResult = MoveSquareEntrie.GetSquareTypeByOffset(AEndPoint) << 8 | ADirection2;
			if (AUseFirstPoint)
				tResult |= MoveSquareEntrie.GetSquareTypeByOffset(AMidPoint) << 24 | ADirection1 << 16;
			return tResult;
		}

        /// <summary>
        /// Among single steps landing in AFinalSquare on a quarter allowed by AEndMoveMask, keeps
        /// the one with the smallest squared length. A straight step (1) beats a diagonal (2), and
        /// the strict comparison keeps the first found on ties.
        /// </summary>
        private int GetDetailedPath1Step(byte AEndMoveMask, Point AStartPoint, Point AFinalSquare)
		{
			// Пробуем пройти из AStartPoint до конца в один шаг
			Int32 tResult = 0;
            Int32 FK = System.Int32.MaxValue;

			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				Point p = AStartPoint + MoveDirection.GetOffsetByDirection(d);
				if (SmallSquareInLarge(p, AFinalSquare))
				{
					if ((MoveSquareEntrie.GetSquareTypeByOffset(p) & AEndMoveMask) != 0)
					{
						if (FK > (p - AStartPoint).SqrLength)
						{
							FK = (p - AStartPoint).SqrLength;
							tResult = GetValue(new Point(0,0), p, 0, d, false);
						}
					}
				}
			}
			return tResult;
		}

        /// <summary>
        /// The first step must stay in the centre square (1, 1) on a quarter allowed by
        /// AStartMoveMask. The second must enter AFinalSquare on a quarter allowed by AEndMoveMask.
        /// The pair with the smallest summed squared length wins, the first found on ties.
        /// </summary>
        private int GetDetailedPath2Steps(byte AStartMoveMask, byte AEndMoveMask, Point AStartPoint, Point AFinalSquare)
		{
			// Пробуем пройти из AStartPoint до конца в два шага
            Int32 tResult = 0;
            Int32 FK = Int32.MaxValue;
			
			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				Point FTmp1 = AStartPoint + MoveDirection.GetOffsetByDirection(d);
				if (SmallSquareInLarge(FTmp1, new Point(1, 1)))
				{
					if ((MoveSquareEntrie.GetSquareTypeByOffset(FTmp1) & AStartMoveMask) != 0)
					{
						foreach (byte d1 in MoveDirection.ALL_DIRECTIONS)
						{
							Point FTmp2 = FTmp1 + MoveDirection.GetOffsetByDirection(d1);
							if (SmallSquareInLarge(FTmp2, AFinalSquare))
							{
								if ((MoveSquareEntrie.GetSquareTypeByOffset(FTmp2) & AEndMoveMask) != 0)
								{
									if (FK > (FTmp2 - FTmp1).SqrLength + (FTmp1 - AStartPoint).SqrLength)
									{
										FK = (FTmp2 - FTmp1).SqrLength + (FTmp1 - AStartPoint).SqrLength;
										tResult = GetValue(FTmp1, FTmp2, d, d1, true);
									}
								}
							}
						}
					}
				}
			}
            return tResult;
		}

        /// <summary>
        /// Uses a local frame: the unit's square is (1, 1), the neighbour is (1, 1) plus the
        /// direction's offset, and the start quarter is small (2, 2) plus its quarter offset. The
        /// key keeps the masks exactly as passed in.
        /// </summary>
        private void TryAddDetailedSquare(byte ADirectionFrom, byte AStartMoveMask, byte AEndMoveMask, byte AStartPos)
		{
            var FKey = GetKey(ADirectionFrom, AStartPos, AStartMoveMask, AEndMoveMask);
            // When the start quarter is not in the start mask, the first step may go to any
            // quarter.
            if ((AStartMoveMask & AStartPos) == 0)
                AStartMoveMask = MoveSquareEntrie.ALL;
            var FTmp1 = new Point(1, 1) + MoveDirection.GetOffsetByDirection(ADirectionFrom);
            var FTmp = new Point(2, 2) + MoveSquareEntrie.GetOffsetBySquareType(AStartPos);
            int FValue;
            // Example: direction UP and start UP_LEFT give start (3, 2) beside neighbour (2, 1),
            // so one step UP to (4, 2), quarter DOWN_LEFT, is tried. Start DOWN_LEFT gives (2, 2),
            // which is not adjacent, so two steps are needed. Each branch retries with every end
            // quarter allowed.
            if (SmallSquareNearLarge(FTmp, FTmp1))
            {
                FValue = GetDetailedPath1Step(AEndMoveMask, FTmp, FTmp1);
                if (FValue == 0)
                    FValue = GetDetailedPath1Step(MoveSquareEntrie.ALL, FTmp, FTmp1);
            }
            else
            {
                FValue = GetDetailedPath2Steps(AStartMoveMask, AEndMoveMask, FTmp, FTmp1);
                if (FValue == 0)
                    FValue = GetDetailedPath2Steps(AStartMoveMask, MoveSquareEntrie.ALL, FTmp, FTmp1);
            }
            if (FValue != 0)
                FDetalizedSquares.Add(FKey, FValue);
		}

		/// <summary>
		/// Covers 8 directions × 10 × 10 mask sets × 4 start quarters; every key is distinct, so
		/// Add never meets a duplicate.
		/// </summary>
		private void DetalizeSquares()
		{
			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				foreach (byte d1 in MoveSquareEntrie.AVAILABLE_ENTRIES)
				{
					foreach (byte d2 in MoveSquareEntrie.AVAILABLE_ENTRIES)
					{
						foreach (byte d3 in MoveSquareEntrie.ALL_ENTRIES)
						{
							TryAddDetailedSquare(d, d1, d2, d3);
						}
					}
				}
			}
		}

        /// <summary>
        /// Same layout as GetKey, with the target quarter in bits 4–7 in place of the start mask.
        /// </summary>
        private int GetKeyEnd(byte ADirection, Int32 AStartPos, byte AEndPos, byte AEndMoveMask)
		{
			// Индексация: (ADirection shl 12) + (AStartPos shl 8) + (AEndPos shl 4) + AEndMoveMask
			return ADirection << 12 | AStartPos << 8 | AEndPos << 4 | AEndMoveMask;
		}
		
		
        /// <summary>
        /// Takes the first direction that lands exactly on AEndPoint; returns 0 when the points are
        /// not neighbours.
        /// </summary>
        private int GetDetailedEnd1Step(Point AStartPoint, Point AEndPoint)
		{
			// Пробуем пройти 1 шаг до конечной точки
            Int32 tResult = 0;

			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				if (AStartPoint + MoveDirection.GetOffsetByDirection(d) == AEndPoint)
				{
					tResult = GetValue(new Point(0, 0), AEndPoint, 0, d, false);
					break;
				}
			}
			return tResult;
		}

        /// <summary>
        /// The first step enters AEndSquare on a quarter allowed by AEndMoveMask, and the second
        /// lands exactly on AEndPoint. The first pair found in ALL_DIRECTIONS order is kept, not
        /// the shortest.
        /// </summary>
        private int GetDetailedEnd2Steps(byte AEndMoveMask, Point AStartPoint, Point AEndPoint, Point AEndSquare)
		{
			// Пробуем пройти 2 шага до конечной точки
            Int32 tResult = 0;

			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				Point FTmp1 = AStartPoint + MoveDirection.GetOffsetByDirection(d);
				if (SmallSquareInLarge(FTmp1, AEndSquare))
				{
					if ((MoveSquareEntrie.GetSquareTypeByOffset(FTmp1) & AEndMoveMask) != 0)
					{
						foreach (byte d1 in MoveDirection.ALL_DIRECTIONS)
						{
							if (FTmp1 + MoveDirection.GetOffsetByDirection(d1) == AEndPoint)
							{
								tResult = GetValue(FTmp1, AEndPoint, d, d1, true);
								break;
							}
						}
					}
				}
				if (tResult != 0)
					break;
			}
			return tResult;
		}
		
        /// <summary>
        /// Uses the same local frame as TryAddDetailedSquare; only start quarters touching the end
        /// square get an entry.
        /// </summary>
        private void TryAddDetailedEndSquare(byte ADirection, byte AEndMoveMask, byte AStartPos, byte AEndPos)
		{
			var FKey = GetKeyEnd(ADirection, AStartPos, AEndPos, AEndMoveMask);
			
			Point FCenterSquare = new Point(1, 1);
			Point FEndSquare = FCenterSquare + MoveDirection.GetOffsetByDirection(ADirection);
			Point FStartPoint = FCenterSquare * 2 + MoveSquareEntrie.GetOffsetBySquareType(AStartPos);
			Point FEndPoint = FEndSquare * 2 + MoveSquareEntrie.GetOffsetBySquareType(AEndPos);

			if (SmallSquareNearLarge(FStartPoint, FEndSquare))
			{
				int tResult = 0;
				// A target quarter touching the start square gets one direct step. Otherwise it
				// gets a step into the end square and then one onto the target, retried with any
				// entry quarter when the mask blocks it.
				if (SmallSquareNearLarge(FEndPoint, FCenterSquare))
				{
					tResult = GetDetailedEnd1Step(FStartPoint, FEndPoint);
				}
				else
				{
					tResult = GetDetailedEnd2Steps(AEndMoveMask, FStartPoint, FEndPoint, FEndSquare);
					if (tResult == 0)
						tResult = GetDetailedEnd2Steps(MoveSquareEntrie.ALL, FStartPoint, FEndPoint, FEndSquare);
				}
				if (tResult != 0)
					FDetalizedEndSquares.Add(FKey, tResult);
			}
		}

		
		private void DetalizeEndSquares()
		{
			foreach (byte d in MoveDirection.ALL_DIRECTIONS)
			{
				foreach (byte d1 in MoveSquareEntrie.AVAILABLE_ENTRIES)
				{
					foreach (byte d2 in MoveSquareEntrie.ALL_ENTRIES)
					{
						foreach (byte d3 in MoveSquareEntrie.ALL_ENTRIES)
						{
							TryAddDetailedEndSquare(d, d1, d2, d3);
						}
					}
				}
			}
		}
		

		/// <summary>
		/// All four quarters of a 2×2 block touch, so every pair of different quarters finds a
		/// direction; DOWN_LEFT (0, 0) to UP_RIGHT (1, 1) stores (2 &lt;&lt; 8) | UP_RIGHT.
		/// </summary>
		private void DetalizeOneSquarePath()
		{
			foreach (byte d in MoveSquareEntrie.ALL_ENTRIES)
			{
				foreach (byte d1 in MoveSquareEntrie.ALL_ENTRIES)
				{
					var FKey = d << 4 | d1;
					
					Int32 FValue = 0;
					if (d1 != d)
					{
						Point FRes1 = MoveSquareEntrie.GetOffsetBySquareType(d);
						Point FRes2 = MoveSquareEntrie.GetOffsetBySquareType(d1);
						foreach (byte d2 in MoveDirection.ALL_DIRECTIONS)
						{
							if (FRes1 + MoveDirection.GetOffsetByDirection(d2) == FRes2)
							{
								FValue = d1 << 8 | d2;
								break;
							}
						}
					}
					
					FDetalizedOneSquarePath.Add(FKey, FValue);
				}
			}
		}

		private void AddLastPathSquares()
		{
			Byte[] a300Bytes = new Byte[256];
			for (int i = 0; i <= 255; ++i)
			{
				a300Bytes[i] = Convert.ToByte(i);
			}

			// Only the low four bits matter, so 17 and 1 both list only UP_LEFT.
			foreach (Byte FValue in a300Bytes)
			{
				List<Byte> FList;
				if (!FLastPathSquares.TryGetValue(FValue, out FList))
				{
					FList = new List<byte>();
					FLastPathSquares.Add(FValue, FList);
				}

				foreach (byte d in MoveSquareEntrie.ALL_ENTRIES)
				{
					if ((FValue & d) != 0)
						FList.Add(d);
				}
			}
		}



		private byte GetLastEntryPointType(int AMask, Random ARandom)
		{
			// Выбираю последнюю точку пути
			List<Byte> FList;
			// The cast keeps the low byte. A mask without quarter bits gives 0; otherwise a
			// quarter is drawn uniformly from the precomputed list.
			if (!FLastPathSquares.TryGetValue((Byte)AMask, out FList) || FList.Count == 0)
				return 0;

			return FList[ARandom.Next(FList.Count)];
		}


		/// <summary>
		/// Moves half a large square, 4 units or one quarter, along each axis of the direction.
		/// Unary minus binds before &gt;&gt;, and −8 &gt;&gt; 1 is −4 because the shift is
		/// arithmetic.
		/// </summary>
		private static Point GetOffset(byte direction)
		{
			switch (direction)
			{
				case MoveDirection.UP: return new Point(PathSearchConstants.SquareSize >> 1, 0);
				case MoveDirection.DOWN: return new Point(-PathSearchConstants.SquareSize >> 1, 0);
				case MoveDirection.LEFT: return new Point(0, -PathSearchConstants.SquareSize >> 1);
				case MoveDirection.RIGHT: return new Point(0, PathSearchConstants.SquareSize >> 1);
				case MoveDirection.UP_LEFT: return new Point(PathSearchConstants.SquareSize >> 1, -PathSearchConstants.SquareSize >> 1);
				case MoveDirection.UP_RIGHT: return new Point(PathSearchConstants.SquareSize >> 1, PathSearchConstants.SquareSize >> 1);
				case MoveDirection.DOWN_LEFT: return new Point(-PathSearchConstants.SquareSize >> 1, -PathSearchConstants.SquareSize >> 1);
				case MoveDirection.DOWN_RIGHT: return new Point(-PathSearchConstants.SquareSize >> 1, PathSearchConstants.SquareSize >> 1);
			}

			return new Point();
		}

		private static Point GetRandomOffsetInSmallSquare(Point point, Random random)
		{
			Point result = new Point();
			// Clearing the two low bits snaps to the quarter's origin, then 0..3 is added per
			// axis; x = 13 gives 12 plus 0..3.
			result.x = (point.x & 0xFFFC) + random.Next(PathSearchConstants.SquareSize >> 1);
			result.y = (point.y & 0xFFFC) + random.Next(PathSearchConstants.SquareSize >> 1);
			return result;
		}

		/// <summary>
		/// Moves half a square in the direction, then clamps into the current quarter, reaching the
		/// edge or corner facing that way: (13, 6) with UP_RIGHT moves to (17, 10) and clamps to
		/// (15, 7).
		/// </summary>
		private static Point GetFirstPointForDiagonal(Point coords, byte direction)
		{
			Point offsetPoint = GetOffset(direction);
			Point result = new Point();
			result.x = coords.x & 0xFFFC;
			result.y = coords.y & 0xFFFC;
			result.x = MathHelper.EnsureRange(coords.x + offsetPoint.x, result.x, result.x + ((PathSearchConstants.SquareSize >> 1) - 1));
			result.y = MathHelper.EnsureRange(coords.y + offsetPoint.y, result.y, result.y + ((PathSearchConstants.SquareSize >> 1) - 1));
			return result;
		}

		//Добавление точки в путь с контролем количества совпадающих направлений
		private static void AddPointToPath(UnitPath unitPath, ref byte oldDirection, byte direction, ref Point coords, ref Int32 moveCount, Random random)
		{
			// Equal consecutive steps are only counted; movement is applied when the direction
			// changes. Each counted step is one quarter, so three UP steps later move x by 3 × 4 =
			// 12.
			if (oldDirection == direction)
			{
				moveCount++;
				return;
			}

			// On the first call, a diagonal start records the current point and moves to the
			// corner facing the move; a straight start records nothing yet.
			if (oldDirection == 0)
			{
				if (MoveDirection.IsDiagonal(direction))
				{
					unitPath.AddEntry(coords, MoveDirection.NONE);
					coords = GetFirstPointForDiagonal(coords, direction);
				}
				
				oldDirection = direction;
				moveCount = 1;
				return;
			}

			// The entry is written where the finished run began, tagged with the new direction;
			// coords then advance over the whole run.
			unitPath.AddEntry(coords, direction);
			Point offsetPoint = GetOffset(oldDirection);
			coords = coords + offsetPoint * moveCount;

			// After a diagonal run, offsetPoint becomes the unit diagonal (±1, ±1), so the point
			// can be pulled back along it.
			if (MoveDirection.IsDiagonal(oldDirection))
			{
				offsetPoint.x = Math.Sign(offsetPoint.x);
				offsetPoint.y = Math.Sign(offsetPoint.y);

				// NONE ends the path: step back 3 units into the reached quarter, record that
				// point, then record a random point inside the quarter.
				if (direction == MoveDirection.NONE)
				{
					coords = coords - offsetPoint*((PathSearchConstants.SquareSize >> 1) - 1);
					unitPath.AddEntry(coords, oldDirection);
					coords = GetRandomOffsetInSmallSquare(coords, random);
					unitPath.AddEntry(coords, direction);
				}
				else
				{
					// Otherwise pull back 0..3 units along the diagonal before the next run
					// starts.
					coords = coords - offsetPoint*random.Next(PathSearchConstants.SquareSize >> 1);
				}
			}
			else
			{
				// After a straight run, ending picks a random point in the quarter; a new
				// direction moves to the edge that faces it.
				if (direction == MoveDirection.NONE)
				{
					coords = GetRandomOffsetInSmallSquare(coords, random);
					unitPath.AddEntry(coords, direction);
				}
				else
				{
					coords = GetFirstPointForDiagonal(coords, direction);
				}
			}

			oldDirection = direction;
			moveCount = 1;
		}

		public byte GetDetailedPointType(Point point)
		{
			// Shifting by 2 turns world units into quarter coordinates, whose parity gives the
			// quarter type.
			return MoveSquareEntrie.GetSquareTypeByOffset(new Point(point.x >> 2, point.y >> 2));
		}


		/// <summary>
		/// unitPath must hold a first point on entry; that point is the start, and the list is then
		/// cleared and rebuilt. notDetailedPath is walked along Next, taking each entry's Direction
		/// as the step into the following square. moveSquaresMask gives each square's allowed
		/// quarters.
		/// </summary>
		public void DetalizePath(int unitId, Random random, TByteMatrix moveSquaresMask, byte lastSquareEntries, UnitPath notDetailedPath, UnitPath unitPath)
		{
			Point FLastPoint = unitPath.First.Coords;
			byte FEndPointType = GetDetailedPointType(FLastPoint);
			unitPath.Clear();
			
			// Already on an allowed quarter of the only square, so the whole path is that one
			// point.
			if ((notDetailedPath.Count == 1) && ((lastSquareEntries & FEndPointType) != 0))
			{
				unitPath.AddEntry(FLastPoint, MoveDirection.NONE);
				return;
			}
			
			// Детализируем
			Int32 key;
			Int32 val;
			byte FLastEntryPointType;
			UnitPathEntry tmp;
			byte pOldDirection = 0;
			Int32 pMoveCount = 0;
			if (notDetailedPath.Count == 1) // Один квадрат
			{
				tmp = notDetailedPath.First;
				// The last square's mask is ANDed with lastSquareEntries. An empty result gives
				// type 0, and the current quarter is used instead, which means staying put.
				FLastEntryPointType = GetLastEntryPointType(moveSquaresMask[tmp.X, tmp.Y] & lastSquareEntries, random);
				key = FEndPointType << 4 | (FLastEntryPointType != 0 ? FLastEntryPointType : FEndPointType);
                // The Dictionary indexer throws KeyNotFoundException for a combination the table
                // does not hold.
                val = FDetalizedOneSquarePath[key];
                UInt32 FDirection = unchecked((UInt32)(val & (UInt32)MoveDirection.ALL));
                AddPointToPath(unitPath, ref pOldDirection, (byte)FDirection, ref FLastPoint, ref pMoveCount, random);
				AddPointToPath(unitPath, ref pOldDirection, MoveDirection.NONE, ref FLastPoint, ref pMoveCount, random);
			}
			else
			{
				tmp = notDetailedPath.First;
				UnitPathEntry tmp1 = tmp.Next;
				do
				{
					// The key combines the step direction, the current quarter and the masks of
					// this square and the next.
					key = GetKey(tmp.Direction, FEndPointType, moveSquaresMask[tmp.X, tmp.Y], moveSquaresMask[tmp1.X, tmp1.Y]);
				    var tVal = FDetalizedSquares[key];
				    // Bits 16–23 hold the first step, which is 0 for a one-step route.
				    AddPointToPath(unitPath, ref pOldDirection, unchecked((byte)(tVal >> 16)), ref FLastPoint, ref pMoveCount, random);

					// Before the last square both steps are taken and the landing quarter becomes
					// current. At the last pair only the first step is taken, and the end table
					// finishes the move.
					if (tmp1.Next != null)
					{
						AddPointToPath(unitPath, ref pOldDirection, unchecked((byte)tVal), ref FLastPoint, ref pMoveCount, random);
						FEndPointType = unchecked((byte)(tVal >> 8));
					}
					else
					{
                        // Bits 24–31 hold the quarter after the first step; 0 marks a one-step
                        // route, so the quarter is recomputed from the current point.
                        FEndPointType = unchecked((byte)(tVal >> 24));
						if (FEndPointType == 0)
							FEndPointType = GetDetailedPointType(FLastPoint);
						break;
					}
					tmp = tmp1;
					tmp1 = tmp.Next;
				} while (true);

				// tmp is now the second-last square and tmp1 the last; the target quarter is drawn
				// from the last square's mask limited by lastSquareEntries.
				FLastEntryPointType = GetLastEntryPointType(moveSquaresMask[tmp1.X, tmp1.Y] & lastSquareEntries, random);
				key = GetKeyEnd(tmp.Direction,	FEndPointType, FLastEntryPointType, moveSquaresMask[tmp1.X, tmp1.Y]);
                val = FDetalizedEndSquares[key];

				AddPointToPath(unitPath, ref pOldDirection, unchecked((byte)(val >> 16)), ref FLastPoint, ref pMoveCount, random);
				AddPointToPath(unitPath, ref pOldDirection, unchecked((byte)val), ref FLastPoint, ref pMoveCount, random);
				// NONE flushes the pending run and places the final point inside its quarter.
				AddPointToPath(unitPath, ref pOldDirection, MoveDirection.NONE, ref FLastPoint, ref pMoveCount, random);
			}
		}
	}
}
