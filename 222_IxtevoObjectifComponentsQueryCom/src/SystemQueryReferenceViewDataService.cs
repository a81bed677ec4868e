/*
 * Exposes references to query instances as SystemQueryReferenceViewData. Reading copies the
 * referenced query instance's id and name, the stereotype with its hierarchy, and the owner id. A
 * static extension hook supplies these references as extra children of system package view data,
 * OrgPackage view data and view group reference items. Each case is matched by the parent view
 * data's full type name and the extension point name.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Ansvarig för tjänster i datapaketet System.QueryReferenceViewData.
    /// </summary>
    public class SystemQueryReferenceViewDataService :
        EntityViewDataServiceBase<SystemQueryReferenceViewData, QueryInstanceReference>
    {
        /// <summary>
        /// Without a source entity, only the owner id is taken from the parent. The view data's
        /// name comes from the referenced query instance, not from the reference itself.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemQueryReferenceViewData resultViewData,
            object parentEntity, QueryInstanceReference sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The stereotype hierarchy is filled only when a stereotype is set.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                    resultViewData.Name = sourceEntity.QueryInstance.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Runs as an iterator, so nothing is read until the result is enumerated. The three checks
        /// are independent exact string comparisons plus a type test on the parent, and a parent
        /// matching none yields an empty sequence. Each result pairs a reference with
        /// SystemQueryReferenceViewData, which tells the caller which view data to build.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
            Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Anropas då Package har SystemQueryReferences under sig
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData"
                && extensionPointName == "AdditionalChildren" && parentEntity is IPackage package1)
            {
                // System package view data lists ChildQueryInstanceReferences, while OrgPackage
                // view data below lists QueryInstanceReferences; both pass through GetItems with
                // the filter.
                var systemQueryInstanceReferences = GetItems(session, package1.ChildQueryInstanceReferences,
                        nameof(IPackage.ChildQueryInstanceReferences), filter);
                foreach (var sqr in systemQueryInstanceReferences)
                {
                    yield return new KeyValuePair<object, Type>(sqr, typeof(SystemQueryReferenceViewData));
                }
            }

            // Detta kan vara i OrgPackage, OrgPackageViewDataService kollar extensionpoints, men inte innehåll.  
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData"
                && extensionPointName == "AdditionalChildren" && parentEntity is IPackage package2)
            {
                var systemQueryInstanceReferences = GetItems(session, package2.QueryInstanceReferences,
                        nameof(IPackage.QueryInstanceReferences), filter);
                foreach (var sqr in systemQueryInstanceReferences)
                {
                    yield return new KeyValuePair<object, Type>(sqr, typeof(SystemQueryReferenceViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData"
                && extensionPointName == "ReferencedElements" && parentEntity is ViewGroupReferenceItem viewGroupReferenceItem)
            {
                // The item holds a single reference, so it is wrapped in a one-element array to go
                // through the same filtered GetItems call.
                var systemQueryInstanceReference =
                    GetItems(session, new QueryInstanceReference[] { viewGroupReferenceItem.QueryInstanceReference },
                        nameof(ViewGroupReferenceItem.QueryInstanceReference), filter);
                foreach (var sqr in systemQueryInstanceReference)
                {
                    yield return new KeyValuePair<object, Type>(sqr, typeof(SystemQueryReferenceViewData));
                }
            }
        }
    }
}
