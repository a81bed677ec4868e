/*
 * Moves block-operation data between the edit dialog and the stored operation. Reading fills the
 * description, declaration and name, the three linked file products (response, request, source
 * code) as id plus name, and a nested element state, from either a live operation or a revision;
 * the live reader also resolves the owner. CopyToEntity writes those values back and reconciles
 * each file-product link against the id the dialog carries, raising a multi-user conflict when the
 * versions disagree. It then forwards the element state and saves the operation. CreateEntity
 * builds a new operation attached to a block, pattern or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Uses the same operation and revision types as the block-node service, but with dialog data
    /// that carries the editable text fields and the file-product links.
    /// </summary>
    public class BlockOperationDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockOperationDialogData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockOperationRevision>
    {
        #region CopyFromEntity

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntity(RiaSession session, BlockOperationDialogData resultViewData, object parentEntity, BlockOperation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Only the top-level call, at depth 1, queries grandchild counts.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }


                // Description and Declaration are read from the wrapper itself, while Name comes
                // from its underlying instance; CopyToEntity writes them back to the same places.
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Declaration = sourceEntity.Declaration;
                resultViewData.Name = sourceEntity.Instance.Name;

                // Each link is copied as an id plus its name. A missing link leaves both view
                // fields at their defaults, and CopyToEntity treats a null id as a request to
                // clear that link.
                if (sourceEntity.Response != null)
                {
                    resultViewData.ResponseId = EntityService.GetEntityId(session, sourceEntity.Response);
                    resultViewData.ResponseName = sourceEntity.Response.Name;
                }

                if (sourceEntity.Request != null)
                {
                    resultViewData.RequestId = EntityService.GetEntityId(session, sourceEntity.Request);
                    resultViewData.RequestName = sourceEntity.Request.Name;
                }

                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }


                // Copy other (non related) properties to their viewdata counterparts..
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The owner id prefers the block over a pattern and stays unset when the operation
                // has neither.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no operation the dialog is for a new item: the owner id comes from the
                // parent, and the element state is initialized from that same parent, which is
                // also the argument CreateEntity takes.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        #endregion

        #region CopyToEntity

        /// <summary>
        /// This method copies values from the viewdata object to the entity.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="entity">The entity object.</param>
        /// <param name="viewData">The viewdata.</param>
        protected override void CopyToEntity(RiaSession session, BlockOperation targetEntity, BlockOperationDialogData sourceViewData)
        {
            // Writing properties to instance..
            targetEntity.Description = sourceViewData.Description;
            // Plain fields are overwritten unconditionally, so a null value in the dialog clears
            // them on the operation.
            targetEntity.Declaration = sourceViewData.Declaration;
            targetEntity.Instance.Name = sourceViewData.Name;

            // Holds the id of the currently linked response, or null when none is linked; it is
            // compared below with the id the dialog holds.
            var responseEntityId = targetEntity.Response == null ? null : EntityService.GetEntityId(session, targetEntity.Response);

            // Each link is handled in four cases. A null dialog id clears the link. An id naming a
            // different product, ignoring version, loads that product and links it. An id equal by
            // == to the current one renames the linked product and saves it. Anything else is the
            // same product with ids that are not equal, which raises an entity version conflict.
            // Example: the dialog read product P at version 3 and the stored id is P at version 4;
            // EqualsIgnoreVersion matches, and if == does not, the write throws.
            if (sourceViewData.ResponseId == null)
            {
                targetEntity.Response = null;
            }
            else if (!sourceViewData.ResponseId.EqualsIgnoreVersion(responseEntityId))
            {
                // The loaded product is linked as it is; ResponseName from the dialog is not
                // applied in this branch.
                targetEntity.Response = EntityService.QueryEntity<FileProduct>(session, sourceViewData.ResponseId);
            }
            else if (responseEntityId == sourceViewData.ResponseId)
            {
                targetEntity.Response.Name = sourceViewData.ResponseName;
                // The renamed product is saved on its own, before the final save of the operation.
                session.SaveOrUpdate(targetEntity.Response);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The request link follows the same four cases as the response link above.
            var requestEntityId = targetEntity.Request == null ? null : EntityService.GetEntityId(session, targetEntity.Request);

            if (sourceViewData.RequestId == null)
            {
                targetEntity.Request = null;
            }
            else if (!sourceViewData.RequestId.EqualsIgnoreVersion(requestEntityId))
            {
                targetEntity.Request = EntityService.QueryEntity<FileProduct>(session, sourceViewData.RequestId);
            }
            else if (requestEntityId == sourceViewData.RequestId)
            {
                targetEntity.Request.Name = sourceViewData.RequestName;
                session.SaveOrUpdate(targetEntity.Request);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The source-code link follows the same four cases. A conflict on any link throws
            // before the element state is forwarded and before the operation is saved, though an
            // earlier rename may already have been passed to SaveOrUpdate.
            var sourceCodeEntityId = targetEntity.SourceCode == null ? null : EntityService.GetEntityId(session, targetEntity.SourceCode);

            if (sourceViewData.SourceCodeId == null)
            {
                targetEntity.SourceCode = null;
            }
            else if (!sourceViewData.SourceCodeId.EqualsIgnoreVersion(sourceCodeEntityId))
            {
                targetEntity.SourceCode = EntityService.QueryEntity<FileProduct>(session, sourceViewData.SourceCodeId);
            }
            else if (sourceCodeEntityId == sourceViewData.SourceCodeId)
            {
                targetEntity.SourceCode.Name = sourceViewData.SourceCodeName;
                session.SaveOrUpdate(targetEntity.SourceCode);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // ..Handle non related elements..

            if (sourceViewData.Element != null)
            {
                // ..Bridged double dispatch - Update of viewdata object by dispatching the viewdata and entity object to the update mehtod of the viewdataservicefacade class from where it is dispatched to the EntityService.Update method..
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            // The operation is saved last, after its links and element state have been updated.
            session.SaveOrUpdate(targetEntity);
        }
        #endregion

        #region CreateEntity

        /// <summary>
        /// This method creates an entity object.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="parentEntity">The parent entity.</param>
        protected override BlockOperation CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the cases below.
            BlockOperation result = null;

            // Parent types are tested in this order and the first match decides how the operation
            // is attached: to a block, to a pattern, or as a child of a generic element via its
            // instance.
            if (parentEntity is Block)
            {
                Block parentBlock = (Block)parentEntity;
                result = new BlockOperation(session);

                result.Block = parentBlock;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)parentEntity;
                result = new BlockOperation(session);

                result.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new BlockOperation(session);

                result.Instance.Parent = parentElement;
            }
            //abstract stuff
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A domain wrapper is unwrapped through GetInstance and the call repeats on the
                // inner object, so a wrapped block or pattern is attached the same way as an
                // unwrapped one.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        #endregion


        #region CopyFromEntityRevision

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity revision object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntityRevision(RiaSession session, BlockOperationDialogData resultViewData, object parentEntity, BlockOperationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation
            int childDepth = Math.Max(0, depth - 1);

            // Copies the same fields as the live path, but sets no owner id, does nothing for a
            // missing revision, and queries the element state without an entity type.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.Declaration = sourceEntity.Declaration;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Response != null)
                {
                    resultViewData.ResponseId = EntityService.GetEntityId(session, sourceEntity.Response);
                    resultViewData.ResponseName = sourceEntity.Response.Name;
                }

                if (sourceEntity.Request != null)
                {
                    resultViewData.RequestId = EntityService.GetEntityId(session, sourceEntity.Request);
                    resultViewData.RequestName = sourceEntity.Request.Name;
                }

                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }


                // Copy other (non related) properties to their viewdata counterparts..
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
        #endregion


    }
}
