/*
 * Maps a use case generalization, live or as a revision, to and from the data of its dialog.
 * CopyFromEntity loads the user's tab settings. It then copies note, name, element data and the
 * owner id from the generalization, or, when there is none, takes the owner id from the parent and
 * initializes the element data. CopyToEntity writes the settings and fields back, then saves the
 * entity. CreateEntity builds a new generalization attached to its parent, and
 * CopyFromEntityRevision copies only note, name and element data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// DomainService providing constructors for the UseCaseGeneralizationDialogData dialog viewdata.
    /// </summary>
    public class UseCaseGeneralizationDialogDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseGeneralizationDialogData, IUseCaseGeneralization,
            IUseCaseGeneralizationRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseGeneralizationDialogData resultViewData,
            object parentEntity, IUseCaseGeneralization sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // Clamped at zero, so depth 0 gives 0 instead of -1.
            int childDepth = Math.Max(0, depth - 1);

            // Tab settings are loaded whether or not a source entity exists.
            DatabaseUser dbUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings =
                SettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth,
                        filter);

                // Without an owner, OwnerEntityId keeps the value the view data already held.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no generalization yet, the owner id comes from the parent, and element data
                // is initialized from it instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element =
                    ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth,
                        filter);
            }
        }

        /// <summary>
        /// Stores the dialog's tab settings, copies note and name, updates element data when
        /// present, and saves the generalization last, so the saved entity carries every copied
        /// value.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IUseCaseGeneralization targetEntity,
            UseCaseGeneralizationDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings,
                sourceViewData.GetType());

            targetEntity.Note = sourceViewData.Note;
            targetEntity.Name = sourceViewData.Name;

            // A null Element leaves the entity's element data as it was.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new generalization bound to its parent. An IUseCase parent becomes the
        /// specialized use case, and an IElement parent takes it as an owned element. A wrapper is
        /// unwrapped and the call retried recursively; any other parent yields null. IUseCase is
        /// tested before IElement, so a parent matching both takes the first branch.
        /// </summary>
        protected override IUseCaseGeneralization CreateEntity(RiaSession session, object parentEntity)
        {
            IUseCaseGeneralization result = null;
            if (parentEntity is IUseCase)
            {
                var parentUseCase = (IUseCase) parentEntity;
                result = new IUseCaseGeneralization();
                result.SpecializedUseCase = parentUseCase;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement) parentEntity;
                result = new IUseCaseGeneralization();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It sets no tab settings and no owner id, and it
        /// leaves resultViewData untouched when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseGeneralizationDialogData resultViewData,
            object parentEntity, IUseCaseGeneralizationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                // Unlike the entity overload, this call takes no entityType.
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
