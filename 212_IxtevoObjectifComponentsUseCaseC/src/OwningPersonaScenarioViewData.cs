/*
 * Carries a persona scenario's id, name, stereotype id and stereotype name, and a hierarchy
 * string, plus a persona id, as a serializable data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Renaming the class changes its contract name on the wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class OwningPersonaScenarioViewData : ViewData {
        /// <summary>
        /// Members that hold default values are still written, because EmitDefaultValue is left at
        /// its default of true.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId PersonaScenarioId { get; set; }
        [DataMember]
        public string PersonaScenarioName { get; set; }
        [DataMember]
        public EntityId PersonaScenarioStereoTypeId { get; set; }
        [DataMember]
        public string PersonaScenarioStereoTypeName { get; set; }
        [DataMember]
        public EntityId PersonaId { get; set; }
    }
}
