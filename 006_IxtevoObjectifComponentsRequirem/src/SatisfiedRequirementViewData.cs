/*
 * Describes a requirement satisfied by another element: the requirement's name, id, stereotype
 * name, stereotype id and hierarchy, plus a client element id. Nine ViewDataExtension attributes
 * attach it to dialog view data types across the use case, package, class, product, block and
 * replication components, each named by a string.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Eight of the targets use the string "AdditionalChildren", and the file product dialog uses
    /// "SatisfiedRequirements". The type names are plain strings, so renaming a target type
    /// elsewhere is not caught by the compiler here.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductDialogViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData", "SatisfiedRequirements")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PartPropertyDialogData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupDialogData", "AdditionalChildren")]
    public class SatisfiedRequirementViewData : ViewData
    {
        [DataMember]
        public string RequirementName { get; set; }

        [DataMember]
        public string RequirementStereoTypeName { get; set; }

        [DataMember]
        public EntityId ClientElementId { get; set; }

        /// <summary>
        /// Serialized under this exact property name in the data contract.
        /// </summary>
        [DataMember]
        public EntityId RequirementtId { get; set; }

        [DataMember]
        public EntityId RequirementStereoTypeId { get; set; }

        [DataMember]
        public string RequirementStereoTypeHierarchy { get; set; }
    }
}
