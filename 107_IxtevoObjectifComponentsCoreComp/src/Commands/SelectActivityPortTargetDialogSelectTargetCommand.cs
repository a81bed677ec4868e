/*
 * Lets the user pick a target element for an activity port and records it in the dialog's history
 * of setting element views. Execute builds a select-element browser through QueryDialog, shows it,
 * and calls ProcessSelection only when the dialog is confirmed with a selection. QueryDialog
 * preloads and expands the current target only when that target passes the required access-kind
 * check. ProcessSelection adds a history entry unless one already exists for the same entity,
 * ignoring version. It then points SelectedTargetId at the matching entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Selects a drop traget
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(100)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute((Ixtevo.RiaFramework.RiaAccessScopes.AccessKind)1)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute]
	public class SelectActivityPortTargetDialogSelectTargetCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectActivityPortTargetDialogModel>
	{
		/// <summary>
		/// Service and operation that QueryDialog runs to build the select-element browser.
		/// </summary>
		private const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		private const string QueryBrowserOperationId = "QueryBrowser";

		/// <summary>
		/// Executes the command on the specified view model.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view or null.</param>
		public override void Execute(SelectActivityPortTargetDialogModel contextViewModel, object contextView)
		{
			var selectElementDialogModel = this.QueryDialog(contextViewModel);
			// The access kind is copied onto the returned dialog; QueryDialog has already set
			// IsResetDisabled.
			selectElementDialogModel.IsResetDisabled = true;
			selectElementDialogModel.RequiredAccessKind = contextViewModel.RequiredAccessKind;

			var showDialogResult = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView);
			// Both conditions are required: a confirmed dialog with no selected element changes
			// nothing.
			if (showDialogResult && selectElementDialogModel.SelectedElement != null)
				this.ProcessSelection(contextViewModel, selectElementDialogModel);
		}

		/// <summary>
		/// Queries the target via dialog.    
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <returns></returns>
		public SelectElementDialogModel QueryDialog(SelectActivityPortTargetDialogModel contextViewModel)
		{
			Ixtevo.RiaFramework.RiaViewModel.ViewModel inputViewModel;
			// Preloading happens only if the stored target exists and meets RequiredAccessKind,
			// using RequiredAccessKindCheckEqual as the comparison mode; otherwise the browser
			// starts without a preloaded entity.
			if (contextViewModel.SelectedTargetId != null && contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
			{
				inputViewModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.SelectedTargetId };
			}
			else
				inputViewModel = new QueryBrowserInfoModel();

			// InitNew runs on both branches, after PreLoadedEntityId has been set in the object
			// initializer.
			inputViewModel.InitNew();

			// The result is cast directly, so an operation that returns some other model type
			// throws InvalidCastException here.
			var dialog = (SelectElementDialogModel) Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(BrowserServiceId,
				QueryBrowserOperationId, contextViewModel, inputViewModel, contextViewModel.SelectTargetFilter,
				System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());

			dialog.IsResetDisabled = true;
			// Registers the directory product view model type by its full name as a valid type on
			// the dialog.
			dialog.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel");

			// Repeats the access check from above so the tree is expanded only when the target was
			// actually preloaded.
			if (contextViewModel.SelectedTargetId != null &&
			    contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
				BrowserService.ExpandSelectElementBrowser(dialog, contextViewModel.SelectedTargetId);

			return dialog;
		}

		/// <summary>
		/// Processes the selection of the target query dialog.
		/// </summary>
		/// <param name="contextViewModel">Context view model to be processed.</param>
		/// <param name="selectElementDialogModel">The selected element dialog model to process.</param>
		public void ProcessSelection(SelectActivityPortTargetDialogModel contextViewModel,
			SelectElementDialogModel selectElementDialogModel)
		{
			var selectedTarget = selectElementDialogModel.SelectedElement;
			// ProcessSelection is public, so it checks for a missing selection itself instead of
			// relying on the check in Execute.
			if (selectedTarget == null)
				return;

			// Matching uses EqualsIgnoreVersion, so selecting another version of an entity that is
			// already listed does not add a duplicate entry.
			if (!System.Linq.Enumerable.Any(contextViewModel.SettingElementViews, setting => setting.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId)))
			{
				var newTargetHistoryEntry = contextViewModel.CreateItemInSettingElementViews(true);

				newTargetHistoryEntry.TargetId = selectedTarget.EntityId;
				newTargetHistoryEntry.TargetName = selectedTarget.TryGetName();
				newTargetHistoryEntry.TargetContextName = selectedTarget.TryGetElementContextName();
			}

			// Finds either the existing entry or the one just created above.
			var historyEntry = System.Linq.Enumerable.FirstOrDefault(contextViewModel.SettingElementViews, entry => entry.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId));

			// If the entity was already listed, for example at version 3 while the browser
			// returned version 5, SelectedTargetId keeps the stored version-3 id.
			if (historyEntry != null) contextViewModel.SelectedTargetId = historyEntry.TargetId;
		}
	}
}
