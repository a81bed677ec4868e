/*
 * Opens the derive-requirements dialog from the backstage project import menu and requires write
 * access. The dialog model is queried for the context view model's entity, registered with the
 * factory as force-visible, and shown as a dialog. A failed query becomes an error message, and no
 * dialog is shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Command to derive requirements from project (system)
	/// </summary>
	[CommandPositionAttribute(100)]
	[CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class ProjectImportMenuRequirementCommandsDeriveRequirementsFromProjectCommand : ProceedToNextViewCmd<ViewModel, DeriveRequirementsFromProjectDialogModel>
	{
		/// <summary>
		/// Name of the command in the user interface.
		/// </summary>
		public override string Name
		{
			// The base name is not used as is;
			// BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType derives the
			// displayed name from it.
			get { return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name); }
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			DeriveRequirementsFromProjectDialogModel dialogModel = QueryDialog(contextViewModel, contextView);
			if (dialogModel == null)
			{
				return;
			}
			// The model is added as force-visible before the dialog opens, so the factory holds it
			// while the dialog works with it.
			ViewModelFactory.AddViewModelInstanceToFactory(dialogModel, addAsForceVisibleModel: true);
			ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel);
		}

		private DeriveRequirementsFromProjectDialogModel QueryDialog(ViewModel contextViewModel, object contextView = null)
		{
			try
			{
				return ViewModelService.QueryViewModel<DeriveRequirementsFromProjectDialogModel>(contextViewModel.EntityId);
			}
			catch (Exception exc)
			{
				// Any exception from the query is shown as an error message instead of
				// propagating. Null then makes Execute return without opening anything.
				OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, exc.Message);
				return null;
			}
		}
	}
}
