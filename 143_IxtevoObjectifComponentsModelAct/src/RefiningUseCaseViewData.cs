/*
 * Relates a client element to a target use case by id, with the use case's name and stereotype
 * hierarchy, in a serializable ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class RefiningUseCaseViewData : ViewData
    {
        [DataMember]
        public string TargetUseCaseStereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId TargetUseCaseId { get; set; }
        [DataMember]
        public string TargetUseCaseName { get; set; }
        /// <summary>
        /// ClientElementId is independent of the target fields, and nothing here checks that any of
        /// them is set.
        /// </summary>
        [DataMember]
        public EntityId ClientElementId { get; set; }
    }
}
