/*
 * Wraps a single collection of ProjectPlanRevisionViewData children so that a list of revisions
 * can travel as one ViewData object.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRevisionsViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ProjectPlanRevisionViewData> ActivityRevisions { get; set; }
    }
}
