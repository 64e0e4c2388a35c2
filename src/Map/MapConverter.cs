/*
 * Converts between integer map cells and world positions on a grid of flat-topped hexagons with
 * radius 0.5, where odd columns sit half a cell lower than even ones. The ToWorld overloads place
 * columns 0.75 apart and rows about 0.866 apart, and return the row axis negated. ToMap goes the
 * other way: WorldToHex gives axial coordinates, Cube.Round snaps them to a hex, and the result is
 * turned back into a column and row. DVector3 carries double-precision positions and converts
 * implicitly to and from Vector3.
 */
using UnityEngine;


using Injection;
using Map;
using Map.Data;

namespace Map
{
	public class MapConverter
	{
		public readonly int XOffset = 1;
		public readonly int YOffset = 1;

		public readonly int MapWidth = 700;
		public readonly int MapHeight = 1400;

		/// <summary>
		/// Height-to-width ratio of a hexagon, about 0.866; CellHeight is this times the cell
		/// width.
		/// </summary>
		public readonly float SQRT32 = Mathf.Sqrt(3) / 2;

		#region HEX
		public float Radius {
			get { return 0.5f; }
		}

		public float Diameter {
			get { return Radius * 2; }
		}

		public float Size {
			get { return Radius; }
		}

		public float CellWidth {
			get { return Diameter; }
		}

		/// <summary>
		/// Neighbouring columns overlap by a quarter of the width, so with width 1 their centres
		/// are 0.75 apart.
		/// </summary>
		public float CellHorizaontalDistance {
			get { return (CellWidth) * 3 / 4; }
		}

		public float CellVerticalDistance {
			get { return CellHeight; }
		}

		public float CellHeight {
			get { return SQRT32 * (CellWidth); }
		}
		#endregion

		/// <summary>
		/// Checks against the fixed 700 by 1400 bounds above, not against a grid's own size; the
		/// upper bounds are exclusive.
		/// </summary>
		public bool InRange(Point coords)
		{
			if (coords.x >= this.MapWidth || coords.y >= this.MapHeight || coords.x < 0 || coords.y < 0)
				return false;
			return true;
		}

		/// <summary>
		/// For cell (3, 2): x is odd, so the column shifts by half a height, 0.433; tx = 0.75 * 3 =
		/// 2.25 and ty = 2 * 0.866 + 0.433 = 2.165, giving (2.25, -2.165).
		/// </summary>
		public Vector2 ToWorld(Point cell)
		{
			float height = ((cell.x % 2) == 0) ? 0 : (this.CellHeight / 2);
			float tx = (this.CellHorizaontalDistance) * (cell.x);
			float ty = (cell.y * this.CellHeight) + height;

			return new Vector2(tx, -ty);
		}

		public Vector3 ToWorldVector3(Point cell)
		{
			float height = ((cell.x % 2) == 0) ? 0 : (this.CellHeight / 2);
			float tx = (this.CellHorizaontalDistance) * (cell.x);
			float ty = (cell.y * this.CellHeight) + height;

			return new Vector3(tx, 0, -ty);
		}

		public DVector3 ToWorldDVector3(Point cell)
		{
			double height = ((cell.x % 2) == 0) ? 0 : (this.CellHeight / 2);
			double tx = (this.CellHorizaontalDistance) * (cell.x);
			double ty = (cell.y * this.CellHeight) + height;

			return new DVector3(tx, 0, -ty);
		}

		/// <summary>
		/// Parity comes from the truncated x, while the horizontal position uses the full value, so
		/// x = 3.5 is shifted as an odd column and placed at 2.625.
		/// </summary>
		public Vector3 ToWorldVector3(Vector2 cell)
		{
			float height = (((int)cell.x % 2) == 0) ? 0 : (this.CellHeight / 2);
			float tx = (this.CellHorizaontalDistance) * (cell.x);
			float ty = (cell.y * this.CellHeight) + height;

			return new Vector3(tx, 0, -ty);
		}

		/// <summary>
		/// Only local.y is used, which keeps the caller's height above the cell centre.
		/// </summary>
		public Vector3 ToWorldVector3(Point cell, Vector3 local)
		{
			float height = ((cell.x % 2) == 0) ? 0 : (this.CellHeight / 2);
			float tx = (this.CellHorizaontalDistance) * (cell.x);
			float ty = (cell.y * this.CellHeight) + height;

			return new Vector3(tx, local.y, -ty);
		}

