/*
 * Wraps one backlog view as a single child view, so a backlog view can list nested backlog views
 * through a collection of these compositions and so form a recursive tree.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogBacklogCompositionViewData: ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogBacklogViewViewData ChildCustomizedViewType { get; set; }
    }
}
