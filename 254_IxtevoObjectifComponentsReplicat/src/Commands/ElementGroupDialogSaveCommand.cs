/*
 * Saves an element group dialog and closes it, after first checking whether its group items still
 * fit the group's criteria. Execute collects the items whose stereotype matches no criterion and
 * asks the user whether to remove them. It then hands over to SaveAndClose, which inserts a new
 * group or updates an existing one and closes the view. BeginExecute wraps Execute in a background
 * task, and the removal itself is dispatched through the view service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class ElementGroupDialogSaveCommand : ViewModelCommand<ElementGroupDialogModel>, IAsyncViewModelCommand
    {
        #region Public Methods

        /// <summary>
        /// Errors from the task are passed to ErrorProvider one inner exception at a time, and
        /// IsWorking is reset in the continuation either way.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((ElementGroupDialogModel)contextViewModel, contextView);
            });

            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                IsWorking = false;
            });
        }

        public string GetConfirmRemoveInvalidItemsQuestion()
        {
            return LocalizationService.Localize("ElementGroupDialog_RemoveInvalidGroupItemsMsgBox_ConfirmQuestion");
        }

        public string GetConfirmRemoveInvalidItemsCaption()
        {
            return LocalizationService.Localize("ElementGroupDialog_RemoveInvalidGroupItemsMsgBox_ConfirmCaption");
        }

        public override void Execute(ElementGroupDialogModel contextViewModel, object contextView)
        {
            var invalidGroupItems = GetInvalidGroupItems(contextViewModel);

            if (invalidGroupItems.Any())
            {
                DialogResult doSave = ViewModelService.ViewService.ConfirmOrCancel(GetConfirmRemoveInvalidItemsQuestion(),
                    GetConfirmRemoveInvalidItemsCaption());

                // OK removes the invalid items and then saves. Cancel returns without saving. Any
                // other result saves with the items left in place.
                if (doSave == DialogResult.OK)
                {
                    ViewModelService.ViewService.Dispatch(new Action(() =>
                    {
                        RemoveInvalidGroupItems(contextViewModel, invalidGroupItems);
                    }));
                }
                else if(doSave == DialogResult.Cancel)
                {
                    return;
                }
            }

            SaveAndClose(contextViewModel, contextView);
        }

        public void SaveAndClose(ElementGroupDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            // A null EntityId marks a group that has never been stored, so it is inserted into the
            // parent's AdditionalChildren. Otherwise the existing entity is updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<ElementGroupViewModel>(contextViewModel.ParentViewModel, contextViewModel, "AdditionalChildren");
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void RemoveInvalidGroupItems(ElementGroupDialogModel dialogModel,
            IEnumerable<ElementGroupItemViewModel> invalidGroupItems)
        {
            foreach (var groupItem in invalidGroupItems)
            {
                dialogModel.RemoveItemFromGroupItems(groupItem);
            }
        }

        public IEnumerable<ElementGroupItemViewModel> GetInvalidGroupItems(ElementGroupDialogModel dialogModel)
        {
            List<ElementGroupItemViewModel> invalidGroupItems = new List<ElementGroupItemViewModel>();
            // When there are no criteria, no item is treated as invalid and the list comes back
            // empty.
            if (dialogModel.ElementGroupCriteria.Any())
            {
                foreach (var groupItem in dialogModel.GroupItems)
                {
                    // An item is invalid only if every criterion misses it: the stereotype id
                    // differs, and the hierarchy is non-null and does not list the criterion's
                    // stereotype name. Example: an item with hierarchy "Block|Part" and criteria
                    // named Port and Flow (different ids) is invalid, but adding a criterion named
                    // Part makes it valid. An item with a null hierarchy is never invalid.
                    if (dialogModel.ElementGroupCriteria.All(criterion =>
                        criterion.StereoTypeId != groupItem.StereoTypeId
                        && groupItem.StereoTypeHierarchy != null
                        && !groupItem.StereoTypeHierarchy.Split('|').Contains(criterion.StereoTypeName)))
                    {
                        invalidGroupItems.Add(groupItem);
                    }
                }
            }
            return invalidGroupItems;
        }

        #endregion Public Methods
    }
}
