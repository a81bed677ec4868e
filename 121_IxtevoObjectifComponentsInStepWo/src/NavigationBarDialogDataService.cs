using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
   /// <summary>InStep workspace data service for NavigationBarDialogData view data class.</summary>
   public class NavigationBarDialogDataService : EntityViewDataServiceBase<NavigationBarDialogData, Project>
   {
      /// <summary>Creates viewdata domain entity instance.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="parentEntity">Parent entity.</param>
      /// <returns>Instance.</returns>
      protected override Project CreateEntity(RiaSession session, object parentEntity)
      {
         // Stays null when the parent is none of the handled kinds, so callers receive null rather
         // than an exception.
         Project result = null;

         // Organization is tested before IElement so an organization parent sets
         // ParentOrganization instead of taking the generic owned-elements path.
         if (parentEntity is Organization)
         {
            var parentOrg = (Organization)parentEntity;
            result = new Project();
            result.ParentOrganization = parentOrg;
         }
         else if (parentEntity is IElement)
         {
            var parent = (IElement)parentEntity;
            result = new Project();
            parent.AddItemToOwnedElements(result);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType()))
         {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance( ));
         }
         return result;
      }

      /// <summary>Collects the public view groups of the project visible to the given user.</summary>
      /// <param name="sourceEntity">Project whose view groups are collected.</param>
      /// <param name="databaseUser">Current database user.</param>
      /// <returns>View groups paired with their view data type.</returns>
      private IEnumerable<KeyValuePair<object, Type>> InitPublicViewGroups(Project sourceEntity, DatabaseUser databaseUser)
      {
         var viewGroups = new List<ViewGroup>();
         // Admins in the project context see every public view group without any group-membership
         // check.
         if (databaseUser.IsAdminInContext(sourceEntity))
         {
            viewGroups.AddRange(sourceEntity.ViewGroups);
         }
         else
         {
            // A user who is neither admin nor a project user gets no public view groups at all.
            var projectUser = databaseUser.GetProjectUser(sourceEntity);
            if (projectUser != null)
            {
               foreach (var viewGroup in sourceEntity.ViewGroups)
               {
                  // A view group with no project groups is open to every project user; otherwise
                  // the user must belong, directly or through nested groups, to at least one of
                  // them.
                  if (viewGroup.ViewGroupProjectGroups.Count > 0 &&
                      !viewGroup.ViewGroupProjectGroups.Any(viewGroupProjectGroupRship => projectUser.IsMemberOfGroupRecursive(viewGroupProjectGroupRship.ProjectGroup)))
                  {
                     continue;
                  }
                  viewGroups.Add(viewGroup);
               }
            }
         }

         // Each group is paired with the view data type that QueryViewDataCollection later builds
         // for it.
         return viewGroups.Select(cur => new KeyValuePair<object, Type>(cur, typeof(NavigationBarDialogViewGroupViewData)));
      }

      /// <summary>Collects the private view groups of the project user belonging to the given user.</summary>
      /// <param name="sourceEntity">Project the project user belongs to.</param>
      /// <param name="databaseUser">Current database user.</param>
      /// <returns>View groups paired with their view data type.</returns>
      private IEnumerable<KeyValuePair<object, Type>> InitPrivateViewGroups(Project sourceEntity, DatabaseUser databaseUser)
      {
         // Private view groups belong to the project user, so a database user without one gets an
         // empty sequence.
         var projectUser = databaseUser.GetProjectUser(sourceEntity);
         if (projectUser != null)
         {
            return projectUser.ViewGroups.Select(cur => new KeyValuePair<object, Type>(cur, typeof(NavigationBarDialogViewGroupViewData)));
         }
         return Enumerable.Empty<KeyValuePair<object, Type>>();
      }

      /// <summary>Copies data from the domain entity to the view data.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="resultViewData">Destination view data.</param>
      /// <param name="parentEntity">Parent entity, may be null. The entity this view data belongs to or the entity under which the
      /// view data may be placed under.</param>
      /// <param name="sourceEntity">Domain entity to copy from.</param>
      /// <param name="entityType">Entity type of the property being copied.</param>
      /// <param name="depth">How deep should the query go in the child hierarchy, first level is always created, parameter applies to
      /// any children of the top level entity queried.</param>
      /// <param name="filter">Filtering criteria for collections.</param>
      protected override void CopyFromEntity( RiaSession session, NavigationBarDialogData resultViewData, object parentEntity,
         Project sourceEntity, Type entityType,
         int depth, IEnumerable<Filter> filter)
      {
         // Starts as a List so the casts further down can append to it; LoadExtendingEntities must
         // also return a List, or those casts throw.
         IEnumerable<KeyValuePair<object, Type>> privateViewGroups = new List<KeyValuePair<object, Type>>();
         if (sourceEntity != null)
         {
            privateViewGroups = ViewDataServiceFactory.LoadExtendingEntities<NavigationBarDialogData>(session, "PrivateViewGroups", sourceEntity, filter);
         }

         IEnumerable<KeyValuePair<object, Type>> publicViewGroups = new List<KeyValuePair<object, Type>>();
         if (sourceEntity != null)
         {
            publicViewGroups = ViewDataServiceFactory.LoadExtendingEntities<NavigationBarDialogData>(session, "PublicViewGroups", sourceEntity, filter);
         }

         if (sourceEntity != null)
         {
            // Stamped only when a project is present, recording when this snapshot of visibility
            // was taken.
            resultViewData.QueryTimeStamp = DateTime.UtcNow;

            var databaseUser = session.GetDatabaseUser( );
            var projectUser = databaseUser.GetProjectUser(sourceEntity);
            resultViewData.IsAdmin = databaseUser.IsAdminInContext(sourceEntity);
            // Private groups can only be stored on a project user, so the private section is
            // enabled exactly when one exists.
            resultViewData.ArePrivateViewGroupsEnabled = projectUser != null;
            if (projectUser != null)
            {
               resultViewData.ProjectUserId = EntityService.GetEntityId( session, projectUser);
            }

            ((List<KeyValuePair<object, Type>>)publicViewGroups).AddRange(InitPublicViewGroups(sourceEntity, databaseUser));
            ((List<KeyValuePair<object, Type>>)privateViewGroups).AddRange(InitPrivateViewGroups(sourceEntity, databaseUser));
         }

         if (sourceEntity != null)
         {
            GrandChildCounts grandChildCounts = null;
            // Grandchild counts are gathered only for a depth of one; deeper queries pass null.
            if (depth == 1)
            {
               var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, parentEntityId);
            }
            resultViewData.PrivateViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>( session, privateViewGroups, depth, filter, grandChildCounts );
            resultViewData.PublicViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>( session, publicViewGroups, depth, filter, grandChildCounts );

            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else
         {
            // With no project, the parent entity stands in as owner so the view data can still be
            // placed under it.
            if (parentEntity != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
         }
      }

      /// <summary>Copies data from view data to entity.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="targetEntity">Target entity.</param>
      /// <param name="sourceViewData">Source view data.</param>
      protected override void CopyToEntity( RiaSession session, Project targetEntity, NavigationBarDialogData sourceViewData )
      {
         session.SaveOrUpdate( targetEntity );
      }

      /// <summary>Records the ids of the queried view groups after the view data has been filled.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="resultViewData">Destination view data.</param>
      /// <param name="parentEntity">Parent entity, may be null.</param>
      /// <param name="sourceEntity">Domain entity copied from.</param>
      /// <param name="entityType">Entity type of the property being copied.</param>
      /// <param name="depth">Query depth.</param>
      /// <param name="filter">Filtering criteria for collections.</param>
      protected override void AfterCopyFromEntity( RiaSession session, NavigationBarDialogData resultViewData, object parentEntity,
         Project sourceEntity, Type entityType,
         int depth, IEnumerable<Filter> filter)
      {
         // Runs after CopyFromEntity, so both collections are expected to be set; with no project
         // they stay unset and these lines depend on what the base leaves there.
         resultViewData.QueriedPrivateViewGroupsIds = resultViewData.PrivateViewGroups.Items.Select(vg => vg.EntityId).ToList();
         resultViewData.QueriedPublicViewGroupsIds = resultViewData.PublicViewGroups.Items.Select(vg => vg.EntityId).ToList();
      }
   }
}
