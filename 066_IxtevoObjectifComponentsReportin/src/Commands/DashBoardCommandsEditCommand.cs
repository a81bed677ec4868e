/*
 * Edits a DashBoard through its dialog and, when the dialog asks for it, opens the dashboard
 * afterwards. Execute clears _dialogModel and runs the inherited update flow. It then reads back
 * the dialog that UpdateDialogModel captured. If that dialog's OpenDiagram flag is set, the
 * matching window model is queried, shown in the document host, and its query bundles start
 * loading. SetupDialog marks the dialog read-only for users without write access.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaServiceInterface.Request;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// This ViewModelCommand implements the DashBoardCommandsEditCommand.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
	public class DashBoardCommandsEditCommand : GenericUpdateViewWithDialogCmd<DashBoardDialogModel>
	{
        /// <inheritdoc/>
        #region Body

        protected override bool GetExecuteAsync(ViewModel contextViewModel, DashBoardDialogModel inputViewModel)
		{
			// Pass-through; the base class decides whether this dialog's update runs
			// asynchronously.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// Holds the dialog from the latest UpdateDialogModel call; Execute and OpenDasboard read
		/// it after the base flow returns.
		/// </summary>
		private DashBoardDialogModel _dialogModel;

		/// <inheritdoc/>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{			
			// Cleared first so that a dialog captured by an earlier run cannot reopen the
			// dashboard.
			_dialogModel = null;
			base.Execute(contextViewModel, contextView);

			// Still null here means UpdateDialogModel did not run during this execution, so
			// nothing is opened.
			if (_dialogModel != null && _dialogModel.OpenDiagram)
			{
				OpenDasboard();
			}

		}

		private void OpenDasboard()
		{
			// The window model is resolved from the edited dialog model, not from the context view
			// model.
			DashBoardWindowModel viewModelToShow = ViewModelService.QueryViewModel<DashBoardWindowModel>(_dialogModel);
            if (viewModelToShow != null)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
			}

			// The bundles are packed from the queried window model and handed to the semaphore
			// proxy, which loads them against that same model.
			var bundlePacker = new DashBoardBundlePacker(viewModelToShow);
			DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(bundlePacker.PackBundles(null), viewModelToShow);
		}

        /// <inheritdoc/>
        public override void UpdateDialogModel(ViewModel contextViewModel, DashBoardDialogModel dialogModel, bool executeAsync)
        {
	        // The base update is applied first; the dialog is recorded only after that call
	        // returns.
	        base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
	       
	        _dialogModel = dialogModel;
        }


        /// <inheritdoc/>
        /// <param name="contextViewModel">The ViewModel on which the command is executed.</param>
        /// <param name="dialogModel">The DialogModel.</param>
        protected override void SetupDialog(ViewModel contextViewModel, DashBoardDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

	        // A dialog without write access is opened read-only instead of being refused.
	        if (!dialogModel.HasWriteAccessKind)
	        {
		        dialogModel.IsReadOnly = true;
	        }
		}

		#endregion
	}    
}
