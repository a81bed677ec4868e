/*
 * Tests one-dimensional segments, each given as an origin and a length, for containing a point or
 * overlapping another segment.
 */
namespace Ixtevo.RiaFramework.RiaDiagram
{
    public class
    Algorithm
    {
        public static bool LineContainsPoint(double lineOrigin, double lineLength, double point)
        {
            // Both ends are excluded: with origin 2 and length 3, point 4 is contained but 2 and 5
            // are not.
            return point > lineOrigin && point < (lineOrigin + lineLength);
        }

        public static bool LinesOverlap(double lineOneOrigin, double lineOneLength, double lineTwoOrigin, double lineTwoLength)
        {
            // Strict comparisons mean segments that only touch, such as 0–2 and 2–5, do not
            // overlap.
            return lineOneOrigin < (lineTwoOrigin + lineTwoLength) && (lineOneOrigin + lineOneLength) > lineTwoOrigin;
        }
    }
}
