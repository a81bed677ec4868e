/*
 * Carries the state of a dialog for assigning resources to one activity. It holds the selected
 * resource rows, the project's default working time per day, the activity name, preselected
 * resource ids and a read-only flag.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AssignActivityResourcesDialogData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityDialogActivityResourceViewData> SelectedActivityResources { get; set; }

        [DataMember] public long ProjectDefaultWorkingTimePerDay { get; set; }

        [DataMember] public string ActivityName { get; set; }

        [DataMember] public List<string> PreSelectedResourceIds { get; set; }
        [DataMember] public bool IsReadOnly { get; set; }
    }
}
