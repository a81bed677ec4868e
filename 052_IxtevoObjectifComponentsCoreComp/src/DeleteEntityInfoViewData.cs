/*
 * Describes an entity before deletion: its name and a child view collection of the references to
 * it.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Each reference carries its own name, stereotype name and numeric identifier.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DeleteEntityInfoViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DeleteEntityReferenceViewData> References { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
