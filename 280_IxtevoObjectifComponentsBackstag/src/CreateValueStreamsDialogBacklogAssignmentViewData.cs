/*
 * Data contract for a backlog assignment step that pairs two child collections: source value
 * streams, each with its backlogs and packages, and backlog views with their context elements.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogBacklogAssignmentViewData: ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogSourceValueStreamViewData> ValueStreams { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogBacklogViewViewData> BacklogViews { get; set; }
    }
}
