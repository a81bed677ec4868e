using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Settings for one earned value chart instance. EarnedValueCalculationMode is sent as a raw
    /// Int64, so its values must stay in step with the enum on the other side.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueChartInstanceDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the planning revision point id.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PlanningRevisionPointId { get; set; }

        /// <summary>
        /// Gets or sets a text to be displayed on the EVA chart for this instance
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the mode that EV (Earned Value) should be calculated.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 EarnedValueCalculationMode { get; set; }

        /// <summary>
        /// The name of the activity the chart is built for, shown in the dialog.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ContextActivityName { get; set; }

        /// <summary>
        /// The activity whose revisions are listed in ContextActivityRevisionsView.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ContextActivityId { get; set; }

        /// <summary>
        /// Revisions
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public ActivityRevisionsViewData ContextActivityRevisionsView { get; set; }
    }
}
