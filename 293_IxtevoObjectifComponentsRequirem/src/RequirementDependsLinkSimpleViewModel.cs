/*
 * Adds a parsed form of the waypoint string to the read-only link view model. The constructor
 * relays each WaypointsAsString change as a WaypointsAsArray change, and the getter parses the
 * string again on every read, so the array is never stored.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaDiagram;
    
    public partial class RequirementDependsLinkSimpleViewModel
    {
        public RequirementDependsLinkSimpleViewModel()
        {
            // WaypointsAsArray has no backing field, so without this relay anything bound to it
            // would not refresh when the waypoint string changes.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "WaypointsAsString")
                {
                    FirePropertyChanged("WaypointsAsArray");
                }
            };
        }

        public Position[] WaypointsAsArray
        {
            get
            {
                if (WaypointsAsString == null)
                {
                    return new Position[0];
                }

                // Entries are separated by spaces and coordinates by commas; for example "10,20
                // 30.5,40" yields two positions, built from 10 and 20 and from 30.5 and 40, and
                // the doubled space is dropped by RemoveEmptyEntries.
                var waypointStrings = WaypointsAsString.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                int count = waypointStrings.Length;
                var result = new Position[count];
                for (int i = 0; i < count; i++)
                {
                    var coord = waypointStrings[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // Invariant culture makes "." the decimal separator on every locale; an entry
                    // without a comma throws IndexOutOfRangeException and a non-numeric part
                    // throws FormatException.
                    result[i] = new Position(Convert.ToDouble(coord[0], System.Globalization.CultureInfo.InvariantCulture),
                                             Convert.ToDouble(coord[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                return result;
            }
        }
    }
}
