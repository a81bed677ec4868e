using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for view data of "DerivingGoal" stereotype.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]

    public class DerivingGoalViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the serverElementName property.
        /// </summary>
        /// 
        [DataMember]
        public string ServerElementName { get; set; }

        /// <summary>
        /// Gets or sets the serverElementId property.
        /// View data id for server element
        /// </summary>
        [DataMember]
        public EntityId ServerElementId { get; set; }

        /// <summary>
        /// Gets or sets the clientElementId property.
        /// View data id for client element
        /// </summary>
        [DataMember]
        public EntityId ClientElementId { get; set; }

        /// <summary>
        /// Gets or sets the goalStereoTypeName property.
        /// </summary>
        /// 
        [DataMember]
        public string GoalStereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the goalStereoTypeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId GoalStereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the goalStereoTypeHierarchy property.
        /// </summary>
        /// 
        [DataMember]
        public string GoalStereoTypeHierarchy { get; set; }
    }
}
