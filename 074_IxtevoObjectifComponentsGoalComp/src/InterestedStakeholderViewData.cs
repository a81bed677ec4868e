using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// InterestedStakeholderViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    [ViewDataExtension( "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData", "AdditionalChildren" )]
    public class InterestedStakeholderViewData : ViewData
    {
        /// <summary>
        /// The weight defines the value of the user requirement according to the viewpoint of the given stakeholder.
        /// </summary>
        [DataMember]
        public long Weight { get; set; }

        /// <summary>
        /// Name of the stakeholder that have an interest to this requirement.
        /// </summary>
        [DataMember]
        public string StakeholderName { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData.Id">Id</see> of the stakeholder
        /// </summary>
        [DataMember]
        public EntityId StakeholderId { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData.Id">Id</see> of the target element on the diagram
        /// </summary>
        [DataMember]
        public EntityId TargetElementId { get; set; }

        /// <summary>
        /// Identifier of the stakeholder.
        /// 
        /// Can be <c>null</c>
        /// </summary>
        [DataMember]
        public string StakeholderIdentifier { get; set; }
        /// <summary>
        /// Name of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public string StakeholderStereoTypeName { get; set; }

        /// <summary>
        /// Id of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public EntityId StakeholderStereoTypeId { get; set; }

        /// <summary>
        /// Stereotype hierarchy of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public string StakeholderStereoTypeHierarchy { get; set; }
    }
}
