/*
 * Lists the activity stereotypes available in a project plan: a child collection of context
 * stereotype entries plus two plain lists of stereotype ids, one for create rights and one for
 * edit rights.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectPlanAvailableActivityStereotypesViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ProjectContextStereoTypeViewData> ContextStereoTypes { get; set; }
		
		/// <summary>
		/// Ids are stored as strings, not EntityId, so callers compare them as text.
		/// </summary>
		[DataMember]
		public List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }
		
		[DataMember]
		public List<string> ActivityStereoTypeIdsWithEditRights { get; set; }
    }
}
