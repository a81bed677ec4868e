/*
 * Reacts to a selection change in the conflict browser tree by loading details for the selected
 * conflict entity. The handler walks up the parent chain from the selected entity to find the
 * enclosing ConflictBrowserViewModel. It copies the entity's fields into a
 * ConflictEntityInformationModel, and asks either the replication service or the ReqIF service for
 * the details. The request runs inside the browser's own conversation. The returned detail model
 * is decorated with browser and entity data and then stored as the browser's DetailConflict.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Handlers
{
    public class ConflictBrowserSelectEntityStateMachine : SelectStateMachine
    {
        /// <summary>
        /// Despite their names, these two constants are model service ids, chosen by the browser's
        /// Mode.
        /// </summary>
        const string REPLICATION_SERVICE_OPERATION_ID = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        const string REQIF_SERVICE_OPERATION_ID = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService";

        // below OperationId string must match QueryConflictDetail method name in
        // Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService.cs
        const string OPERATION_ID = "QueryConflictDetail";
        // below OperationId string must match QueryConflictDetailForXmiMerge method name in
        // Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService.cs
        const string IS_XMI_MERGE_OPERATION_ID = "QueryConflictDetailForXmiMerge";

        [SemanticEventHandler(SemanticEvents.SelectedItemChanged)]
        public override HandlerResponse SelectedItemChanged(
            BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Selections that are not conflict entities return Unhandled and leave DetailConflict
            // as it is.
            var conflictEntitiyModel = semanticEventParams.ViewModel as ConflictEntityViewModel;
            if (conflictEntitiyModel == null)
            {
                return HandlerResponse.Unhandled;
            }

            ViewModel parentViewModel = conflictEntitiyModel;
            // The walk starts at the selected entity itself and stops at the first
            // ConflictBrowserViewModel. Reaching a null parent means no browser encloses the
            // entity, which causes the exception below.
            while (parentViewModel != null)
            {
                if (parentViewModel is ConflictBrowserViewModel)
                {
                    break;
                }
                parentViewModel = parentViewModel.ParentViewModel;
            }
            
            var conflictBrowserViewModel = parentViewModel as ConflictBrowserViewModel;
            if (conflictBrowserViewModel == null)
            {
                throw new ArgumentException("Couldn't find ConflictBrowserViewModel");
            }

            // A separate request model is built from the copied fields, and the same object is
            // passed as both operation arguments.
            var conflictEntityViewModel = new ConflictEntityInformationModel();
            conflictEntityViewModel.Init(conflictEntitiyModel.EntityId, conflictEntitiyModel.OwnerEntityId);
            conflictEntityViewModel.Identifier = conflictEntitiyModel.Identifier;
            conflictEntityViewModel.Name = conflictEntitiyModel.Name;
            conflictEntityViewModel.NameLocalizationKey = conflictEntitiyModel.NameLocalizationKey;
            conflictEntityViewModel.ConflictKind = conflictEntitiyModel.ConflictKind;
            conflictEntityViewModel.ConflictInfoUuid = conflictEntitiyModel.ConflictInfoUuid;
            conflictEntityViewModel.Description = conflictEntitiyModel.Description;
            conflictEntityViewModel.IsInvalid = conflictEntitiyModel.IsInvalid;
            conflictEntityViewModel.ParentXmiId = conflictEntitiyModel.ParentXmiId;
            conflictEntityViewModel.XmiId = conflictEntitiyModel.XmiId;
            conflictEntityViewModel.IsDisabledWithInsufficientRights = conflictEntitiyModel.IsDisabledWithInsufficientRights;
            conflictEntityViewModel.ExistingOrCalculatedAccessKind = conflictEntitiyModel.ExistingOrCalculatedAccessKind;
            // XMI mode selects the replication service, and any other mode selects the ReqIF
            // service. The operation is chosen independently by IsXmiMerge. For example, a non-XMI
            // browser with IsXmiMerge false calls "QueryConflictDetail" on the ReqIF service.
            string modelServiceId = (conflictBrowserViewModel.Mode == ConflictBrowserMode.XMI)
                ? REPLICATION_SERVICE_OPERATION_ID
                : REQIF_SERVICE_OPERATION_ID;
            string operationId = conflictBrowserViewModel.IsXmiMerge ? IS_XMI_MERGE_OPERATION_ID : OPERATION_ID;
            var conflictEntityDetailViewModel =
                ViewModelService.ExecuteOperation(
                    modelServiceId,
                    operationId,
                    conflictEntityViewModel,
                    conflictEntityViewModel,
                    new List<ViewModel>(),
                    false,
                    conflictBrowserViewModel.Conversation) as ConflictEntityDetailViewModel;
            // The cast gives null if the operation returns null or another type. In that case
            // DetailConflict is still assigned and ends up null, which clears the previous detail.
            if (null != conflictEntityDetailViewModel)
            {
                conflictEntityDetailViewModel.ImportType = conflictBrowserViewModel.ImportType;
                // This flag is derived from Mode being XMI, not from IsXmiMerge.
                conflictEntityDetailViewModel.IsXmiMergeMode = conflictBrowserViewModel.Mode == ConflictBrowserMode.XMI;
                conflictEntityDetailViewModel.ConflictInfoUuid = conflictEntitiyModel.ConflictInfoUuid;
                // Links the detail back to the tree entity that was selected, not to the request
                // copy built above.
                conflictEntityDetailViewModel.ConflictEntity = conflictEntitiyModel;
            }
            conflictBrowserViewModel.DetailConflict = conflictEntityDetailViewModel;
            return HandlerResponse.Handled;
        }

        public override bool IsEnabledOnRevisionViews
        {
            get
            {
                return _isEnabledOnRevisionViews;
            }
            // The setter discards its value, so the property keeps returning the field's initial
            // true.
            protected set
            {
            }
        }

        private bool _isEnabledOnRevisionViews = true;
    }
}
