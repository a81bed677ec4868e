/*
 * Decides whether a stereotype detail pane may close and closes it. CanClose, exposed as a
 * predicate, asks whether to save valid unsaved changes. Execute marks the dialog as not
 * confirmed, removes the view model and its children from the factory, and closes its document
 * pane; both reset the override cursor in finally.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(1400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class StereoTypeDetailViewClosePaneCommand : ViewModelCommand<StereoTypeDetailViewModel>
	{
		public static Predicate<ViewModel> CanClosePredicate
		{
			get { return CanClose; }
		}

		/// <summary>
		/// Returns true in these cases: nothing is dirty, the changes are invalid, DialogResult is
		/// already true, or the user answers Yes or No. It returns false on Cancel or on any
		/// exception, which goes to the error provider. For example, a dirty, valid new stereotype
		/// with a parent and a Yes answer is first inserted into the parent's SubStereoTypes.
		/// </summary>
		public static bool CanClose(ViewModel dialogModel)
		{
			try
			{
				var stereoTypeDetailViewModel = (StereoTypeDetailViewModel)dialogModel;
				if (dialogModel.IsDirty)
				{
					if (stereoTypeDetailViewModel.SelfAndChildrenAreValid)
					{
						if (stereoTypeDetailViewModel.DialogResult != true)
						{
							DialogResult result = ViewModelService.ViewService.ConfirmOrCancel(
								LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"),
								LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));
							if (result == DialogResult.Yes)
							{
                                // A null entity id means a stereotype not yet stored; it is
                                // inserted only when a parent for creation is set, otherwise Yes
                                // closes without saving.
                                if (dialogModel.EntityId == null)
								{
								    if (stereoTypeDetailViewModel.SuperStereoTypeForCreate != null)
								    {
								        const string queryPropertyId = "SubStereoTypes";
								        var parentViewModel = stereoTypeDetailViewModel.SuperStereoTypeForCreate;

								        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
								        ViewModelService.InsertViewModelAndQueryResult<SystemStereoTypeViewModel>(
								            parentViewModel, 
								            stereoTypeDetailViewModel, queryPropertyId, isLast: false);
								    }
								}
								else
								{
								    StereoTypeDetailViewUpdateStereoTypeCommand.UpdateStereoType(stereoTypeDetailViewModel);
								}

							    return true;
							}
							else if (result == DialogResult.No)
							{
								return true;
							}
							else
							{
								return false;
							}
						}
					}
					return true;
				}
				else
				{
					return true;
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
				return false;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
			try
			{
				contextViewModel.DialogResult = false;
				ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);
				WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
