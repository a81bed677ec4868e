/*
 * Maps an extends relationship, live or as a revision, to and from the data of its dialog.
 * CopyFromEntity loads the user's tab settings and copies note, name and element data. It also
 * fills two collections: the extension points offered by the extended use case, and the
 * relationship's outgoing extension point relationships. When there is no relationship, it fills
 * only the owner id and element data, both taken from the parent. CopyToEntity writes the dialog
 * back and saves it. CreateEntity builds a new relationship attached to its parent, and
 * CopyFromEntityRevision fills the same view data from a revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// DomainService providing constructors for the UseCaseExtendsDialogData dialog viewdata.
    /// </summary>
    public class UseCaseExtendsDialogDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseExtendsDialogData, IExtendsRelationship,
            IExtendsRelationshipRevision>
    {
        /// <summary>
        /// Fills the dialog view data from an existing relationship, or from the parent alone when
        /// sourceEntity is null. Tab settings are loaded in both cases. The two collections start
        /// empty and are filled only when the relationship exists; extension points also need an
        /// extended use case.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            UseCaseExtendsDialogData resultViewData,
            object parentEntity,
            IExtendsRelationship sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Clamped at zero, so depth 0 gives 0 instead of -1 and depth 3 gives 2.
            int childDepth = Math.Max(0, depth - 1);

            // Starts as an empty list, so the collection query below gets an empty sequence rather
            // than null when there is no extended use case.
            IEnumerable<UseCaseExtensionPoint> extensionPoints = new List<UseCaseExtensionPoint>();
            if (sourceEntity != null && sourceEntity.ExtendedUseCase != null)
            {
                // The candidate extension points come from the extended use case, not from the
                // relationship itself.
                extensionPoints =
                    UseCaseEntityWrappersUseCaseExt.GetExtensionPoints(sourceEntity.ExtendedUseCase, session)
                        .Select(itemIn_ExtensionPoints => itemIn_ExtensionPoints);
            }

            IEnumerable<UseCaseExtensionPointRelationship> extensionPointRelationships = new List<UseCaseExtensionPointRelationship>();
            if (sourceEntity != null)
            {
                // The outgoing relationships go through GetItems together with the property name
                // and the caller's filter.
                extensionPointRelationships =
                    GetItems<UseCaseExtensionPointRelationship>(session,
                            UseCaseEntityWrappersExtendsRelationshipExt.GetOutgoingExtensionPointRelationships(
                                sourceEntity, session),
                            "OutgoingExtensionPointRelationships", filter
                        );
            }


            DatabaseUser dbUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // to both collection queries.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.PossibleExtensionPoints = ViewDataServiceFactory
                    .QueryViewDataCollection<UseCaseExtendsDialogExtensionPointViewData>(session, extensionPoints, depth, filter, grandChildCounts);
                resultViewData.ExtensionPointRelationships = ViewDataServiceFactory
                        .QueryViewDataCollection<UseCaseExtendsDialogExtensionPointRelationshipViewData>(
                            session, extensionPointRelationships, depth, filter, grandChildCounts);
                // Without an owner, OwnerEntityId keeps whatever value the view data already held.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no relationship yet, the owner id comes from the parent, and element data
                // is initialized from the parent instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(
                    session, parentEntity, entityType, depth, filter);
            }
        }
        
        /// <summary>
        /// Writes the dialog back into the relationship. Tab settings are stored first, then note,
        /// name and element data. The entity is saved before its owned extension point
        /// relationships are matched against the list edited in the dialog.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IExtendsRelationship targetEntity, UseCaseExtendsDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Note = sourceViewData.Note;
            targetEntity.Name = sourceViewData.Name;

            // A null Element leaves the entity's element data as it was.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity,
                targetEntity.GetOutgoingExtensionPointRelationships(session),
                sourceViewData.ExtensionPointRelationships);
        }
        
        /// <summary>
        /// Builds a new relationship bound to its parent. An IUseCase parent becomes the extending
        /// use case, and an IElement parent takes the relationship as an owned element. A wrapper
        /// is unwrapped and the call retried recursively; any other parent yields null. The
        /// IUseCase check runs first, so a parent that matches both interfaces takes that branch.
        /// </summary>
        protected override IExtendsRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            IExtendsRelationship result = null;
            if (parentEntity is IUseCase)
            {
                var parentUseCase = (IUseCase) parentEntity;
                result = new IExtendsRelationship();
                result.ExtendingUseCase = parentUseCase;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement) parentEntity;
                result = new IExtendsRelationship();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        /// <summary>
        /// Revision counterpart of CopyFromEntity. It fills the same note, name, element data and
        /// two collections. It loads no tab settings and sets no owner id, and it leaves
        /// resultViewData untouched when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            UseCaseExtendsDialogData resultViewData,
            object parentEntity,
            IExtendsRelationshipRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);


            IEnumerable<UseCaseExtensionPointRevision> extensionPoints = new List<UseCaseExtensionPointRevision>();
            if (sourceEntity != null && sourceEntity.ExtendedUseCase != null)
            {
                // Read through the revision extension helper, which yields
                // UseCaseExtensionPointRevision items.
                extensionPoints =
                    UseCaseEntityWrappersRevisionsUseCaseExt.GetExtensionPoints(sourceEntity.ExtendedUseCase, session)
                        .Select(itemIn_ExtensionPoints => itemIn_ExtensionPoints);
            }

            IEnumerable<UseCaseExtensionPointRelationshipRevision> extRevision = new List<UseCaseExtensionPointRelationshipRevision>();
            if (sourceEntity != null)
            {
                extRevision =
                    GetItems<UseCaseExtensionPointRelationshipRevision>(session,
                            sourceEntity.GetOutgoingExtensionPointRelationships(session),
                            "OutgoingExtensionPointRelationships", filter
                        );
            }


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the entity path, counts are fetched only at depth 1 and are otherwise
                // passed as null.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // Unlike the entity overload, this call takes no entityType.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
                resultViewData.PossibleExtensionPoints = ViewDataServiceFactory
                    .QueryViewDataCollection<UseCaseExtendsDialogExtensionPointViewData>(session, extensionPoints, depth, filter, grandChildCounts);
                resultViewData.ExtensionPointRelationships = ViewDataServiceFactory
                    .QueryViewDataCollection<UseCaseExtendsDialogExtensionPointRelationshipViewData>(session, extRevision, depth, filter, grandChildCounts);
            }
        }
    }
}
