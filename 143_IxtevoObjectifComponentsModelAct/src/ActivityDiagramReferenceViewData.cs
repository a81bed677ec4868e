/*
 * Carries a reference to an activity diagram by id and name, together with the diagram's
 * stereotype data, as a serializable ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramReferenceViewData : ViewData
    {
        /// <summary>
        /// The stereotype hierarchy is a single string whose format this class neither defines nor
        /// checks.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId ActivityDiagramId { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
