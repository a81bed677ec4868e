/*
 * Saves the lane dialog of a block diagram and closes it, first asking the user how to treat the
 * lane's existing nodes when its package has changed. Execute calls GetConfirmMessage and may show
 * a confirm-or-cancel prompt. It then calls SaveDialog, which either updates an existing lane
 * through a service operation or inserts a new lane or region, and finally closes the view.
 * BeginExecute runs the same Execute on a background task, sets IsWorking while it runs and
 * reports each inner exception of a faulted task to the error provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	#region Commands
	#region CommandBase

	/// <summary>
	/// Save a <see cref="BlockDiagramLaneDialogModel"/>
	/// </summary>
	[CommandPosition(1500)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class BlockDiagramLaneDialogSaveCommand : ViewModelCommand<BlockDiagramLaneDialogModel>, IAsyncViewModelCommand
	{
		#region ViewModelCommand<BlockDiagramLaneDialogModel> Members

		public override void Execute(BlockDiagramLaneDialogModel contextViewModel, object contextView)
		{
			// A prompt is shown only when GetConfirmMessage returns true; otherwise the dialog is
			// saved and closed straight away.
			if (GetConfirmMessage(contextViewModel, out var message, out var title))
			{
				var result = ViewModelService.ViewService.ConfirmOrCancel(message, title);
				// Cancel returns before saving or closing, so the dialog stays open unchanged;
				// both Yes and No go on to save.
				if (result == DialogResult.Cancel)
					return;

				contextViewModel.RemoveAllNodes = result == DialogResult.No; // no = yes + remove nodes
			}

			SaveDialog(contextViewModel);
			ViewModelService.ViewService.CloseView(contextView);
		}

		public void SaveDialog(BlockDiagramLaneDialogModel contextViewModel)
		{
			// A non-null EntityId marks a lane that already exists, so it is updated instead of
			// inserted.
			if (contextViewModel.EntityId != null)
			{
				UpdateDialogModel(contextViewModel);
			}
			else
			{
				// When the dialog was opened from a region dialog, the parent region model is
				// inserted into the diagram's BlockDiagramRegions collection instead of the lane
				// itself.
				if (contextViewModel.ParentViewModel is BlockDiagramRegionDialogModel)
				{
					ViewModelService.InsertViewModelAndQueryResult<BlockDiagramRegionViewModel>(contextViewModel.Diagram, contextViewModel.ParentViewModel, "BlockDiagramRegions");
				}
				else
				{
					ViewModelService.InsertViewModelAndQueryResult<BlockDiagramLaneViewModel>(contextViewModel.Diagram, contextViewModel, "BlockDiagramLanes");
				}
			}
			// After a save the dialog counts as clean and the command as idle; the background
			// continuation in BeginExecute clears IsWorking again.
			contextViewModel.IsDirty = false;
			IsWorking = false;
		}

		public bool GetConfirmMessage(BlockDiagramLaneDialogModel contextViewModel, out string message, out string title)
		{
			message = null;
			title = null;
			// All four conditions must hold: an existing lane for which LaneHasNoveReferences is
			// set, with a package that is set and has changed. A new lane or an unchanged package
			// never prompts.
			if (contextViewModel.EntityId != null && contextViewModel.LaneHasNoveReferences
				&& contextViewModel.PackageId != null && contextViewModel.PackageHasChanged)
			{
				// The new package name is the first format argument of the localized message
				// template.
				message = string.Format(LocalizationManager.Instance.LocalizeString(
					$"BlockDiagramLaneDialog_Message_MoveNodesAfterPackageChanged"), contextViewModel.PackageName);
				title = LocalizationManager.Instance.LocalizeString($"BlockDiagramLaneDialog_Title_Edit");
				return true;
			}
			return false;
		}

		private void UpdateDialogModel(BlockDiagramLaneDialogModel contextViewModel)
		{
			// The dialog model is the only input of the operation, and the diagram, when set, is
			// the only root view model passed with it.
			var task = new[] { contextViewModel }.ToList();
			var rootViewModels = new List<ViewModel>();
			if (contextViewModel.Diagram != null)
			{
				rootViewModels.Add(contextViewModel.Diagram);
			}

			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "UpdateBlockDiagramLane", contextViewModel, task, rootViewModels, false);
		}

		#endregion

		#region IAsyncViewModelCommand Members

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = System.Threading.Tasks.Task.Factory.StartNew(() => { Execute((BlockDiagramLaneDialogModel)contextViewModel, contextView); });
			task.ContinueWith(t =>
				{
					if (task.IsFaulted && task.Exception != null)
					{
						foreach (var exception in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}

					IsWorking = false;
				});
		}

		#endregion
	}

	#endregion
	#endregion Commands
}
