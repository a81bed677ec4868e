/*
 * Converts use case attachment links between their stored form and the view data the client sees,
 * in both directions. Reading flattens the link's use case and its file into ids and names,
 * together with the file's check-out user, stereotype and state, from either a live link or a
 * stored revision. A null live link yields a row that only knows its owner. Writing looks the use
 * case and the file up again by id and saves the link. Creation attaches the new link to its
 * parent, unwrapping wrapped parents, and fills in the use case id before the write step runs.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Maps a link between a use case and an attached file to its view data and back, for both
    /// live entities and their revisions (the attached files of the use case dialog).
    /// </summary>
    public class UseCaseAttachRshipViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseAttachRshipViewData, UseCaseAttachRship, UseCaseAttachRshipRevision>
    {
        /// <summary>
        /// A field whose source reference is null is simply not written, so the view data keeps
        /// whatever value it already had for it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseAttachRshipViewData resultViewData,
                                               object parentEntity,
                                               UseCaseAttachRship sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // A null source stands for a row whose link is not yet stored, so only its owner can
            // be known, taken from the parent passed in.
            if (sourceEntity != null)
            {
                if (sourceEntity.UseCase != null)
                {
                    // UseCase goes to ClientUseCaseId, while ParentUseCase, the owner, goes to
                    // OwnerEntityId below; they are separate references and are read
                    // independently.
                    resultViewData.ClientUseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                }
                // The file's id, name, check-out user, stereotype and state are flattened onto the
                // view data, each optional part only when the file has it.
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
                if (sourceEntity.ParentUseCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCase);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // The parent is passed to GetEntityId as it is, whatever its type.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// The same fields as CopyFromEntity, read from the revision; a revision row carries no
        /// owner.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       UseCaseAttachRshipViewData resultViewData,
                                                       object parentEntity,
                                                       UseCaseAttachRshipRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data untouched; unlike CopyFromEntity, there is no
            // fallback to the parent.
            if (sourceEntity != null)
            {
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.ClientUseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                }
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Both references are replaced from the ids in the view data on every save.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
                                             UseCaseAttachRship targetEntity,
                                             UseCaseAttachRshipViewData sourceViewData)
        {
            // Both ids are resolved through the same session in which the entity is then saved.
            targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.ClientUseCaseId);
            targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.ServerFileProductId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseAttachRship CreateEntity(RiaSession session,
                                                           object parentEntity,
                                                           UseCaseAttachRshipViewData sourceViewData)
        {
            // The two-argument overload decides ownership, and this one then adds the defaults
            // every new link gets.
            var entity = CreateEntity(session, parentEntity);

            // The name starts as an empty string rather than null, and the stereotype is the
            // global one registered for the link type.
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseAttachRship));
            // A new link made under a use case points at that use case unless the client already
            // named one; CopyToEntity then reads it from the view data.
            if (sourceViewData.ClientUseCaseId == null && parentEntity is IUseCase)
            {
                // The id is written into the view data itself, not onto the entity.
                sourceViewData.ClientUseCaseId = EntityService.GetEntityId(session, parentEntity);
            }
            return entity;
        }

        protected override UseCaseAttachRship CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent is neither a use case, nor an element, nor a wrapper.
            UseCaseAttachRship entity = null;

            // IUseCase must be checked before IElement so a use case parent owns the link as
            // ParentUseCase.
            if (parentEntity is IUseCase)
            {
                // A use case parent becomes the link's ParentUseCase, and no owned-elements list
                // is touched.
                entity = new UseCaseAttachRship();
                entity.ParentUseCase = (IUseCase)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                // Any other element takes the link into its owned elements instead of setting
                // ParentUseCase.
                entity = new UseCaseAttachRship();
                ((IElement)parentEntity).AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats with the inner instance, so nested
                // wrappers are peeled off one level per call until a use case or an element is
                // reached.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
