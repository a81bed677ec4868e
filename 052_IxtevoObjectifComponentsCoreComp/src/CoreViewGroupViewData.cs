/*
 * Describes one view group by name, the stereotype it belongs to, a position and a position
 * element id.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CoreViewGroupViewData : RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// DataMember sets no Name, so each property name is also its serialized name, and renaming
        /// a property changes the contract.
        /// </summary>
        [DataMember] public string Name { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        [DataMember] public long Position { get; set; }

        [DataMember] public EntityId ElementPositionId { get; set; }
    }
}
