using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
   /// <summary>InStep workspace data service for OrganizationNavigationBarDialogData view data class.</summary>
   public class OrganizationNavigationBarDialogDataService : EntityViewDataServiceBase<OrganizationNavigationBarDialogData, Organization>
   {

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
      protected override void CopyFromEntity( RiaSession session, OrganizationNavigationBarDialogData resultViewData, object parentEntity,
         Organization sourceEntity, Type entityType,
         int depth, IEnumerable<Filter> filter)
      {
         // Always empty, so Packages below is built from an empty collection.
         var parentPackages = new List<IPackage>();
         // Must remain a List; the casts below append to it and throw if LoadExtendingEntities
         // returns another type.
         IEnumerable<KeyValuePair<object, Type>> publicViewgroups = new List<KeyValuePair<object, Type>>();
         if (sourceEntity != null)
         {
            publicViewgroups = ViewDataServiceFactory.LoadExtendingEntities<OrganizationNavigationBarDialogData>(session, "PublicViewGroups", sourceEntity, filter);
         }

         IEnumerable<KeyValuePair<object, Type>> privateViewGroups = new List<KeyValuePair<object, Type>>();
         if (sourceEntity != null)
         {
            privateViewGroups = ViewDataServiceFactory.LoadExtendingEntities<OrganizationNavigationBarDialogData>(session, "PrivateViewGroups", sourceEntity, filter);
         }

         if (sourceEntity != null)
         {
            resultViewData.QueryTimeStamp = DateTime.UtcNow;

            var databaseUser = session.GetDatabaseUser( );
            // Private view groups here hang off the session user rather than a project user, so a
            // missing user disables them.
            var user = session.GetSessionUserOrDefault();
            resultViewData.ArePrivateViewGroupsEnabled = user != null;
            if (user != null)
            {
               resultViewData.CurrentUserId = EntityService.GetEntityId( session, user);
            }

            // Unlike the project service, every organization view group is listed as public
            // without an admin or group-membership check; IsAdmin is only reported to the view
            // data.
            resultViewData.IsAdmin = databaseUser.IsAdminInContext(sourceEntity);

            var publicEntities = sourceEntity.ViewGroups.ToList();
            if (publicEntities.Count > 0)
            {
               ((List<KeyValuePair<object, Type>>)publicViewgroups).AddRange(publicEntities.Select(cur => new KeyValuePair<object, Type>(cur, typeof(NavigationBarDialogViewGroupViewData))));
            }

            if (user != null && user.ViewGroups.Count > 0)
            {
               // A user's view groups span organizations; only those whose UserOrganization is
               // this organization are kept.
               var privateEntities = user.ViewGroups.Where(vg => vg.UserOrganization == sourceEntity).ToList();
               if (privateEntities.Count > 0)
               {
                  ((List<KeyValuePair<object, Type>>)privateViewGroups).AddRange(privateEntities.Select(cur => new KeyValuePair<object, Type>(cur, typeof(NavigationBarDialogViewGroupViewData))));
               }
            }
         }

         if (sourceEntity != null)
         {
            GrandChildCounts grandChildCounts = null;
            // Counts are fetched only when the query depth is one; otherwise null is passed down.
            if (depth == 1)
            {
               var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, parentEntityId);
            }
            resultViewData.PublicViewGroups = ViewDataServiceFactory.QueryViewDataCollection< ViewData>( session, publicViewgroups, depth, filter, grandChildCounts);
            resultViewData.PrivateViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>( session, privateViewGroups, depth, filter, grandChildCounts );

            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else
         {
            if (parentEntity != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
         }

         // Set whether or not an organization is present.
         resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection< OrgPackageViewData>(session, parentPackages, depth, filter);
      }

      /// <summary>Copies data from view data to entity.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="targetEntity">Target entity.</param>
      /// <param name="sourceViewData">Source view data.</param>
      protected override void CopyToEntity( RiaSession session, Organization targetEntity, OrganizationNavigationBarDialogData sourceViewData )
      {
         session.SaveOrUpdate( targetEntity );
      }
      /// <summary>Creates viewdata domain entity instance.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="parentEntity">Parent entity.</param>
      /// <returns>Instance.</returns>
      protected override Organization CreateEntity(RiaSession session, object parentEntity)
      {
         Organization result = null;

         // Checked before IElement so an organization parent gets a child organization linked
         // through ParentOrganization.
         if (parentEntity is Organization)
         {
            var parentOrg = (Organization)parentEntity;
            result = new Organization();
            result.ParentOrganization = parentOrg;
         }
         else if (parentEntity is IElement)
         {
            var parent = (IElement)parentEntity;
            result = new Organization();
            parent.AddItemToOwnedElements(result);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType()))
         {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance( ));            
         }
         return result;
      }
   }
}
