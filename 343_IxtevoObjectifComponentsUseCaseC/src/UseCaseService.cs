/*
 * Handles server commands that save use case and use case node dialogs and create use case
 * references. ExecuteCommand picks a method by operation id and passes it the input view data.
 * Each save first sets the session element context, then inserts the entity if the dialog has no
 * EntityId (after a create-access check) or updates it (after a write-access check). The
 * "AndInitNew" variants save and then return a fresh dialog for the same owner, so another entity
 * can be entered straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
    public class UseCaseService : IModelService
    {
        public ViewData SaveUseCaseDialog(RiaSession session, object contextEntity, UseCaseDialogData inputViewData, IEnumerable<Filter> filter)
        {
            InitSessionContext(session, inputViewData.EntityId, inputViewData.OwnerEntityId);
            EntityId entityId = inputViewData.EntityId;
            // A null EntityId marks a dialog for an entity not yet stored, so this branch inserts
            // instead of updating.
            if (entityId == null)
            {
                ViewDataExtensions.AssertHasCreateAccessKind(inputViewData, session);
                entityId = ViewDataServiceFactory.InsertViewData(session, inputViewData);
                // Queries the new entity by the id the insert returned. The caller gets its
                // ElementWithCurrentStateIdViewData, or null if the query finds nothing.
                IUseCase useCase = EntityService.QueryEntity<IUseCase>(session, entityId);
                if (useCase == null)
                {
                    return null;
                }
                return ViewDataServiceFactory.QueryViewData<ElementWithCurrentStateIdViewData>(session, useCase, 0);
            }
            // Updates return null, so only a newly created use case yields view data for the
            // client.
            ViewDataExtensions.AssertHasWriteAccessKind(inputViewData, session);
            ViewDataServiceFactory.UpdateViewData(session, inputViewData);
            return null;
        }
        void InitSessionContext(RiaSession session, EntityId elementId, EntityId ownerId)
        {
            // Uses the owner id when the element has none yet, as for a new entity. The returned
            // context object is not used.
            RiaContextService.GetElementContext<object>(session, elementId ?? ownerId, ContextSearchOption.IncludeCurrentElement);
        }

        /// <summary>
        /// Operation ids must match exactly. Any other id throws. The dialog operations take only
        /// the first input view data, and a view data of another type makes the cast throw.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "SaveUseCaseDialog")
            {
                result = this.SaveUseCaseDialog(session, contextEntity, (UseCaseDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "SaveUseCaseDialogAndInitNew")
            {
                result = this.SaveUseCaseDialogAndInitNew(session, contextEntity, (UseCaseDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "SaveUseCaseNodeDialogAndInitNew")
            {
                result = this.SaveUseCaseNodeDialogAndInitNew(session, contextEntity, (UseCaseNodeDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "SaveUseCaseNodeDialog")
            {
                result = this.SaveUseCaseNodeDialog(session, contextEntity, (UseCaseNodeDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "CreateUseCaseReference")
            {
                // Receives the whole list, because it searches the list for a target-selection
                // setting rather than taking the first item.
                result = this.CreateUseCaseReference(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        public ViewData SaveUseCaseDialogAndInitNew(RiaSession session, object contextEntity, UseCaseDialogData inputViewData, IEnumerable<Filter> filter)
        {
            this.InitSessionContext(session, inputViewData.EntityId, inputViewData.OwnerEntityId);
            this.SaveUseCaseDialog(session, contextEntity, inputViewData, filter);
            // Builds a new, empty dialog under the same OwnerEntityId with no filters. Whatever
            // the save returned is dropped.
            return ViewDataServiceFactory.InitViewData<UseCaseDialogData>(session, EntityService.QueryEntity(session, inputViewData.OwnerEntityId), 0, new List<Filter>());
        }

        public ViewData SaveUseCaseNodeDialogAndInitNew(RiaSession session, object contextEntity, UseCaseNodeDialogData inputViewData, IEnumerable<Filter> filter)
        {
            this.InitSessionContext(session, inputViewData.EntityId, inputViewData.OwnerEntityId);
            this.SaveUseCaseNodeDialog(session, contextEntity, inputViewData, filter);
            return ViewDataServiceFactory.InitViewData<UseCaseNodeDialogData>(session, EntityService.QueryEntity(session, inputViewData.OwnerEntityId), 0, new List<Filter>());
        }

        public ViewData SaveUseCaseNodeDialog(RiaSession session, object contextEntity, UseCaseNodeDialogData inputViewData, IEnumerable<Filter> filter)
        {
            this.InitSessionContext(session, inputViewData.EntityId, inputViewData.OwnerEntityId);
            EntityId entityId = inputViewData.EntityId;
            if (entityId == null)
            {
                ViewDataExtensions.AssertHasCreateAccessKind(inputViewData, session);
                entityId = ViewDataServiceFactory.InsertViewData(session, inputViewData);
                UseCaseNode useCaseNode = EntityService.QueryEntity<UseCaseNode>(session, entityId);
                // The view data returned describes the node's parent use case, not the node
                // itself. It is null when the node or its UseCase cannot be found.
                if (useCaseNode == null || useCaseNode.UseCase == null)
                {
                    return null;
                }
                return ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, useCaseNode.UseCase, 0);
            }
            ViewDataExtensions.AssertHasWriteAccessKind(inputViewData, session);
            ViewDataServiceFactory.UpdateViewData(session, inputViewData);
            return null;
        }

        public ViewData CreateUseCaseReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity must be a use case; any other type makes this cast throw.
            IUseCase useCase = (IUseCase)contextEntity;
            // Takes the first SelectTargetDialogSettingElementViewData in the inputs, if any. Its
            // TargetId chooses the package that receives the reference.
            SelectTargetDialogSettingElementViewData selectTargetDialogSettingElementViewData = inputViewDatas.FirstOrDefault((ViewData vd) => vd is SelectTargetDialogSettingElementViewData) as SelectTargetDialogSettingElementViewData;
            if (selectTargetDialogSettingElementViewData != null)
            {
                this.CreateUseCaseReference(session, useCase, selectTargetDialogSettingElementViewData.TargetId);
            }
            else
            {
                // Without a target setting, the reference is placed in the use case's own parent
                // package.
                this.CreateUseCaseReference(session, useCase, null);
            }
            return null;
        }

        private void CreateUseCaseReference(RiaSession session, IUseCase useCase, EntityId targetOwnerId)
        {
            // A given target id is resolved as a package. For example, with a null id, a use case
            // whose Parent is package P gets its reference in P.
            IPackage ownerPackage = targetOwnerId != null ? EntityService.QueryEntity<IPackage>(session, targetOwnerId) : useCase.Parent;
            // The same package serves as both client and parent. The name starts empty, and the
            // stereotype is the session's global one for UseCaseReference.
            UseCaseReference useCaseReference = new UseCaseReference(session)
            {
                ClientPackage = ownerPackage,
                ParentPackage = ownerPackage,
                UseCase = useCase,
                Name = string.Empty,
                StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(UseCaseReference))
            };
            session.SaveOrUpdate(useCaseReference);
        }
    }
}
