/*
 * Lists, for a project, the activity stereotypes the current database user may use, along with the
 * ids of those the user may create and edit. Rights come from EntityQueryService for the global
 * stereotype named Activity. The context stereotypes it returns are converted into
 * ProjectContextStereoTypeViewData. Writing changes no fields and only saves the project, and
 * CreateEntity attaches a new project to an organization or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
 public class ProjectPlanAvailableActivityStereotypesViewDataService : EntityViewDataServiceBase<ProjectPlanAvailableActivityStereotypesViewData, Project>
 {
   protected override void CopyFromEntity(RiaSession session, ProjectPlanAvailableActivityStereotypesViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
   {
     var maxSearchDepth = Math.Max(0, depth - 1);
     // Starts empty so the final conversion always has a collection, even with no project, no
     // database user or no Activity stereotype; in those cases the rights id lists are left unset.
     IEnumerable<IStereoType> contextStereoTypes = new List<IStereoType>();
     if (sourceEntity != null)
     {
       var databaseUser = session.GetDatabaseUser();
       // The stereotype is looked up only when there is a database user.
       var activityStereoType = databaseUser != null ? session.GetGlobalStereoTypeByName("Activity") : null;
       if (databaseUser != null && activityStereoType != null)
       {
         AvailableStereoTypesWithRightsInfo activityStereoTypesWithRights = EntityQueryService.GetAvailableStereoTypesWithRights(session, databaseUser, activityStereoType, sourceEntity, false, true);
         contextStereoTypes = activityStereoTypesWithRights.ContextStereoTypes;
         // Ids are stored as strings, one for each stereotype the rights info lists.
         resultViewData.ActivityStereoTypeIdsWithCreateRights = activityStereoTypesWithRights.StereoTypesWithCreateRight.Select(st => st.Id.ToString()).ToList();
         resultViewData.ActivityStereoTypeIdsWithEditRights = activityStereoTypesWithRights.StereoTypesWithEditRight.Select(st => st.Id.ToString()).ToList();
       }
     }

     if (sourceEntity != null)
     {
       if (depth == 1)
       {
         var entityId = EntityService.GetEntityId(session, sourceEntity);
         GetGrandChildCounts(session, entityId);
       }

       if (sourceEntity.Owner != null)
       {
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
       }
     }
     else if (parentEntity != null)
     {
       resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
     }

     // Runs on every call, including the parent-only case, where it converts the empty list.
     resultViewData.ContextStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ProjectContextStereoTypeViewData>(session, contextStereoTypes, depth, filter);
   }

   protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectPlanAvailableActivityStereotypesViewData sourceViewData)
   {
     // Nothing from the view data is copied; the project is only saved.
     session.SaveOrUpdate(targetEntity);
   }

   protected override Project CreateEntity(RiaSession session, object parentEntity)
   {
     Project result = null;

     // Organization is tested first, and such a parent sets ParentOrganization; any other IElement
     // parent gets the project added to its owned elements.
     if (parentEntity is Organization organization)
     {
       result = new Project();
       result.ParentOrganization = organization;
     }
     else if (parentEntity is IElement element)
     {
       result = new Project();
       element.AddItemToOwnedElements(result);
     }
     else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
     {
       // Wrapped parents are unwrapped and retried; any other parent returns null.
       result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
     }
     return result;
   }
 }
}
