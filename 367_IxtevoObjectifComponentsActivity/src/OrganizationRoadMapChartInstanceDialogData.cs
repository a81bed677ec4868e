/*
 * Holds the input of a dialog as a data contract: a name, one string of selected stereotype names,
 * an optional pair of report dates, and a relative interval given as two Int64 values. There is no
 * logic. How ReportMaxDate and the two interval numbers combine is left to the code that reads
 * them.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationRoadMapChartInstanceDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        /// <summary>
        /// One string, not a list: any separator between several names is a convention of the
        /// producing code and is not checked here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String SelectedStereoTypeNames
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable dates, so an unset bound travels as null instead of DateTime.MinValue.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<System.DateTime> ReportMinDate
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<System.DateTime> ReportMaxDate
        {
            get;
            set;
        }

        /// <summary>
        /// Both interval members are plain Int64 values, so any number, negative included, passes
        /// through without a range check.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ReportMaxDateRelativeIntervalTimeUnit
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ReportMaxDateRelativeIntervalCount
        {
            get;
            set;
        }
    }
}
