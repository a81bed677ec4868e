using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// View data of the derived requirement attribute of a Goal.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData", "AdditionalChildren")]
    public class GoalDerivedRequirementViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the RequirementName property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementName { get; set; }

        /// <summary>
        /// Gets or sets the RequirementIdentifier property value.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the RequirementId property value.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName property value.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId property value.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy property value.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
