/*
 * A ViewData subclass that adds a single Name string as a serialized data member.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// The serializer matches data by this namespace plus member names, so both ends must agree on
    /// them.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class ReqDescriptiveUrlViewData : ViewData
    {
        /// <summary>
        /// Gets or sets  the name property
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }
    }
}
