/*
 * Package command that creates an extension schema through a dialog. InitDialog fetches the dialog
 * model from the extension schema service's QueryExtensionSchemaDialog operation and fails with an
 * exception if none of that type comes back. Before the base insert runs, InsertDialogModel fills
 * the model's Schema with code generated from the dialog's contents. CanExecute requires create
 * access plus workspace-menu permission for ExtensionSchema.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	/// <summary>
	/// Creates extension schema
	/// </summary>
	[CommandPositionAttribute(200)]
	[GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
	public class PackageCommandsCreateExtensionSchemaCommand : GenericCreateViewWithDialogCmd<ExtensionSchemaDialogModel>, IGenericConfigurableCommand
	{
		/// <summary>
		/// Service and operation pair used by InitDialog to obtain the dialog model.
		/// </summary>
		const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaService";
		const string OperationId = "QueryExtensionSchemaDialog";

		///<inheritdoc/>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ExtensionSchemaDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		///<inheritdoc/>
		public override ExtensionSchemaDialogModel InitDialog(ViewModel contextViewModel)
		{
			// A null result, or one that is not an ExtensionSchemaDialogModel, is turned into an
			// exception rather than opening an empty dialog.
			var inputViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId) as ExtensionSchemaDialogModel;
			if (inputViewModel == null)
			{
				throw new System.NullReferenceException("Cannot create ExtensionSchemaDialog");
			}

			return inputViewModel;
		}

		///<inheritdoc/>
		public override void InsertDialogModel(ViewModel contextViewModel, ExtensionSchemaDialogModel dialogModel, bool executeAsync)
		{
			// Generated at insert time from the values entered in the dialog, and assigned before
			// base.InsertDialogModel so the inserted model already carries the schema code.
			dialogModel.Schema = Services.ExtensionSchemaService.CreateSchemaCode(dialogModel);
			base.InsertDialogModel(contextViewModel, dialogModel, executeAsync);
		}

		/// <inheritdoc/>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Short-circuit order keeps the null check ahead of the EntityId access.
			return base.CanExecute(contextViewModel) &&
				   contextViewModel != null && 
				   contextViewModel.EntityId.HasCreateAccessKind() &&
				   CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema");
		}
	}
}
