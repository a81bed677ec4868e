/*
 * Tile content info carrying only ViewTypeUuid. It is held as a string rather than a Guid, so its
 * format is not checked during deserialization.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class UserBoardTileContentInfoViewData : ViewData
    {
        [DataMember]
        public string ViewTypeUuid { get; set; }

    }
}
