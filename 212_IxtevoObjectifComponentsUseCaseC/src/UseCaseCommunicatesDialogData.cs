using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseCommunicates dialogs of UseCaseCommunicatesLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseCommunicatesDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementViewData Element { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
        [DataMember]
        public string ActorCardinality { get; set; }
        [DataMember]
        public string ActorConstraints { get; set; }
        [DataMember]
        public string UseCaseCardinality { get; set; }
        [DataMember]
        public string UseCaseConstraints { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
