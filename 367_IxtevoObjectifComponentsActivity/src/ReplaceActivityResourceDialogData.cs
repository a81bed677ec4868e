/*
 * Carries the state of a dialog for replacing a resource on one activity, identified by ActivityId
 * and ActivityName. It holds three resource lists. The assigned and selected lists use
 * ActivityDialogActivityResourceViewData, the same row type as the assign dialog, while the
 * available list uses AvailableActivityResourceViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceActivityResourceDialogData : ViewData
    {
        [DataMember] public string ActivityName { get; set; }

        [DataMember] public EntityId ActivityId { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityDialogActivityResourceViewData> AssignedActivityResources { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<AvailableActivityResourceViewData> AvailableActivityResources { get; set; }

        [DataMember] public long ProjectDefaultWorkingTimePerDay { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityDialogActivityResourceViewData> SelectedActivityResources { get; set; }
    }
}
