/*
 * Opens the UseCase dialog for editing after first locking the entity through the lock service.
 * Init runs the "Lock" operation of ModelServiceId for DevianceContextEntityId.
 * QueryViewModelToProceed then loads the dialog model as editable, and ShowViewToProceed opens
 * that model in a floating pane under a cursor override. A multi-user conflict is reported to
 * ErrorProvider and becomes a null dialog model, which ShowViewToProceed skips.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Implementation of the <see cref="Ixtevo.Objectif.Entities.UseCase" /> generic execute command.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
	[CommandPosition(800)]
	[CommandRequiredAccessRight((RiaFramework.RiaAccessScopes.AccessKind)8)]
	[IsSessionContextIndependent]
	public class UseCaseCommandsEditUseCaseCommand : GenericExecuteAndProceedCmd<UseCaseDialogModel>
	{
		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   // Redirection uses DevianceContextEntityId rather than an id read from
		   // contextViewModel.
		   return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
		}

		/// <summary>
		/// Override this property to localize the redirection description.
		/// </summary>
		public override string RedirectionDescriptionLocalizationKey => "RedirectionDescription_UpdateElementWithDefaultDialog";

		/// <exclude />
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";

		/// <exclude />
		protected override string OperationId => "Lock";

		/// <exclude />
		public override UseCaseDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				// contextViewModel is not used, because the model is loaded by
				// DevianceContextEntityId. On a MultiUserException the error is recorded and null
				// is returned, so callers must expect null.
				UseCaseDialogModel useCaseDialogModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(DevianceContextEntityId);
				useCaseDialogModel.IsReadOnly = false;
				return useCaseDialogModel;
			}
			catch (MultiUserException value)
			{
				ErrorProvider.Instance.AddError(new MultiUserError(value));
				return null;
			}
		}

		/// <exclude />
		public UseCaseDialogModel Init(ViewModel contextViewModel, object contextView)
		{
			try
			{
				// The lock is taken before the query, so a MultiUserException from locking skips
				// the query. Exceptions from the query itself are already caught inside
				// QueryViewModelToProceed.
				ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId);
				return QueryViewModelToProceed(contextViewModel);
			}
			catch (MultiUserException value)
			{
				ErrorProvider.Instance.AddError(new MultiUserError(value));
				return null;
			}
		}

		/// <exclude />
		protected override void ShowViewToProceed(UseCaseDialogModel viewModelToProceed)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(default(CursorState), typeof(ViewModel));
				if (viewModelToProceed != null)
				{
					WpfViewService.PaneService.OpenFloatingPane(viewModelToProceed);
				}
			}
			finally
			{
				// Runs in finally, so the cursor override is reset even when opening the pane
				// throws.
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
