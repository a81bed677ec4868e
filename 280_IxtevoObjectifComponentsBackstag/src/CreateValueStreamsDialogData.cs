/*
 * Top-level data for the value stream creation dialog, combining two child views: a portfolio
 * listing the contained value streams and a backlog assignment view with source streams and
 * backlog views.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogData: ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogPortfolioViewData ProjectsView { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogBacklogAssignmentViewData BacklogView { get; set; }
    }
}
