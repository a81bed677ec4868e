using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for view data of "Depends" relationship.
    /// This ViewData is provided for the semantic element shown in boxes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDependsLinkSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the name Client property.
        /// </summary>
        /// 
        [DataMember]
        public string ClientRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the Server Element Name property.
        /// </summary>
        /// 
        [DataMember]
        public string ServerRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName property.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the Client Id property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId ClientId { get; set; }

        /// <summary>
        /// Gets or sets the Server Id property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId ServerId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the IsQueryOnly property.
        /// </summary>
        /// 
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
