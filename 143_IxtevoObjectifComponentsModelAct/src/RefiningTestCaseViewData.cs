/*
 * Links a client element to a server element by id, with the server element's name and stereotype
 * hierarchy, in a serializable ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    /// <summary>
    /// Any field added later needs [DataMember], or it is silently
    /// dropped in transit.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class RefiningTestCaseViewData : ViewData
    {
        [DataMember]
        public string ServerElementStereoTypeHierarchy { get; set; }
        /// <summary>
        /// The two ids are independent values, and this class checks neither that they differ nor
        /// that either one is set.
        /// </summary>
        [DataMember]
        public EntityId ClientElementId { get; set; }
        [DataMember]
        public EntityId ServerElementId { get; set; }
        /// <summary>
        /// The name is stored as sent and is not checked against ServerElementId.
        /// </summary>
        [DataMember]
        public string ServerElementName { get; set; }
    }
}
