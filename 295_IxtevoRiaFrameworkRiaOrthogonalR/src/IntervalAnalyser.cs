/*
 * Measures the free gaps between connection points along one side of a node, so that routing can
 * place new edges, edge bends and recursive links where there is room. GetSortedIntervalPoints
 * turns a ConnectionInfoList into an ordered list of coordinates that includes both ends of the
 * side. The other methods only read such lists: they find gaps that fit a given number of edges,
 * the longest gap and its rounded middle, the shortest positive gap, or even cuts of one range.
 * GetCornerForRecursiveLink combines the lists of all four sides to pick a corner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaCommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
  internal static class IntervalAnalyser
  {
    /// <summary>
    /// Example: start 0, length 100, connection coordinates 70 and 30 give [0, 30, 70, 100]. An
    /// empty list still yields the two end points, so there is always at least one interval. Points
    /// outside the side are dropped after the ends are added, and the ends themselves always stay.
    /// </summary>
    public static List<double> GetSortedIntervalPoints(ConnectionInfoList cil)
    {
      List<double> retValue = new List<double>(cil.Select(connInfo => connInfo.ConnectCoordinate).OrderBy(d => d));
      retValue.Insert(0, cil.StartCoordinate);
      retValue.Add(cil.StartCoordinate + cil.Length);

      retValue.RemoveAll(p => p < cil.StartCoordinate || p > cil.StartCoordinate + cil.Length);

      return retValue;
    }

    /// <summary>
    /// An interval fits n edges when it can hold n+1 margins: for 2 edges and margin 10 it needs at
    /// least 30. The scan goes from the start of the side, and -1 means no interval is long enough.
    /// </summary>
    public static int GetIndexOfFirstFittingInterval(List<double> intervalPoints, int numberOfEdges, double margin)
    {
      double minRequiredLength = (numberOfEdges + 1) * margin;
      int index = -1;

      for (int i = 0; i < intervalPoints.Count - 1; i++)
      {
        if (intervalPoints[i + 1] - intervalPoints[i] >= minRequiredLength)
        {
          index = i;
          break;
        }
      }
      return index;
    }

    /// <summary>
    /// Same fit test as GetIndexOfFirstFittingInterval, but the scan runs from the far end, so it
    /// returns the fitting interval closest to the end of the side, or -1.
    /// </summary>
    public static int GetIndexOfLastFittingInterval(List<double> intervalPoints, int numberOfEdges, double margin)
    {
      double minRequiredLength = (numberOfEdges + 1) * margin;
      int index = -1;

      for (int i = intervalPoints.Count - 2; i >= 0; i--)
      {
        if (intervalPoints[i + 1] - intervalPoints[i] >= minRequiredLength)
        {
          index = i;
          break;
        }
      }
      return index;
    }

    public static double GetMiddleOfLongestInterval(ConnectionInfoList cil)
    {
      List<double> intervalPoints = GetSortedIntervalPoints(cil);
      int indexOfInterval = GetIndexOfLongestInterval(intervalPoints);
      // Math.Round uses banker's rounding, so a midpoint of 12.5 becomes 12.
      return Math.Round((intervalPoints[indexOfInterval + 1] + intervalPoints[indexOfInterval]) / 2);
    }

    public static double GetMiddleOfLongestInterval(ConnectionInfoList sourceCIL, ConnectionInfoList targetCIL)
    {
      List<double> sourceIntervalPoints = GetSortedIntervalPoints(sourceCIL);
      List<double> targetIntervalPoints = GetSortedIntervalPoints(targetCIL);

      return GetMiddleOfLongestInterval(sourceIntervalPoints, targetIntervalPoints);
    }

    /// <summary>
    /// Only the range covered by both lists is searched. Example: [0, 40, 100] and [20, 60, 120]
    /// overlap on 20..100. The points give [20, 20, 40, 60, 100, 100] once the bounds are added
    /// again, the longest gap is 60..100 and the result is 80. A duplicated bound makes a
    /// zero-length gap, which never wins.
    /// </summary>
    public static double GetMiddleOfLongestInterval(IEnumerable<double> firstIntervalPoints, IEnumerable<double> secondIntervalPoints)
    {
      double startOfOverlappingInterval = Math.Max(firstIntervalPoints.Min(), secondIntervalPoints.Min());
      double endOfOverlappingInterval = Math.Min(firstIntervalPoints.Max(), secondIntervalPoints.Max());

      var commonDistinctIntervalPoints =
          firstIntervalPoints
          .Concat(secondIntervalPoints)
          .Distinct()
          .Where(d => d >= startOfOverlappingInterval && d <= endOfOverlappingInterval)
          .OrderBy(d => d);

      List<double> sortedIntervalPoints = new List<double>(commonDistinctIntervalPoints);
      sortedIntervalPoints.Insert(0, startOfOverlappingInterval);
      sortedIntervalPoints.Add(endOfOverlappingInterval);

      int index = GetIndexOfLongestInterval(sortedIntervalPoints);
      double p1 = sortedIntervalPoints[index];
      double p2 = sortedIntervalPoints[index + 1];

      return Math.Round((p1 + p2) / 2);
    }

    public static int GetIndexOfLongestInterval(List<double> intervalPoints)
    {
      double length;
      return GetIndexOfLongestInterval(intervalPoints, 0, intervalPoints.Count - 1, out length);
    }

    /// <summary>
    /// Ties keep the earliest interval because the comparison is strict. If every gap is zero, or
    /// no gap is checked, the result is index 0 with length 0.
    /// </summary>
    private static int GetIndexOfLongestInterval(IList<double> intervalPoints, int startIndex, int endIndex, out double length)
    {
      int indexOflongestInterval = 0;
      length = 0;

      for (int i = startIndex; i < endIndex; i++)
      {
        if (intervalPoints[i + 1] - intervalPoints[i] > length)
        {
          length = intervalPoints[i + 1] - intervalPoints[i];
          indexOflongestInterval = i;
        }
      }
      return indexOflongestInterval;
    }

    public static void GetLongestIntervalInfo(GraphNodeViewModel node, Direction direction, out double length, out double middle)
    {
      int index;
      GetLongestIntervalInfo(node, direction, out index, out length, out middle);
    }

    /// <summary>
    /// The list is sorted before the points are taken, so index refers to gaps counted from the
    /// start of the side.
    /// </summary>
    public static void GetLongestIntervalInfo(GraphNodeViewModel node, Direction direction, out int index, out double length, out double middle)
    {
      ConnectionInfoList cil = new ConnectionInfoList(node, direction, false);
      cil.Sort(SortByConnectionInfo.Ascending);
      List<double> intervalPoints = GetSortedIntervalPoints(cil);

      index = GetIndexOfLongestInterval(intervalPoints, 0, intervalPoints.Count - 1, out length);
      middle = Math.Round((intervalPoints[index] + intervalPoints[index + 1]) / 2);
    }

    /// <summary>
    /// With ignoreEndPoints the first and last points are skipped, so gaps that touch the side's
    /// ends don't count. Fewer than two remaining points give +Infinity. Example: [0, 10, 10, 25,
    /// 40] with ignoreEndPoints checks 10, 10, 25, and the zero seed gives way to 15.
    /// </summary>
    public static double GetMinimalIntervalLength(List<double> intervalPoints, bool ignoreEndPoints)
    {
      double minIntervalLength;
      int indexStart = ignoreEndPoints ? 1 : 0;
      int indexEnd = intervalPoints.Count - (ignoreEndPoints ? 2 : 1);

      if (indexEnd - indexStart + 1 < 2)
        return double.PositiveInfinity;

      // The seed gap is taken without the > 0 check; a zero-length seed is replaced by the first positive gap.
      minIntervalLength = intervalPoints[indexStart + 1] - intervalPoints[indexStart];

      for (int i = indexStart + 1; i < indexEnd; i++)
      {
        double currentLength = intervalPoints[i + 1] - intervalPoints[i];
        if (currentLength > 0 && (currentLength < minIntervalLength || minIntervalLength <= 0))
          minIntervalLength = currentLength;
      }

      return minIntervalLength;
    }

    /// <summary>
    /// Returns numberOfCuts evenly spaced inner points, each rounded. For 0..100 with 3 cuts that
    /// is 25, 50, 75. Zero cuts give an empty list.
    /// </summary>
    public static List<double> DissectInterval(double intervalStart, double intervalEnd, int numberOfCuts)
    {
      List<double> coords = new List<double>();

      double intervalLength = (intervalEnd - intervalStart) / (numberOfCuts + 1);

      for (int i = 1; i <= numberOfCuts; i++)
      {
        coords.Add(Math.Round(intervalStart + i * intervalLength));
      }

      return coords;
    }

    /// <summary>
    /// Expects exactly three points, splitting a range into two intervals. The defaults (0, 1)
    /// spread the edges over both halves. Either half can take all of them when it offers more
    /// space per edge than the split does. Example: [0, 90, 100] with 1 and 1 gives a split space
    /// of min(45, 5) = 5, while all three gaps in the first half would be 30 each, so the result is
    /// (0, 0).
    /// </summary>
    public static void GetFittingIndexesForBisectedInterval(List<double> pointsOfBisectedInterval, int numberFromTopOrLeft, int numberFromBottomOrRight,
      out int indexOfFirstFittingInterval, out int indexOfLastFittingInterval)
    {
      indexOfFirstFittingInterval = 0;
      indexOfLastFittingInterval = 1;

      double firstInterval = pointsOfBisectedInterval[1] - pointsOfBisectedInterval[0];
      double secondInterval = pointsOfBisectedInterval[2] - pointsOfBisectedInterval[1];

      double minComfortableSpace = Math.Min(firstInterval / (numberFromTopOrLeft + 1), secondInterval / (numberFromBottomOrRight + 1));

      double comfortableSpaceForStretchUpperLeft = firstInterval / (numberFromTopOrLeft + numberFromBottomOrRight + 1);
      double comfortableSpaceForStretchLowerRight = secondInterval / (numberFromTopOrLeft + numberFromBottomOrRight + 1);

      if (comfortableSpaceForStretchUpperLeft > minComfortableSpace)
      {
        minComfortableSpace = comfortableSpaceForStretchUpperLeft;
        indexOfLastFittingInterval = 0;
      }

      if (comfortableSpaceForStretchLowerRight > minComfortableSpace)
      {
        indexOfFirstFittingInterval = 1;
        indexOfLastFittingInterval = 1;
      }
    }

    /// <summary>
    /// Corners are tried in the order TopLeft, TopRight, BottomRight, BottomLeft. A corner's room
    /// is the smaller of the two gaps next to it on its two adjoining sides. The first corner whose
    /// room reaches the diagram's InterEdgeMargin is returned. Otherwise the corner with the most
    /// room wins, with earlier corners winning ties. TopLeft is returned when no corner has any
    /// room.
    /// </summary>
    public static CornerDirection GetCornerForRecursiveLink(GraphNodeViewModel node)
    {
      CornerDirection retVal = CornerDirection.TopLeft;
      double desiredMargin = node.ParentDiagram.InterEdgeMargin;
      double maxMargin = 0;

      // Judge TopLeft
      ConnectionInfoList sourceTopCil = new ConnectionInfoList(node, Direction.Top, false);
      ConnectionInfoList sourceLeftCil = new ConnectionInfoList(node, Direction.Left, false);
      sourceTopCil.Sort(SortByConnectionInfo.Ascending);
      sourceLeftCil.Sort(SortByConnectionInfo.Ascending);

      List<double> intervalPoints1 = GetSortedIntervalPoints(sourceTopCil);
      List<double> intervalPoints2 = GetSortedIntervalPoints(sourceLeftCil);

      double intervalLength = intervalPoints1[1] - intervalPoints1[0];
      double intervalLength2 = intervalPoints2[1] - intervalPoints2[0];

      double availableMargin = Math.Min(intervalLength, intervalLength2);

      if (availableMargin >= desiredMargin)
      {
        return CornerDirection.TopLeft;
      }
      else if (availableMargin > maxMargin)
      {
        retVal = CornerDirection.TopLeft;
        maxMargin = availableMargin;
      }

      // Judge TopRight
      ConnectionInfoList sourceRightCil = new ConnectionInfoList(node, Direction.Right, false);
      sourceRightCil.Sort(SortByConnectionInfo.Ascending);
      List<double> intervalPoints3 = GetSortedIntervalPoints(sourceRightCil);
      // The last gap of the top side ends at the top-right corner, and the first gap of the right
      // side starts there.
      double intervalLength3 = intervalPoints1[intervalPoints1.Count - 1] - intervalPoints1[intervalPoints1.Count - 2];
      double intervalLength4 = intervalPoints3[1] - intervalPoints3[0];
      availableMargin = Math.Min(intervalLength3, intervalLength4);

      if (availableMargin >= desiredMargin)
      {
        return CornerDirection.TopRight;
      }
      else if (availableMargin > maxMargin)
      {
        retVal = CornerDirection.TopRight;
        maxMargin = availableMargin;
      }

      // Judge BottomRight
      ConnectionInfoList sourceBottomCil = new ConnectionInfoList(node, Direction.Bottom, false);
      sourceBottomCil.Sort(SortByConnectionInfo.Ascending);
      List<double> intervalPoints4 = GetSortedIntervalPoints(sourceBottomCil);

      // The bottom-right corner is at the end of both the right and the bottom side, so the last
      // gap of each is used.
      double intervalLength5 = intervalPoints3[intervalPoints3.Count - 1] - intervalPoints3[intervalPoints3.Count - 2];
      double intervalLength6 = intervalPoints4[intervalPoints4.Count - 1] - intervalPoints4[intervalPoints4.Count - 2];

      availableMargin = Math.Min(intervalLength5, intervalLength6);

      if (availableMargin >= desiredMargin)
      {
        return CornerDirection.BottomRight;
      }
      else if (availableMargin > maxMargin)
      {
        retVal = CornerDirection.BottomRight;
        maxMargin = availableMargin;
      }

      // Judge BottomLeft
      sourceBottomCil.Sort(SortByConnectionInfo.Ascending);

      double intervalLength7 = intervalPoints4[1] - intervalPoints4[0];
      double intervalLength8 = intervalPoints2[intervalPoints2.Count - 1] - intervalPoints2[intervalPoints2.Count - 2];

      availableMargin = Math.Min(intervalLength7, intervalLength8);

      if (availableMargin >= desiredMargin)
      {
        return CornerDirection.BottomLeft;
      }
      else if (availableMargin > maxMargin)
      {
        retVal = CornerDirection.BottomLeft;
      }

      return retVal;
    }
  }
}
