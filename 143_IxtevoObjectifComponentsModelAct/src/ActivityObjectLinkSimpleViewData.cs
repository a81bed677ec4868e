/*
 * Carries one object link's route, edge join kind and stereotype as a serializable ViewData
 * contract that stores values only.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectLinkSimpleViewData : ViewData
    {
        /// <summary>
        /// The waypoints are a single string that this class does not parse or check, so its format
        /// rests on the code that reads and writes it.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
