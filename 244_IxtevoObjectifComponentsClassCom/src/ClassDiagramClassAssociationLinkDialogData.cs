/*
 * Wraps one ClassDiagramClassAssociationDialogData as a child view; it is the association
 * counterpart of the aggregation link dialog data.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramClassAssociationLinkDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ClassDiagramClassAssociationDialogData Association { get; set; }
    }
}
