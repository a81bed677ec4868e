using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// View data of the derived requirement attribute of a useCase.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData", "AdditionalChildren")]
    public class DerivedRequirementViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the RequirementName property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementName { get; set; }

        /// <summary>
        /// Gets or sets the RequirementId property value.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementId { get; set; }

        /// <summary>
        /// Gets or sets the RequirementIdentifier property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the RequirementStereoTypeName property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementStereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the RequirementStereoTypeId property value.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementStereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the RequirementStereoTypeHierarchy property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the RequirementPlannedWorkload property value.
        /// </summary>
        /// 
        [DataMember]
        public long RequirementPlannedWorkload { get; set; }

        /// <summary>
        /// Gets or sets the RequirementAccumulatedPlannedWorkload property value.
        /// </summary>
        /// 
        [DataMember]
        public long RequirementAccumulatedPlannedWorkload { get; set; }

        /// <summary>
        /// Gets or sets the RequirementIsFixed property value.
        /// </summary>
        /// 
        [DataMember]
        public bool RequirementIsFixed { get; set; }

        /// <summary>
        /// Gets or sets the RequirementContainedReqsCount property value.
        /// </summary>
        /// 
        [DataMember]
        public long RequirementContainedReqsCount { get; set; }
    }
}
