/*
 * Creates a new UseCase from a pattern view model context through a floating dialog pane.
 * Redirection goes through the create variant of DefaultCommandExtension, using the context entity
 * id and the type name "UseCase". Execute bypasses the base flow: it builds a UseCaseDialogModel
 * from the context at DialogModelQueryDepth and opens it directly. InitDialog also returns an
 * editable dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Implementation of the <see cref="Ixtevo.Objectif.Entities.UseCase" /> create command accessible by the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel" />.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	[CommandPosition(100)]
	public class PatternUseCaseCommandsCreateUseCaseCommand : CreateViewWithDialogCmd<ViewModel, UseCaseDialogModel, UseCaseViewModel>
	{
		/// <exclude />
		public PatternUseCaseCommandsCreateUseCaseCommand() : base("AdditionalChildren")
		{
		}

		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, "UseCase", areModifierKeysPressed, out redirectionCommand);
		}

		/// <exclude />
		protected override bool GetExecuteAsync(ViewModel contextViewModel, UseCaseDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <exclude />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The base Execute is not called, and the dialog model is built from the context view
			// model itself rather than from a separate entity id.
			UseCaseDialogModel value = ViewModelService.InitViewModel<UseCaseDialogModel>(contextViewModel, DialogModelQueryDepth);
			// Forced editable before it is shown, the same as the model returned by InitDialog.
			value.IsReadOnly = false;
			WpfViewService.PaneService.OpenFloatingPane(value);
		}

		/// <exclude />
		public override UseCaseDialogModel InitDialog(ViewModel contextViewModel)
		{
			UseCaseDialogModel dialogModel = base.InitDialog(contextViewModel);
			// This replaces whatever read-only state the base initialisation chose, so dialogs
			// from this path start editable.
			dialogModel.IsReadOnly = false;
			return dialogModel;
		}
	}
}
