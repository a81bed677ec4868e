/*
 * Gantt view settings kept for each project: paired create and edit lists of stereotype info and
 * of stereotype ids with rights, and a set of stereotypes whose create-activity command is hidden.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
   public interface IGanttViewProjectSettings
   {
      IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }
      IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

      List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }
      List<string> ActivityStereoTypeIdsWithEditRights { get; set; }

      /// <summary>
      /// A HashSet, so each stereotype appears at most once and membership checks are direct.
      /// </summary>
      HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }
   }
}
