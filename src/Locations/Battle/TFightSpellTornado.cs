/*
 * Tornado spell that moves along a randomly generated path and deals damage on its application
 * steps. The constructor builds the whole path up front with the shared random source. The path
 * drifts outward from the start and bends more, pulling back toward the start, the farther it
 * gets. Each step, ActionsPerStep spends a movement budget walking the path, updates the spell's
 * coordinates, and hands the walked and remaining points to the tornado mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locations.Battle;
using Locations.PathSearchers;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightSpellTornado : TFightSpell
	{
		/// <summary>
		/// Percentages of the action range that mark the three zones of the path walk.
		/// </summary>
		const int Range1 = 20;
		const int Range2 = 50;
		const int Range3 = 70;
		/// <summary>
		/// Scales segment lengths to integers so diagonal moves keep precision: a diagonal costs
		/// 141 and a straight move 100.
		/// </summary>
		const int SpeedMultiplier = 100;
		
		private Locations.PathSearchers.Random _random;
		
		//after calculation
		private int _remainingDist;
		private List<Point> _path = new List<Point>();
		
		private FightTornadoSpellMediator _mediator;
		
		public TFightSpellTornado(TFightActors fightActors, FightActionRecord fightSpellInfo, TFightContext AFightInfo, Locations.PathSearchers.Random random):
			base(fightActors, fightSpellInfo, AFightInfo)
		{
			_random = random;
			SetPath();
		}
		
		/// <summary>
		/// Each random draw indexes this list, so reordering it changes the generated path.
		/// </summary>
		private static List<Point> _moveDirecions = new List<Point>(
			new []
			{
				new Point(-1, -1),
				new Point(-1, 0 ),
				new Point(-1, 1 ),                
				new Point( 0, -1),
				new Point( 0, 1 ),
				new Point( 1, -1),                
				new Point( 1, 0 ),
				new Point( 1, 1 )
			}
		);
		
		internal override void InitializeView(int objectId) {
			// Keeps the typed mediator for ActionsPerStep, so InitializeView must run before the
			// first step.
			Mediator = _mediator = MediatorFactory.Instantiate<FightTornadoSpellMediator>(this, objectId);
			SpellMediator.Range = SpellAction.range / 8f;
			Mediator.PositionF = Coords / 8f;
		}
		
		protected int SpeedPerStep { get { return SpellAction.param2; } }
		
		//не стал делать алморитм вакелир - больно много деталей да и радиус у нас всегда один
		private void AddCoords(ref Point coords, Point offset) {
			coords += offset;
			_path.Add(coords);
		}
		
		private void SetPath() {
			// Zone bounds are squared radii; for a range of 40 they are 64, 400 and 784.
			int rad1 = MathHelper.Sqr(MathHelper.Round(SpellAction.range * Range1 / 100.0f));
			int rad2 = MathHelper.Sqr(MathHelper.Round(SpellAction.range * Range2 / 100.0f));
			int rad3 = MathHelper.Sqr(MathHelper.Round(SpellAction.range * Range3 / 100.0f));

			// Number of single-cell moves: speed 2 with 3 applications 4 steps apart gives 24
			// moves and a path of 25 points.
			int remainingDist = SpeedPerStep * SpellAction.numberOfApplications * SpellAction.stepsBetweenApplications;
			
			Point curCoord = FCoords;
			_path.Add(curCoord);
			Point dir = _moveDirecions[_random.Next(8)];
			AddCoords(ref curCoord, dir);
			remainingDist--;
			List<Point> nextDirs = new List<Point>(8);
            
			while (remainingDist > 0) {
				remainingDist--;
				nextDirs.Clear();
				int curSqrDist = (curCoord - FCoords).SqrLength; 
				if (curSqrDist <= rad1) {
					AddCoords(ref curCoord, dir);
				}
				else if (curSqrDist <= rad2) {
					// In zone two the current direction is added twice, once here and once by the
					// loop, so it wins half the draws against its two neighbours.
					nextDirs.Add(dir);
					
					foreach (Point nextDir in _moveDirecions) {
						// A squared difference of at most 1 keeps the current direction and the
						// directions one turn to either side.
						if ((dir - nextDir).SqrLength <= 1) {
							nextDirs.Add(nextDir);
						}
					}
					
					dir = nextDirs[_random.Next(nextDirs.Count)];
					AddCoords(ref curCoord, dir);
				}
				else {
					int minSqrDist = int.MaxValue;
					// In zone three every neighbour direction is listed once, and the ones nearest
					// the start are listed a second time, so turning back is favoured but not
					// forced.
					if (curSqrDist <= rad3) {
						foreach (Point nextDir in _moveDirecions) {
							if ((dir - nextDir).SqrLength <= 1) {
								nextDirs.Add(nextDir);
								int curNextSqrDist = (curCoord + nextDir - FCoords).SqrLength;
								if (minSqrDist > curNextSqrDist) {
									minSqrDist = curNextSqrDist;
								}
							}
						}
						foreach (Point nextDir in _moveDirecions) {
							if ((dir - nextDir).SqrLength <= 1) {
								if ((curCoord + nextDir - FCoords).SqrLength == minSqrDist) {
									nextDirs.Add(nextDir);
								}
							}
						}
						dir = nextDirs[_random.Next(nextDirs.Count)];
						AddCoords(ref curCoord, dir);
					}
					else {
						// Beyond zone three only the neighbour directions that bring the tornado
						// nearest the start remain, and ties are picked at random.
						foreach (Point nextDir in _moveDirecions) {
							if ((dir - nextDir).SqrLength <= 1) {
								int curNextSqrDist = (curCoord + nextDir - FCoords).SqrLength;
								
								if (minSqrDist > curNextSqrDist) {
									nextDirs.Clear();
									minSqrDist = curNextSqrDist;
								}
								
								if (minSqrDist == curNextSqrDist) {
									nextDirs.Add(nextDir);
								}
							}
						}
						dir = nextDirs[_random.Next(nextDirs.Count)];
						AddCoords(ref curCoord, dir);
					}
				}
			}
			// Reversed so the start point is last and ActionsPerStep can consume the path from the
			// end.
			_path.Reverse();
		}
		
		public override void ActionsPerStep() {
			base.ActionsPerStep();
			
			// Leftover budget carries over: with speed 2 a step gets 200, and one diagonal move
			// (141) leaves 59, which is too little for another move.
			_remainingDist += SpeedPerStep * SpeedMultiplier;
			
			List<PointF> cachedPath = new List<PointF>();
			// The last point is never removed, so the tornado stops at the final generated point.
			while (_path.Count > 1) {
				Point curCoord = _path.Last();
				Point prevCoord = _path[_path.Count - 2];
				FCoords = curCoord;
				// Every point visited this step, including the one it stops at, is sent to the
				// view divided by 8.
				cachedPath.Add(new PointF(FCoords) / 8);
				int segmentLen = MathHelper.Round(SpeedMultiplier * (curCoord - prevCoord).Length);
				if (segmentLen > _remainingDist) {
					break;
				}
				_remainingDist -= segmentLen;
				
				_path.RemoveAt(_path.Count - 1);
			}
			if (_path.Count != 0) {
				FCoords = _path.Last();
			}
            
			_mediator.SetPath(cachedPath, _path, 0.25f);
		}
		
		public override void AddDamage() {
			base.AddDamage();
			if (NeedApplyNow) {
				_fightActors.Damages.AddDamage(DamageFactory.Instantiate(this, this, FFightInfo, _fightActors));
			}
		}
		public override int Hash() {
			// The hash covers the leftover budget and every remaining path point.
			return base.Hash() + _remainingDist + _path.Sum(point => point.Hash);
		}
		
		public override void Dispose () {
			base.Dispose ();
			_random = null;
			_path = null;
			_mediator = null;
		}
	}
}
