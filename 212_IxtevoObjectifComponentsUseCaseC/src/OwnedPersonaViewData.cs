/*
 * Carries a persona's id, identifier, name and stereotype, plus the id of a persona scenario, as a
 * serializable data contract with no behavior.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class OwnedPersonaViewData : ViewData {
        /// <summary>
        /// The hierarchy is a plain string on the wire; this class gives it no structure, so any
        /// format inside it is up to the code that writes and reads it.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId PersonaId { get; set; }
        [DataMember]
        public string PersonaIdentifier { get; set; }
        [DataMember]
        public string PersonaName { get; set; }
        [DataMember]
        public EntityId PersonaStereoTypeId { get; set; }
        [DataMember]
        public string PersonaStereoTypeName { get; set; }
        [DataMember]
        public EntityId PersonaScenarioId { get; set; }
    }
}
