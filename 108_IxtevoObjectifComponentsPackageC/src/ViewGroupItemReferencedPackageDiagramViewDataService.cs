/*
 * Maps a PackageDiagram entity into a ViewGroupItemReferencedPackageDiagramViewData, and supplies
 * such diagrams as referenced elements of a view group reference item. CopyFromEntity fills the
 * name, stereotype details, element state view and owner id from the entity. When no entity is
 * given, it takes the owner from the parent and initializes a default state view instead.
 * LoadExtendingEntities pairs each diagram found through the parent wrapper's dependency server
 * with this view data type, so the caller can build a view data for each.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class ViewGroupItemReferencedPackageDiagramViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedPackageDiagramViewData, PackageDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedPackageDiagramViewData resultViewData, object parentEntity, PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The null-conditional chain leaves the hierarchy unset when the entity, its instance
            // or its stereotype is missing.
            IStereoType stereoType = sourceEntity?.Instance?.StereoType;
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Grand-child counts are requested with the entity id only at depth 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = (sourceEntity.Instance).Name;
                if ((sourceEntity.Instance).StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, (sourceEntity.Instance).StereoType);
                    resultViewData.StereoTypeName = (sourceEntity.Instance).StereoType.Name;
                }

                // With an entity present, the state view is queried for its instance; the branch
                // for a missing entity initializes it from the parent instead.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The package is the preferred owner. The pattern parent is consulted only when
                // the package is null, and with neither the owner id stays unset.
                if ((sourceEntity.Package) != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }

                if ((sourceEntity.ParentAsPattern) != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

                return;
            }

            // With no source entity, the owner falls back to the parent entity when one is given.
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
        }

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Types are matched by their full-name strings, and if any of the three checks fails
            // the iterator yields nothing. Being an iterator, none of this runs until the result
            // is enumerated.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                AbstractDomainEntityWrapper abstractDomainEntityWrapper = (AbstractDomainEntityWrapper)parentEntity;
                // The filter is passed through to GetItems, and each returned diagram is yielded
                // in the order GetItems gives.
                foreach (PackageDiagram item in GetItems<PackageDiagram>(session, abstractDomainEntityWrapper.GetDomainDependencyServer<PackageDiagram>(session), "DomainDependencyServer", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(ViewGroupItemReferencedPackageDiagramViewData));
                }
            }
        }
    }
}
