/*
 * Offers, on packages, a command that opens a dialog for creating a TestSetExecution artifact,
 * adding a properties view after the base builds the dialog. It is also offered on the references
 * control. It can execute only when the base allows it, the context exists and its entity id has
 * create access, and the workspace menu allows creating the TestSetExecution stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", "TestSetExecution")]

	[CommandPosition(200)]
	public class SysPkgViewTestCaseCmdExtCreateTestSetExecutionCommand : GenericCreateViewWithDialogCmd<CreateTestSetExecutionDialogModel>, IGenericConfigurableCommand
	{
		#region Methods

		protected override bool GetExecuteAsync(ViewModel contextViewModel, CreateTestSetExecutionDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// The properties view model is initialized for DevianceContextEntityId, not for the
		/// context view model's entity.
		/// </summary>
		public override CreateTestSetExecutionDialogModel InitDialog(ViewModel contextViewModel)
		{
			var dialog = base.InitDialog(contextViewModel);
			CreateTestSetExecutionDialogPropertiesViewModel testSetExecutionPropertyContainer =
				ViewModelService.InitViewModel<CreateTestSetExecutionDialogPropertiesViewModel>(DevianceContextEntityId);
			dialog.ShowPropertiesView(testSetExecutionPropertyContainer);
			return dialog;
		}

		public override bool IsAvailableOnReferencesControl
		{
			get
			{
				return true;
			}
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Evaluation short-circuits left to right: the base check sees the context before the
			// null test, and EntityId is read only once the context is known to be non-null.
			return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("TestSetExecution");
		}

		#endregion
	}
}
