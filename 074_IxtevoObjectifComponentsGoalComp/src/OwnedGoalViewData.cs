using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// OwnedGoalViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class OwnedGoalViewData : ViewData
    {
        /// <summary>
        /// The weight defines the value of the user requirement according to the viewpoint of the goal owner.
        /// </summary>
        [DataMember]
        public long Weight { get; set; }

        /// <summary>
        /// Name of the owned goal connected to the user requirement.
        /// </summary>
        [DataMember]
        public string TargetGoalName { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.RiaFramework.RiaViewData.EntityId">Id</see> of the target goal
        /// </summary>
        [DataMember]
        public EntityId TargetGoalId { get; set; }
        /// <summary>
        /// Name of a <see cref="StereotypeClassViewData">stereotype class</see> that extends an attribute of the EA Tool Element
        /// e.g. for vTool Requirements, the StereotypeStereotypeName can contain RequirementObjective or RequirementSubObjective
        /// </summary>
        [DataMember]
        public string TargetGoalStereoTypeName { get; set; }

        /// <summary>
        /// Id of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        /// </summary>
        [DataMember]
        public EntityId TargetGoalStereoTypeId { get; set; }
        /// <summary>
        /// Stereotype hierarchy of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public string TargetGoalStereoTypeHierarchy { get; set; }
    }
}
