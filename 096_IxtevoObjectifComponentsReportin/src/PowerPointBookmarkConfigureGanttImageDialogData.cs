/*
 * Carries a single Parameter string for a Gantt image bookmark dialog as a data contract, with no
 * logic or validation of its own.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class PowerPointBookmarkConfigureGanttImageDialogData : ViewData
    {
        [DataMember]
        public string Parameter
        { get; set; }
    }
}
