using System;

namespace Ixtevo.RiaFramework.RiaDiagram
{
	/// <summary>
	/// Represents a 2d coordinate.
	/// </summary>
	public class Position
	{
		/// <summary>
		/// The X coordinate of the position (can be Double.NegativeInfinity). 
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// The Y coordinate of the position (can be Double.NegativeInfinity). 
		/// </summary>
		public double Y { get; set; }

		/// <summary>
		/// Starts at (0, 0), the default for double.
		/// </summary>
		public Position()
		{
		}

		public Position(double x, double y)
		{
			X = x;
			Y = y;
		}
		/// <summary>
		/// Returns the shift coordinate of the edge, which depends on the direction. For a straight-shaped edge part(+
		/// ...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, and 
		/// the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public double GetShiftCoordinate(bool isHorizontal)
		{
			// Horizontal: shift is Y and stretch is X; vertical swaps them. Example: (10, 20)
			// horizontal gives shift 20.
			return isHorizontal ? Y : X;
		}

		/// <summary>
		/// Returns the stretch coordinate of the edge, which depends on the direction. For a straight-shaped edge part(+
		/// ...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, and 
		/// the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public double GetStretchCoordinate(bool isHorizontal)
		{
			return !isHorizontal ? Y : X;
		}
		/// <summary>
		/// Sets the shift coordinate of the edge, which depends on the direction. For a straight-shaped edge part(+ 
		/// ...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, and 
		/// the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public void SetShiftCoordinate(double value, bool isHorizontal)
		{
			// Must mirror GetShiftCoordinate so that setting and then reading the shift returns
			// the same value.
			if (isHorizontal)
				Y = value;
			else
				X = value;
		}

		/// <summary>
		/// Set the stretch coordinate of the edge, which depends on the direction. For a straight-shaped edge part(+
		/// ...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, and 
		/// the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public void SetStretchCoordinate(double value, bool isHorizontal)
		{
			// Must mirror GetStretchCoordinate: X when horizontal, Y otherwise.
			if (isHorizontal)
				X = value;
			else
				Y = value;
		}

		/// <summary>
		/// Offsets the X & Y coordinates by the specified value.
		/// depending on the direction. For a straight-shaped edge part(+
		/// ...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, and 
		/// the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public void OffsetShiftCoordinate(double delta, bool isHorizontal)
		{
			// Changes only one axis despite the summary: Y when horizontal, X otherwise.
			if (isHorizontal)
				Y += delta;
			else
				X += delta;
		}

		/// <summary>
		/// Offsets the X & Y coordinates by the specified value. depending on the direction. For a straight-shaped edge 
		/// part(+...) oriented horizontally, the X coordinate is the "stretching" coordinate, i.e. along the edge part, 
		/// and the Y coordinate is the "shifting" coordinate, i.e. perpendicular to the edge part.
		/// </summary>
		public void OffsetStretchCoordinate(double delta, bool isHorizontal)
		{
			// Changes only one axis: X when horizontal, Y otherwise.
			if (isHorizontal)
				X += delta;
			else
				Y += delta;
		}

		/// <summary>
		/// Compares two positions for unequality.
		/// </summary>
		public static bool operator !=(Position position1, Position position2)
		{
			return !(position1 == position2);
		}

		/// <summary>
		/// Compares two positions for equality.
		/// </summary>
		public static bool operator ==(Position position1, Position position2)
		{
			// Casts to object so the null checks do not call this operator again and recurse
			// without end.
			if ((object) position1 == null || (object) position2 == null)
			{
				return ((object) position1 == null && (object) position2 == null);
			}
			// Exact double comparison with no tolerance, so 1.0 and 1.0000001 differ; NaN never
			// equals itself here.
			return (position1.X == position2.X && position1.Y == position2.Y);
		}

		/// <summary>
		/// Returns the hashcode.
		/// </summary>
		public override int GetHashCode()
		{
			// XOR gives the same hash for (a, b) and (b, a); equal positions still always hash
			// alike.
			return X.GetHashCode() ^ Y.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		public override bool Equals(object o)
		{
			// Exact type check, so an instance of a subclass never equals a Position.
			if (o != null && o.GetType() == typeof (Position))
			{
				Position pos = (Position) o;
				return (pos.X == X && pos.Y == Y);
			}
			return false;
		}

		/// <summary>
		/// Offsets this point by the given X and Y values.
		/// </summary>
		public void Offset(double offsetX, double offsetY)
		{
			X += offsetX;
			Y += offsetY;
		}


		/// <summary>
		/// Returns the distance between the current position and the specified position.
		/// </summary>
		public double GetDistance(Position pos)
		{
			// Euclidean distance. Example: (0, 0) to (3, 4) gives 5. An infinite coordinate gives
			// an infinite or NaN result.
			double distanceSquareX = (X - pos.X)*(X - pos.X);
			double distanceSquareY = (Y - pos.Y)*(Y - pos.Y);
			return Math.Sqrt(distanceSquareX + distanceSquareY);
		}

		/// <summary>
		/// Returns a copy of this position.
		/// </summary>
		public Position Clone()
		{
			return new Position {X = this.X, Y = this.Y};
		}

		/// <summary>
		/// Returns a deep copy of this position after rounding its X and Y values.
		/// </summary>
		public Position RoundedClone()
		{
			// Math.Round uses banker's rounding by default: 2.5 becomes 2 and 3.5 becomes 4.
			return new Position {X = Math.Round(this.X), Y = Math.Round(this.Y)};
		}

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		public override string ToString()
		{
			// Uses the current culture's number format, so the decimal separator may vary, such as
			// 1,5;2 instead of 1.5;2.
			return X + ";" + Y;
		}
	}
}
