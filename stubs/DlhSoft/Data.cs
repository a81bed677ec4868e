// Stand-in for DlhSoft's Gantt Chart Light Library for WPF (commercial, not served): DlhSoft.Windows.Data and
// DlhSoft.Windows.Shapes, the time values and the drawn dependency line. Written from the project's callers.
using System;
using System.Windows;

namespace DlhSoft.Windows.Data
{
    /// <summary>A time of day, from the start of the day (MinValue) to its end (MaxValue).</summary>
    public struct TimeOfDay
    {
        public static readonly TimeOfDay MinValue = new TimeOfDay(TimeSpan.Zero);
        public static readonly TimeOfDay MaxValue = new TimeOfDay(TimeSpan.FromDays(1));

        public TimeOfDay(TimeSpan sinceMidnight)
        {
            if (sinceMidnight < TimeSpan.Zero || sinceMidnight > TimeSpan.FromDays(1))
                throw new ArgumentOutOfRangeException("sinceMidnight");
            SinceMidnight = sinceMidnight;
        }

        public TimeSpan SinceMidnight { get; private set; }
    }

    /// <summary>A time range.</summary>
    public struct TimeInterval
    {
        public TimeInterval(DateTime start, DateTime finish)
        {
            if (finish < start)
                throw new ArgumentException("The interval must not finish before it starts.");
            Start = start;
            Finish = finish;
        }

        public DateTime Start { get; private set; }

        public DateTime Finish { get; private set; }
    }
}

namespace DlhSoft.Windows.Shapes
{
    /// <summary>The line drawn for a dependency; its DataContext is the predecessor item.</summary>
    public class DependencyArrowLine : FrameworkElement
    {
        /// <summary>One straight piece of the line; a piece's DataContext in the chart.</summary>
        public class LineSegment
        {
            public LineSegment(DependencyArrowLine parent, Point start, Point end)
            {
                Parent = parent;
                Start = start;
                End = end;
            }

            public DependencyArrowLine Parent { get; private set; }

            public Point Start { get; private set; }

            public Point End { get; private set; }
        }
    }
}
