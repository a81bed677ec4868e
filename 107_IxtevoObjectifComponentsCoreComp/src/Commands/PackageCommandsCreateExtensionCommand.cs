/*
 * Package command that creates an extension through a dialog. InitDialog gets the dialog model
 * from the extension service's QueryExtensionDialog operation instead of the base setup. It also
 * marks the model to generate a JavaScript entry on save. Execute shows that model itself rather
 * than calling the base Execute, and CanExecute requires create access plus workspace-menu
 * permission for Extension.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	/// <summary>
	/// Creates extension
	/// </summary>
	[CommandPositionAttribute(100)]
	[GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")]
	public class PackageCommandsCreateExtensionCommand : GenericCreateViewWithDialogCmd<ExtensionDialogModel>, IGenericConfigurableCommand
	{
		/// <summary>
		/// Service and operation pair that InitDialog passes to ExecuteOperation to obtain the
		/// dialog model.
		/// </summary>
		const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService";
		const string OperationId = "QueryExtensionDialog";

		///<inheritdoc/>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ExtensionDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <inheritdoc/>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Built here rather than in base.Execute, so the flag set in InitDialog is on the
			// model that is shown.
			var viewModel = InitDialog(contextViewModel);
			if (viewModel == null)
			{
				return;
			}
			// The dialog result is not inspected in this method.
			ViewModelService.ViewService.ShowDialog(viewModel, contextView);
		}

		/// <inheritdoc/>
		public override ExtensionDialogModel InitDialog(ViewModel contextViewModel)
		{
			// The "as" cast turns a result of any other type into null, which the next check turns
			// into an exception.
			var inputViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId) as ExtensionDialogModel;
			if (inputViewModel == null)
			{
				throw new System.NullReferenceException("Cannot create ExtensionDialog");
			}

			// Set on every model this method returns, before the dialog is shown.
			inputViewModel.GenerateJavascriptEntryOnSave = true;

			return inputViewModel;
		}

		/// <inheritdoc/>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Same shape as the other package create commands: base rule, null guard, create
			// access, then permission for the Extension type.
			return base.CanExecute(contextViewModel) &&
				   contextViewModel != null && 
				   contextViewModel.EntityId.HasCreateAccessKind() &&
				   CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension");
		}
	}
}
