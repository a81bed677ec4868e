/*
 * Serializable data for an activity's resource view: project-level defaults for calculation mode,
 * working time per day, scheduling and parent progress, the resources already assigned, the
 * resources still available, the activity's kind and whether it is composite.
 * FormDataExtensionActivityResourcesViewData holds one of these, and
 * FormControlActivityResourcesViewData holds that extension, giving a three-level nesting.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityDialogActivityResourcesViewData : ViewData
    {
        [DataMember]
        public ActivityCalculationMode ProjectDefaultActivityCalculationMode { get; set; }
        [DataMember]
        public long ProjectDefaultWorkingTimePerDay { get; set; }
        [DataMember]
        public ActivitySchedulingKind ProjectDefaultActivitySchedulingKind { get; set; }
        [DataMember]
        public ParentActivityProgressCalculationKind ProjectParentActivityProgressCalculation { get; set; }
        [DataMember]
        public RiaFramework.RiaViewData.EntityId ProjectId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityDialogActivityResourceViewData> ActivityResources { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableActivityResourceViewData> AvailableActivityResources { get; set; }
        [DataMember]
        public ActivityKind ActivityKind { get; set; }
        [DataMember]
        public bool IsCompositeActivity { get; set; }
    }
}
