using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
	/// <summary> Specifies an enum for orientation. </summary>
	public enum Orientation
	{
		/// <summary> The orientation is horizontal. </summary>
		Horizontal,
		/// <summary> The orientation is vertical. </summary>
		Vertical,
	}

	/// <summary> This class provides common utility methods. </summary>
	public static class CommonUtilities
	{
		/// <summary> Gets the inverse orientation. </summary>
		/// <param name="orientation"> The known orientation. </param>
		/// <returns> The other orientation. </returns>
		public static Orientation GetInverseOrientation(Orientation orientation)
		{
			// Any value other than Horizontal maps to Horizontal.
			Orientation inverseOrientation = Orientation.Horizontal;
			if (orientation == Orientation.Horizontal)
			{
				inverseOrientation = Orientation.Vertical;
			}
			return inverseOrientation;
		}

		/// <summary> Swaps the specified arguments. </summary>
		/// <param name="first"> The first object. </param>
		/// <param name="second"> The second object. </param>
		public static void Swap<T>(ref T first, ref T second)
		{
			T temp = first;
			first = second;
			second = temp;
		}

		/// <summary> Gets the resize mode simplified to the movement orientation. </summary>
		/// <param name="resizeMode"> The resize mode. </param>
		/// <param name="movementOrientation"> The orientation in which the object should be moved. </param>
		/// <returns> A simplified resize mode. </returns>
		public static ResizeMode GetSimplifiedResizeMode(this ResizeMode resizeMode, Orientation movementOrientation)
		{
			// Only the four corner modes are reduced; every other mode is returned unchanged.
			ResizeMode simpleMode = resizeMode;
			bool horizontal = movementOrientation == Orientation.Horizontal;
			if (resizeMode == ResizeMode.TopLeft)
			{
				simpleMode = horizontal ? ResizeMode.Left : ResizeMode.Top;
			}
			else if (resizeMode == ResizeMode.TopRight)
			{
				simpleMode = horizontal ? ResizeMode.Right : ResizeMode.Top;
			}
			else if (resizeMode == ResizeMode.BottomLeft)
			{
				simpleMode = horizontal ? ResizeMode.Left : ResizeMode.Bottom;
			}
			else if (resizeMode == ResizeMode.BottomRight)
			{
				simpleMode = horizontal ? ResizeMode.Right : ResizeMode.Bottom;
			}
			return simpleMode;
		}

		/// <summary> Checks if the rectangle projections overlap. </summary>
		/// <param name="rec1"> The first rectangle. </param>
		/// <param name="rec2"> The second rectangle. </param>
		/// <param name="orientation"> The orientation of the projection. </param>
		/// <returns> True if projections overlap. </returns>
		public static bool DoRectangleProjectionsOverlap(Rectangle rec1, Rectangle rec2, Orientation orientation)
		{
			// Edges are inclusive, so rectangles that merely touch count as overlapping; for
			// example Y 0 with height 10 and Y 10 overlap.
			if (orientation == Orientation.Horizontal)
			{
				// x is corresponding to the second line (ry), thus we need a projection to y for rec1
				return rec2.Y + rec2.Height >= rec1.Y && rec1.Y + rec1.Height >= rec2.Y;
			}
			else
			{
				return rec2.X + rec2.Width >= rec1.X && rec1.X + rec1.Width >= rec2.X;
			}
		}

		/// <summary> Checks if the specified rectangles overlap. </summary>
		/// <param name="rec1"> The first rectangle. </param>
		/// <param name="rec2"> The second rectangle. </param>
		/// <returns> True if rectangles overlap, otherwise false. </returns>
		public static bool DoRectanglesOverlap(Rectangle rec1, Rectangle rec2)
		{
			// Rectangles overlap only when both projections overlap.
			return DoRectangleProjectionsOverlap(rec1, rec2, Orientation.Horizontal) && DoRectangleProjectionsOverlap(rec1, rec2, Orientation.Vertical);
		}

	}
}
