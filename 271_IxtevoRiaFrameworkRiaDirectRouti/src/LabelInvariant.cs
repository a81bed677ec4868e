using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    /// <summary>
    /// Defines hints (or constraints) regarding how to manage an edge's labels. 
    /// </summary>
    internal class LabelInvariant
    {
        private double _invariantNodeDistance;

        public double EdgeDistance { get; set; }    // 0..<Infinity; stated absolute then considered perpendicular to the edge, otherwise along the edge.

        public double InvariantNodeDistance
        {
            get { return this._invariantNodeDistance; }

            // For a middle label, a value outside (0,1) is replaced by 0.5. End labels keep any
            // value unchanged.
            set { this._invariantNodeDistance = this.IsMiddleLabel && !(0 < value && value < 1) ? 0.5 : value; }    // 0<...<1; It has no unit whether absolute or relative as a distance. For a middle label it is a boolean flag "relative to nodeA" if <=0.5; "relative to nodeB" if >0.5. It must not be 0.0 or 1.0. 
        }

        public bool IsMiddleLabel { get; private set; }

        public LabelInvariant(double invariantNodeDistance, double edgeDistance, bool isMiddleLabel)
        {
            // This must be set before InvariantNodeDistance because that setter reads
            // IsMiddleLabel.
            this.IsMiddleLabel = isMiddleLabel;
            this.EdgeDistance = edgeDistance;
            this.InvariantNodeDistance = invariantNodeDistance;
        }
    }
}
