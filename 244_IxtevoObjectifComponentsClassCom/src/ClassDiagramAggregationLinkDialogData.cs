/*
 * Wraps one ClassDiagramAggregationDialogData as a child view, so the aggregation values travel
 * nested inside this link dialog contract rather than as its own fields.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramAggregationLinkDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ClassDiagramAggregationDialogData Aggregation { get; set; }
    }
}
