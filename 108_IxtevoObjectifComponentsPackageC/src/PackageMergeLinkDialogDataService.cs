/*
 * Serves the dialog for a link on a package diagram that points to a PackageMerge; the link's
 * editable content is a nested PackageMergeDialogData. Loading an existing link queries the nested
 * merge view one level shallower, forwards child counts gathered at the top level, and sets the
 * owner to the link's diagram. A new link takes its owner and an initialised nested view from the
 * parent. Saving inserts a new merge, re-points the link to an existing one and updates it, or
 * clears the reference, then saves the link. Creating attaches the link to a diagram or other
 * element.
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
    public class PackageMergeLinkDialogDataService : EntityViewDataServiceBase<PackageMergeLinkDialogData, PackageMergeLink>
    {
        protected override void CopyFromEntity(RiaSession session, PackageMergeLinkDialogData resultViewData, object parentEntity, PackageMergeLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested merge view loads one level shallower. For example, depth 3 gives 2, and
            // depth 0 stays 0 because of Math.Max.
            int grandChildDepth = Math.Max(0, depth - 1);

            object parentEntityOfElement = parentEntity;
            
            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Child counts are gathered only for the top-level origin and passed on to the
                    // nested merge query. At other depths null is passed.
                    childCounts = GetGrandChildCounts(session, ownerEntityId);
                }

                if (sourceEntity.PackageMerge != null)
                {
                    // If the link has no merge, SemanticElement is left unset.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PackageMergeDialogData>(session, sourceEntity.PackageMerge, grandChildDepth, filter, childCounts);
                }

                if (sourceEntity.PackageDiagram != null)
                {
                    // The owner is the diagram holding the link. A link without a diagram leaves
                    // OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // For a new link, the nested merge view is initialised from the parent the link
                // will be created under.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PackageMergeDialogData>(session, parentEntityOfElement, grandChildDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PackageMergeLink targetEntity, PackageMergeLinkDialogData sourceViewData)
        {
            if (sourceViewData.SemanticElement != null)
            {
                // A transient nested view creates a new PackageMerge first. The link is then set
                // to the entity read back by the id the insert returns.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, entityId);
                }
                else
                {
                    // The link is only re-pointed when it has no merge or a different id was
                    // chosen. The update then applies the edits to the merge it now references.
                    if ((targetEntity.PackageMerge == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PackageMerge)))
                    {
                        targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, sourceViewData.SemanticElement.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            else
            {
                // A null nested view removes the reference from the link. The merge itself is not
                // deleted here.
                targetEntity.PackageMerge = null;
            }

            session.SaveOrUpdate(targetEntity);
        }


        protected override PackageMergeLink CreateEntity(RiaSession session, object parentEntity)
        {
            PackageMergeLink targetEntity = null;

            // A diagram parent sets the link's PackageDiagram, and is checked before the general
            // IElement case, which sets the parent of the link's Instance.
            if (parentEntity is PackageDiagram)
            {
                PackageDiagram parentElement = (PackageDiagram)parentEntity;

                targetEntity = new PackageMergeLink(session);

                targetEntity.PackageDiagram = parentElement;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                targetEntity = new PackageMergeLink(session);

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