		/// <summary>
		/// Rounds to the nearest hex, then converts axial (q, r) to column and row with y = trunc(q
		/// / 2) + r. Example: world x 2.25 and z 2.165 give q 3 and r 1, so the cell is (3, 1 + 1)
		/// = (3, 2).
		/// </summary>
		public Point ToMap(Vector3 world)
		{
			var hex = this.WorldToHex(world);

			var cube = hex.ToCube();
			var result = cube.Round().ToHex();

			Point point = new Point();

			point.y = (int)((int)(result.q / 2f) + result.r);
			point.x = (int)result.q;

			return point;
		}

		public Point ToMap(Vector2 world)
		{
			var hex = this.WorldToHex(world);

			var cube = hex.ToCube();
			var result = cube.Round().ToHex();

			Point point = new Point();

			point.y = (int)((int)(result.q / 2f) + result.r);
			point.x = (int)result.q;

			return point;
		}

		/// <summary>
		/// Axial coordinates for flat-topped hexes, taken from world x and z; Size equals Radius
		/// here.
		/// </summary>
		public Hex WorldToHex(Vector3 position)
		{
			var x = position.x;
			var y = position.z;

			var q = (2f / 3f * x) / Size;
			var r = ((-x / 3f) + (Mathf.Sqrt(3) / 3) * y) / Size;

			return new Hex(q, r);
		}

		public Hex WorldToHex(Vector2 position)
		{
			var x = position.x;
			var y = position.y;

			var q = (2f / 3f * x) / Size;
			var r = ((-x / 3f) + (Mathf.Sqrt(3) / 3) * y) / Size;

			return new Hex(q, r);
		}
	}


	public struct DVector3
	{
		public double x;
		public double y;
		public double z;

		public DVector3(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public DVector3 AsInteger()
		{
			return new DVector3((int)this.x, (int)this.y, (int)this.z);
		}

		/// <summary>
		/// Keeps the sign of the fractional part, so -2.75 gives -0.75.
		/// </summary>
		public DVector3 AsDecimal()
		{
			int xInt = (int)this.x;
			int yInt = (int)this.y;
			int zInt = (int)this.z;
			return new DVector3(x - xInt, y - yInt, z - zInt);
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}", this.x, this.y, this.z);
		}

		public static DVector3 Lerp(DVector3 a, DVector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new DVector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static DVector3 operator +(DVector3 left, DVector3 right)
		{
			return new DVector3(left.x + right.x, left.y + right.y, left.z + right.z);
		}

		public static DVector3 operator -(DVector3 left, DVector3 right)
		{
			return new DVector3(left.x - right.x, left.y - right.y, left.z - right.z);
		}

		public static implicit operator Vector3(DVector3 vector)
		{
			return new Vector3((float)vector.x, (float)vector.y, (float)vector.z);
		}

		public static implicit operator DVector3(Vector3 vector)
		{
			return new DVector3(vector.x, vector.y, vector.z);
		}
	}

	#region Hex
	public struct Cube
	{
		public float x;
		public float y;
		public float z;

		public Cube(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Hex ToHex()
		{
			return new Hex(this.x, this.z);
		}

		/// <summary>
		/// Rounding each component on its own can break x + y + z = 0, so the component with the
		/// largest rounding error is recomputed from the other two. Example: (0.4, 0.3, -0.7)
		/// rounds to (0, 0, -1) with errors 0.4, 0.3 and 0.3, so x becomes 1 and the result is (1,
		/// 0, -1). It also overwrites this instance's fields.
		/// </summary>
		public Cube Round()
		{
			var rx = Mathf.Round(x);
			var ry = Mathf.Round(y);
			var rz = Mathf.Round(z);

			var xDiff = Mathf.Abs(rx - x);
			var yDiff = Mathf.Abs(ry - y);
			var zDiff = Mathf.Abs(rz - z);

			if (xDiff > yDiff && xDiff > zDiff)
				rx = -ry - rz;
			else if (yDiff > zDiff)
				ry = -rx - rz;
			else
				rz = -rx - ry;

			this.x = rx;
			this.y = ry;
			this.z = rz;

			return this;
		}
	}

	public struct Hex
	{
		public float q;
		public float r;

		public Hex(float q, float r)
		{
			this.q = q;
			this.r = r;
		}



		/// <summary>
		/// The third cube coordinate is derived so that x + y + z = 0, with x = q and z = r;
		/// Cube.ToHex reads them back the same way.
		/// </summary>
		public Cube ToCube()
		{
			return new Cube(q, -q - r, r);
		}

		public override string ToString()
		{
			return string.Format("[Hex(q:{0}, r:{1})]", q, r);
		}
	}
	#endregion
}
