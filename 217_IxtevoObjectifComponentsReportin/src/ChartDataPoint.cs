using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    /// <summary>
    /// One X position of a chart; each entry in YValues becomes a point on the curve named by its
    /// key.
    /// </summary>
    public class ChartDataPoint
    {
        public DateTime XValue { get; set; }

        public byte[] Icon { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// value with its Key. If there is more than one value provided a multi curve chart should be rendered.
        /// The Key can be user for the curve name.
        /// </summary>
        public Dictionary<string, double> YValues { get; set; }
    }
}
