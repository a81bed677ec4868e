/*
 * Edits a UseCaseDiagram through a dialog and, when the dialog asks for it, also opens the
 * diagram. Execute clears _dialogModel and runs the base dialog flow, during which
 * UpdateDialogModel stores the dialog model. If that model's OpenDiagram is set, Execute then
 * opens the diagram window model in the document host. SetupDialog marks the dialog read-only when
 * it lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Implementation of the <see cref="Ixtevo.Objectif.Entities.UseCaseDiagram" /> edit command.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
	[CommandPosition(100)]
	[DefaultCommand]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class UseCaseDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<UseCaseDiagramDialogModel>
	{
		/// <summary>
		/// Shared instance state: UpdateDialogModel sets it, and Execute reads it after
		/// base.Execute returns.
		/// </summary>
		private UseCaseDiagramDialogModel _dialogModel;

		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
		}

		/// <exclude />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Cleared first, so a model left from an earlier run cannot open a diagram when
			// UpdateDialogModel is not reached this time.
			_dialogModel = null;
			base.Execute(contextViewModel, contextView);
			// Only sees a model that was assigned before base.Execute returned.
			if (_dialogModel != null && _dialogModel.OpenDiagram)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(_dialogModel));
			}
		}

		/// <exclude />
		public override void UpdateDialogModel(ViewModel contextViewModel, UseCaseDiagramDialogModel dialogModel, bool executeAsync)
		{
			base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
			_dialogModel = dialogModel;
		}

		/// <exclude />
		public static UseCaseDiagramWindowModel GetDiagramModel(UseCaseDiagramDialogModel dialogModel)
		{
			// Loads the diagram window model for the dialog with query depth 1.
			return ViewModelService.QueryViewModel<UseCaseDiagramWindowModel>(dialogModel, 1);
		}

		/// <exclude />
		protected override void SetupDialog(ViewModel contextViewModel, UseCaseDiagramDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Only ever sets read-only; a dialog with write access keeps the read-only state the
			// base setup gave it.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
