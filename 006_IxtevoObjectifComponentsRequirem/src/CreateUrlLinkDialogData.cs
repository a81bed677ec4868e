/*
 * Holds one Name string as serializable view data built on ViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Changing this contract namespace renames the serialized type, so it no longer matches data
    /// sent under the old one.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class CreateUrlLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets  the name property
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }
    }
}
