/*
 * Serves the dialog for a link on a package diagram that points to a package Import; the link's
 * editable content is a nested PackageImportDialogData. Loading an existing link queries the
 * nested import view one level shallower, passes on child counts fetched at the top level, and
 * takes the owner from the diagram. A new link gets its owner and an initialised nested view from
 * the parent. Saving either inserts a new import, re-points the link to a chosen existing one and
 * updates it, or clears it, then saves the link. Creating attaches the link to a diagram or
 * another element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageImportLinkDialogDataService : EntityViewDataServiceBase<PackageImportLinkDialogData, PackageImportLink>
    {
        protected override void CopyFromEntity(RiaSession session, PackageImportLinkDialogData resultViewData, object parentEntity, PackageImportLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested import view loads one level shallower. For example, depth 2 gives 1, and
            // depth 1 gives 0. Math.Max keeps depth 0 at 0 instead of −1.
            int grandChildDepth = Math.Max(0, depth - 1);

            object parentEntityOfElement = parentEntity;
            
            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Counts are only computed at depth 1. They are forwarded to the nested query,
                    // which receives null at deeper levels.
                    childCounts = GetGrandChildCounts(session, ownerEntityId);
                }

                if (sourceEntity.PackageImport != null)
                {
                    // A link without an import leaves SemanticElement unset.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PackageImportDialogData>(session, sourceEntity.PackageImport, grandChildDepth, filter, childCounts);
                }

                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // For a new link, the nested import view is initialised from the same parent the
                // link will belong to.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PackageImportDialogData>(session, parentEntityOfElement, grandChildDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PackageImportLink targetEntity, PackageImportLinkDialogData sourceViewData)
        {
            if (sourceViewData.SemanticElement != null)
            {
                // A transient nested view is inserted first to create a new Import. The link is
                // then pointed at the entity read back by the returned id.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.PackageImport = EntityService.QueryEntity<Import>(session, entityId);
                }
                else
                {
                    // The import is re-queried only when the link has none or the ids differ, so
                    // choosing another existing import re-points the link. The update that follows
                    // writes the edits to whichever import is now referenced.
                    if ((targetEntity.PackageImport == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PackageImport)))
                    {
                        targetEntity.PackageImport = EntityService.QueryEntity<Import>(session, sourceViewData.SemanticElement.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            else
            {
                // Clearing the nested view detaches the import from the link. This method does not
                // delete the import.
                targetEntity.PackageImport = null;
            }

            session.SaveOrUpdate(targetEntity);
        }


        protected override PackageImportLink CreateEntity(RiaSession session, object parentEntity)
        {
            PackageImportLink targetEntity = null;

            // A PackageDiagram parent is checked first and becomes the link's diagram. Any other
            // IElement becomes the parent of the link's Instance instead.
            if (parentEntity is PackageDiagram)
            {
                PackageDiagram parentElement = (PackageDiagram)parentEntity;

                targetEntity = new PackageImportLink(session);

                targetEntity.PackageDiagram = parentElement;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                targetEntity = new PackageImportLink(session);

                targetEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
    }
}
