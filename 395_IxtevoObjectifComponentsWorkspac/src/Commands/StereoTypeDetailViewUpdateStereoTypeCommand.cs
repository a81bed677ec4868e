/*
 * Saves the stereotype detail dialog: a new stereotype is inserted under its super stereotype, and
 * an existing one is updated. Creating needs SuperStereoTypeForCreate; without it the dialog panes
 * are simply closed. Before saving an existing stereotype from which property types were removed,
 * a workspace operation is asked whether the removal is allowed. A negative answer leads to a
 * confirmation dialog that can abort the save and optionally restore the removed types.
 * UpdateStereoType is internal and static, and it picks between a plain update and one that also
 * re-queries the cached stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class StereoTypeDetailViewUpdateStereoTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            // IsNew is set by the commands that open the dialog, and it decides between inserting
            // and updating.
            if (contextViewModel.IsNew)
            {
                CreateStereoType(contextViewModel, contextView);
            }
            else
            {
                SaveStereoType(contextViewModel, contextView);
            }
        }

        /// <summary>
        /// Creates the new stereotype.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        private void CreateStereoType(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            // pathAnchor names the child collection of the super stereotype that receives the new
            // item. It stays empty when no super stereotype was supplied.
            var pathAnchor = string.Empty;
            ViewModel pathContextViewModel = null;

            if (contextViewModel.SuperStereoTypeForCreate != null)
            {
                pathAnchor = "SubStereoTypes";
                pathContextViewModel = contextViewModel.SuperStereoTypeForCreate;
            }

            if (string.IsNullOrEmpty(pathAnchor))
            {
                // Without a parent there is nowhere to insert, so the dialog closes and nothing is
                // stored.
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
                return;
            }


            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // DialogResult is set and the panes are closed before the insert, so an exception
                // in the insert arrives after the dialog is already gone.
                contextViewModel.DialogResult = true;
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);

                // Inserts the detail model into the parent's SubStereoTypes and returns the
                // resulting stereotype item, which is used for the hierarchy notification below.
                var subStereoType = ViewModelService.InsertViewModelAndQueryResult<SystemStereoTypeViewModel>(pathContextViewModel, contextViewModel, pathAnchor);

                //  reload stereoType only if icon there
                var activeContext = WorkspaceService.GetActiveContext();
                // Both an icon and an active context are required, and the refresh of the context
                // comes before the hierarchy notification.
                if (contextViewModel.Icon != null && activeContext != null)
                {
                    ViewModelService.RefreshViewModel(activeContext, 0);

                    subStereoType.NotifyStereoTypeHierarchy();
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Saves the stereotype.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        private void SaveStereoType(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            try
            {
                // The permission check runs only when property types were removed in the dialog.
                if (contextViewModel.WasPropertyTypeRemoved)
                {
                    var resultViewModel = ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService",
                        "CanRemovePropertyTypes",
                        contextViewModel,
                        contextViewModel,
                        Enumerable.Empty<ViewModel>()) as ResultViewModel;
                    // A null result, or one that is not a ResultViewModel, lets the save continue.
                    // Only an explicit false triggers the warning.
                    if (resultViewModel != null && !resultViewModel.BooleanResult)
                    {
                        var dialogModel = new ConfirmDeletePropertyTypeDialogModel();
                        dialogModel.AddRemovedPropertyTypes(contextViewModel.RemovedPropertyTypes);

                        // Abort unless the user has chosen to continue despite the warning
                        if (!ViewModelService.ViewService.ShowDialog(dialogModel, null))
                        {
                            // When the user declines, ResetPropertyTypes decides whether the
                            // removed types are put back into the model before leaving.
                            if (dialogModel.ResetPropertyTypes)
                            {
                                contextViewModel.AddPropertyTypes(contextViewModel.RemovedPropertyTypes);
                            }

                            // Returning here leaves the dialog open and nothing saved. The finally
                            // block still resets the cursor, although no override was set on this
                            // path.
                            return;
                        }
                    }
                }

                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                // The instance leaves the factory before the update is sent.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                contextViewModel.DialogResult = true;
                UpdateStereoType(contextViewModel);

                // Panes close only after UpdateStereoType returns, so an exception leaves the
                // dialog open.
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        internal static void UpdateStereoType(StereoTypeDetailViewModel stereoTypeDialogModel)
        {
            // When neither the hierarchical queries nor the document templates contain an entry
            // with Version 0, a plain update is used. Any Version 0 entry in either list takes the
            // else branch.
            if (!stereoTypeDialogModel.AvailableHierarchicalQueries.Any(av => av.Version == 0) &&
                !stereoTypeDialogModel.AvailableDocumentTemplates.Any(av => av.Version == 0))
            {
                ViewModelService.UpdateViewModelAndQueryResult(null, stereoTypeDialogModel);
            }
            else
            {
                var queryItems = new List<ViewModel>();
                //the cached values must reload because of new created available hierarchical queries
                var cachedStereoType = Helpers.StereoTypeCacheHelper.GetCachedStereoTypeByEntityId(stereoTypeDialogModel.EntityId);
                // If the stereotype is not in the cache, only the dialog model is updated and
                // nothing extra is queried.
                if (cachedStereoType != null)
                {
                    queryItems.Add(cachedStereoType);
                }

                ViewModelService.UpdateAndQueryViewModels(
                    new List<ViewModel>
                            {
                                stereoTypeDialogModel
                            },
                    queryItems);
            }
        }
    }
}
