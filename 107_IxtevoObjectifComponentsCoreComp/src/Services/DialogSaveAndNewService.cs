/*
 * Performs "save and new" for an entity dialog. The current dialog goes to the
 * InsertAndInitViewData operation as both context and argument, with its parent as the only result
 * view model, and comes back as a fresh dialog view model. The new dialog is given the old
 * dialog's parent and receives the old dialog's static data. The window's data context then moves
 * to the new dialog, and the old instance is removed from the factory. If setting up the new
 * dialog throws, the new instance is removed from the factory and the exception is rethrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Koordiniert das Speichern und Initialisieren eines neuen Entitydialogs.
    /// </summary>
    public static class DialogSaveAndNewService
    {
        #region Private Constants

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        #endregion

        #region Public Methods

        /// <summary>
        /// Führt die Service-Operation aus.
        /// </summary>
        public static ViewModel Execute<TDialogModel>(TDialogModel contextViewModel) where TDialogModel : ViewModel
        {
            var newDialogModel = SaveAndInitNewDialog(contextViewModel);
            // Null means the operation returned nothing or a different type. In that case the
            // window keeps the old dialog and nothing else changes.
            if (newDialogModel is null)
            {
                return null;
            }

            AfterSaveAndInit(contextViewModel, newDialogModel);
            return newDialogModel;
        }

        #endregion

        #region Private Methods

        private static void AfterSaveAndInit(ViewModel oldDialogModel, ViewModel newDialogModel)
        {
            // The data is copied while both dialogs still exist, before the window switches to the
            // new one and before the old one is removed from the factory.
            CopyStaticDialogData(oldDialogModel, newDialogModel);

            WpfViewService.PaneService.ChangeWindowDataContext(oldDialogModel, newDialogModel);
            WpfViewService.PaneService.FocusFirstElement(newDialogModel);

            // The dirty flag is reset through an asynchronous dispatch, so it happens after the
            // current work instead of inside this call.
            ViewModelService.ViewService.AsyncDispatch(new Action(delegate
            {
                oldDialogModel.IsDirty = false;
            }));

            // The old dialog leaves the factory only after the window has moved to the new dialog.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(oldDialogModel, true);
        }

        /// <summary>
        /// Copies only between two non-null dialogs of exactly the same runtime type; otherwise it
        /// does nothing.
        /// </summary>
        public static void CopyStaticDialogData(ViewModel sourceDialog, ViewModel targetDialog)
        {
            if (sourceDialog is null || targetDialog is null || !sourceDialog.GetType().Equals(targetDialog.GetType()))
            {
                return;
            }

            // Uses reflection for a public property named "Element". If either type lacks it, only
            // the ICopySaveAndNewData step below can copy data.
            var sourceElementPropertyInfo = sourceDialog.GetType().GetProperty("Element");
            var targetElementPropertyInfo = targetDialog.GetType().GetProperty("Element");

            if (!(sourceElementPropertyInfo is null) && !(targetElementPropertyInfo is null))
            {
                var sourceElement = sourceElementPropertyInfo.GetValue(sourceDialog, null);
                var targetElement = targetElementPropertyInfo.GetValue(targetDialog, null);

                // StereoType
                if (sourceElement is ElementViewModel sourceExchangeElement && targetElement is ElementViewModel targetExchangeElement)
                {
                    // ElementViewModel is tested first. Stereotype and raise-event ids are copied
                    // only when both elements share one of these two types.
                    targetExchangeElement.StereoTypeId = sourceExchangeElement.StereoTypeId;
                }
                else if (sourceElement is ElementStateViewModel sourceState && targetElement is ElementStateViewModel targetState)
                {
                    targetState.StereoTypeId = sourceState.StereoTypeId;
                    targetState.RaiseEventId = sourceState.RaiseEventId;
                }
            }

            // All other specific data...
            if (targetDialog is ICopySaveAndNewData copySaveAndNewData)
            {
                // Dialog-specific data is copied after the shared stereotype data.
                copySaveAndNewData.CopyData(sourceDialog);
            }
        }

        private static ViewModel SaveAndInitNewDialog(ViewModel contextViewModel)
        {
            var newDialogModel = InsertAndInitNewDialog(contextViewModel, GetResultViewModels(contextViewModel));
            if (newDialogModel is null)
            {
                return null;
            }

            try
            {
                SetupDialog(contextViewModel, newDialogModel);

                return newDialogModel;
            }
            catch
            {
                // Removes the half-built dialog from the factory. The bare throw then rethrows the
                // original exception with its stack trace.
                OnDisposeDialog(newDialogModel);
                throw;
            }
        }

        private static void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        private static void SetupDialog(ViewModel contextViewModel, ViewModel newDialogModel)
        {
            // The new dialog is attached to the same parent as the dialog it replaces.
            newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        private static List<ViewModel> GetResultViewModels(ViewModel contextViewModel)
        {
            var resultViewModels = new List<ViewModel>();
            // The list stays empty when the dialog has no parent.
            if (contextViewModel.ParentViewModel != null)
            {
                resultViewModels.Add(contextViewModel.ParentViewModel);
            }
            return resultViewModels;
        }

        private static TDialogModel InsertAndInitNewDialog<TDialogModel>(TDialogModel contextViewModel, List<ViewModel> resultViewModels) where TDialogModel : ViewModel
        {
            // The context dialog is passed twice, as the context and as the argument of the
            // operation.
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                contextViewModel, contextViewModel, resultViewModels, false) as TDialogModel;
        }

        #endregion
    }
}
