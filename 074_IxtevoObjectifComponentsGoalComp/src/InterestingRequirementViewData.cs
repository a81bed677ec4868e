using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// InterestingRequirementViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class InterestingRequirementViewData : ViewData
    {
        /// <summary>
        /// The weight defines the value of the user requirement according to the viewpoint of the client element.
        /// </summary>
        [DataMember]
        public long Weight { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.RiaFramework.RiaViewData.EntityId">Id</see> of the client element
        /// </summary>
        [DataMember]
        public EntityId ClientElementId { get; set; }

        /// <summary>
        /// Name of the target element the client element has an interest in.
        /// </summary>
        [DataMember]
        public string TargetElementName { get; set; }
        /// <summary>
        /// Name of a <see cref="StereotypeClassViewData">stereotype class</see> that extends an attribute of the EA Tool Element
        /// e.g. for vTool Requirements, the StereotypeStereotypeName can contain RequirementObjective or RequirementSubObjective
        /// </summary>
        [DataMember]
        public string TargetElementStereoTypeName { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.RiaFramework.RiaViewData.EntityId">Id</see> of the target element on the diagram
        /// </summary>
        [DataMember]
        public EntityId TargetElementId { get; set; }
        /// <summary>
        /// Id of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public EntityId TargetElementStereoTypeId { get; set; }

        /// <summary>
        /// Stereotype hierarchy of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public string TargetElementStereoTypeHierarchy { get; set; }
    }
}
