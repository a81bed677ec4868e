/*
 * Builds, for each key of a map from context ids to resource lists, a JSON string that describes
 * the assigned resources. The resources appear either as one joined name string or as a sorted
 * list of initials entries. Both builders create a fresh property object per key, let the caller's
 * initAction fill it, then serialize it with Json.NET. The two Init methods match the initAction
 * signature and fill the context id plus the query and save dialog service and operation ids, one
 * for requirements and one for activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
	public static class AssignedResourcesPropertyHelper
	{
		/// <summary>
		/// Gets AssignedResourceProperty as Dictionary with property. Returned AssignedResourceProperty has name and is serialized.
		/// </summary>
		/// <param name="assignedResources">Dictionary of assigned resourc with property names</param>
		public static Dictionary<string, string> GetAssignedResourcesPropertiesDic(Dictionary<string, List<object>> assignedResources, Action<IAssignedResourcesProperty, string> initAction)
		{
			var dic = new Dictionary<string, string>();
			// Iterates over a copy of the dictionary, but the lists inside are shared with the
			// caller, so the Sort below reorders the caller's lists in place.
			foreach (var items in new Dictionary<string, List<object>>(assignedResources))
			{
				var assignedResourcesProperty = new AssignedResourcesProperty();
				// Passing null as initAction is allowed and leaves the context and dialog fields
				// unset.
				initAction?.Invoke(assignedResourcesProperty, items.Key);

				// Sort uses the default comparer, so every element must be comparable with the
				// others; mixed or non-comparable types make it throw InvalidOperationException.
				// An empty list joins to an empty Names string.
				items.Value.Sort();
				assignedResourcesProperty.Names = string.Join(", ", (items.Value));

				// Keys come from a dictionary, so Add cannot meet a duplicate here.
				dic.Add(items.Key, JsonConvert.SerializeObject(assignedResourcesProperty));
			}

			return dic;
		}

        public static Dictionary<string, string> GetAssignedResourcesInitialsPropertiesDic(Dictionary<string, List<object>> assignedResources, Action<IAssignedResourcesProperty, string> initAction)
        {
            var dic = new Dictionary<string, string>();
            foreach (var items in new Dictionary<string, List<object>>(assignedResources))
            {
				var assignedResourcesProperty = new AssignedResourcesInitialsProperty();
                initAction?.Invoke(assignedResourcesProperty, items.Key);

                // Every element must be an InitialsGridProperty or Cast throws
                // InvalidCastException during ToList. Entries are ordered by IsGroup first and by
                // Name within each IsGroup value, and the input list itself is left unchanged.
                var itemsArrangedByGroups = items.Value.Cast<InitialsGridProperty>().OrderBy(v => v.IsGroup).ThenBy(v => v.Name).ToList();
				
                assignedResourcesProperty.Initials = itemsArrangedByGroups;

                dic.Add(items.Key, JsonConvert.SerializeObject(assignedResourcesProperty));
            }

            return dic;
        }

        /// <summary>
        /// Matches the initAction signature, so passing it to either builder makes each dictionary
        /// key the ContextId.
        /// </summary>
        public static void InitAssignedResourcesPropertyForRequirement(IAssignedResourcesProperty assignedResourcesProperty, string requirementId)
		{
			assignedResourcesProperty.ContextId = requirementId;
			assignedResourcesProperty.QueryDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
			assignedResourcesProperty.QueryDialogOperationId = "QueryUpdateAssociatedProjectUsersDialog";
			assignedResourcesProperty.SaveDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
			assignedResourcesProperty.SaveDialogOperationId = "UpdateAssociatedProjectUsers";
		}

		public static void InitAssignedResourcesPropertyForActivity(IAssignedResourcesProperty assignedResourcesProperty, string activityId)
		{
			assignedResourcesProperty.ContextId = activityId;
			assignedResourcesProperty.QueryDialogModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
			assignedResourcesProperty.QueryDialogOperationId = "QueryReplaceActivityResourceDialog";
			assignedResourcesProperty.SaveDialogModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
			assignedResourcesProperty.SaveDialogOperationId = "UpdateAssignedActivityResources";
		}

    }
}
