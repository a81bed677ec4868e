/*
 * Maps OrganizationResourceChartInstance entities to and from their general view data (name,
 * stereotype and owner), creates new ones under a package or element, and adds them to a package's
 * child list through an extension hook. The stereotype hierarchy comes from the chart's own
 * StereoType, while the stereotype id and name shown and written come from its wrapped Instance.
 * LoadExtendingEntities is static and lazy: nothing is queried until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
   public class OrganizationResourceChartInstanceViewDataService : EntityViewDataServiceBase<OrganizationResourceChartInstanceViewData, OrganizationResourceChartInstance>
   {
      protected override void CopyFromEntity(RiaSession session, OrganizationResourceChartInstanceViewData resultViewData, object parentEntity, OrganizationResourceChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // The hierarchy is read from the chart's StereoType, not from Instance.StereoType, which
         // supplies the id and name below; the two can differ.
         if (sourceEntity != null && sourceEntity.StereoType != null)
         {
            resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
         }
         if (sourceEntity != null)
         {
            resultViewData.Name = sourceEntity.Instance.Name;
            if (sourceEntity.Instance.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
               resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.Package != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            }
         }
         else if (parentEntity != null)
         {
            // No chart yet: the caller's parent is recorded as owner so a new one can be attached
            // there.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }       
      }

      protected override void CopyToEntity(RiaSession session, OrganizationResourceChartInstance targetEntity, OrganizationResourceChartInstanceViewData sourceViewData)
      {
         targetEntity.Instance.Name = sourceViewData.Name;
         // The stereotype is always replaced from StereoTypeId, with whatever QueryEntity returns
         // for that id; the chart's own StereoType is not touched here.
         targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);        
         session.SaveOrUpdate(targetEntity);
      }
      /// <summary>
      /// Same rules as the dialog service: package parent sets Package, element parent sets
      /// Instance.Parent, wrappers are unwrapped recursively, anything else yields null, and
      /// parentEntity must not be null.
      /// </summary>
      protected override OrganizationResourceChartInstance CreateEntity(RiaSession session, object parentEntity)
      {
         OrganizationResourceChartInstance result = null;
         if (parentEntity is IPackage)
         {
            IPackage parentPackage = (IPackage)parentEntity;
            result = new OrganizationResourceChartInstance(session);
            result.Package = parentPackage;
         }
         else if (parentEntity is IElement)
         {
            IElement parentElement = (IElement)parentEntity;
            result = new OrganizationResourceChartInstance(session);
            result.Instance.Parent = parentElement;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return result;
      }

      /// <summary>
      /// Supplies extra children for a parent view data only when all three checks hold: the exact
      /// full type name of the org package view data, the "AdditionalChildren" extension point, and
      /// an IPackage parent; any other combination yields an empty sequence.
      /// </summary>
      public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
                                                                    RiaSession session,
                                                                    Type parentViewDataType,
                                                                    string extensionPointName,
                                                                    object parentEntity,
                                                                    IEnumerable<Filter> filter)
      {
         if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" &&
                extensionPointName == "AdditionalChildren"
                && parentEntity is IPackage)
         {
            // The package's chart instances are filtered under the key
            // "OrganizationResourceChartInstances" before being returned.
            foreach (var extendingEntity in GetItems(
                                                 session,
                                                 ((IPackage)parentEntity).GetOrganizationResourceChartInstances(session),
                                                 "OrganizationResourceChartInstances",
                                                 filter))
            {
               // Each chart is paired with the view data type the caller should use to show it.
               yield return new KeyValuePair<object, Type>(extendingEntity, typeof(OrganizationResourceChartInstanceViewData));
            }
         }
      }
   }
}
