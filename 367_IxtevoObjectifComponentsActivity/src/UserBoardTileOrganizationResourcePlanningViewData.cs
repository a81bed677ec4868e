using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Represents the user board tile data for the organization resource planning chart
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserBoardTileViewData", "TileContents")]
    public class UserBoardTileOrganizationResourcePlanningViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the organization resource planning data points
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationResourcePlanningDataPointViewData> OrganizationResourcePlanningDataPoints { get; set; }
    }
}
