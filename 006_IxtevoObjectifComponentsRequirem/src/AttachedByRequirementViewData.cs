/*
 * Carries one requirement's display data as a data contract: its name, its stereotype, and its
 * current state with the state's icon, plus three EntityId references. The ViewDataExtension
 * attribute links it to the type named FileProductDialogViewData with the string "Attachments".
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// The contract namespace and the property names form the serialized identity, so renaming
    /// either breaks exchange with peers that still use the old names.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData", "Attachments")]
    public class AttachedByRequirementViewData : ViewData
    {
        [DataMember]
        public string RequirementName { get; set; }

        [DataMember]
        public string RequirementStereoTypeName { get; set; }

        [DataMember]
        public byte[] RequirementCurrentStateIcon { get; set; }

        [DataMember]
        public string RequirementCurrentStateName { get; set; }

        [DataMember]
        public EntityId RequirementId { get; set; }

        [DataMember]
        public EntityId RequirementStereoTypeId { get; set; }

        [DataMember]
        public EntityId RequirementCurrentStateId { get; set; }
    }
}
