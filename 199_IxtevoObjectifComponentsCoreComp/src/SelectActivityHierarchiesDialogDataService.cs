/*
 * Fills the dialog for choosing activity hierarchies from a Project with its short name, name,
 * stereotype, owner and root activities, mapped as a child collection. Root activities pass
 * through GetItems with the caller's filter before being mapped at the same depth. With no
 * project, only the owner id is set, from the parent entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
   #region Class: SelectActivityHierarchiesDialogDataService

   /// <summary>
   /// Responsible for mapping instances between Entity and ViewData objects.
   /// </summary>
   public class SelectActivityHierarchiesDialogDataService :
       EntityViewDataServiceBase<SelectActivityHierarchiesDialogData, Project>
   {
      protected override void CopyFromEntity(RiaSession session, SelectActivityHierarchiesDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth,
                                                  IEnumerable<Filter> filter)
      {
         // Setup an empty list for deeper levels of roots data objects
         IEnumerable<Activity> rootActivities = new List<Activity>();

         if (sourceEntity != null)
         {
            // Replaces the empty default list with the project's filtered root activities.
            rootActivities = GetItems<Activity>(session, sourceEntity.RootActivities, "RootActivities", filter);
         }

         if (sourceEntity != null)
         {

            GrandChildCounts grandChildCounts = null;
               
            // Grandchild counts are computed only at depth 1 and passed along with the root
            // activities; deeper levels pass null.
            if (depth == 1)
            {
               EntityId id = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, id);
            }
            resultViewData.ShortName = sourceEntity.ShortName;

            resultViewData.Name = sourceEntity.Name;
               
            // A project without a stereotype leaves both stereotype fields at their defaults.
            if (sourceEntity.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
               resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
            }

            resultViewData.RootActivities = ViewDataServiceFactory.QueryViewDataCollection<CoreActivityViewData>(session, rootActivities, depth, filter, grandChildCounts);

            // The owner id is set only when the project has an owner.
            if (sourceEntity.Owner != null)
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
         }
         else if (parentEntity != null)
         {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }
   }
   #endregion
}
