using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    /// <summary>
    /// Holds the points of one chart plus free-form settings keyed by name; both collections may be
    /// left null by the empty constructor.
    /// </summary>
    public class ChartData
    {
        public ChartData()
        {

        }

        /// <summary>
        /// Values of the X Axis
        /// </summary>
        public List<ChartDataPoint> ChartDataPoints { get; set; }

        /// <summary>
        /// Additional data like "HolidayCalendar", "NumberOfPeriods", ...
        /// </summary>
        public Dictionary<string, object> AddtionalData { get; set; }
    }
}
