using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// Creates a TestCase with initial data from context.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternTestCaseCommandsCreateTestCaseCommand : CreateViewWithDialogCmd<ViewModel, TestCaseDialogModel, TestCaseViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternTestCaseCommandsCreateTestCaseCommand" /> class.
        /// </summary>
        public PatternTestCaseCommandsCreateTestCaseCommand()
            : base("AdditionalChildren")
        {
        }

        /// <summary>
        /// Determines whether the "guy opens the manager and creates a new element" or the "guy creates a new element by using accelerators or right-clicking"
        /// use cases apply and if so - initializes the parameters for it.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is checked for the "TestCase" element type under the context entity.
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "TestCase", areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Gets a value indicating whether creating a new view should be part of an asynchronous dispatch action.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, TestCaseDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The cursor is set before the try so the finally always has something to reset.
            CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // init the dialog data and show the dialog
                var dialogModel = ViewModelService.InitViewModel<TestCaseDialogModel>(contextViewModel, DialogModelQueryDepth);
                // The new dialog must be editable even if the context is read-only.
                dialogModel.IsReadOnly = false;
                PaneService.OpenFloatingPane(dialogModel, false, null);
            }
            catch (MultiUserException ex)
            {
                // Multi-user conflicts are reported to the error list instead of propagating;
                // other exceptions still propagate after the cursor reset.
                ErrorProvider.Instance.AddError(new MultiUserError(ex));
            }
            finally
            {
                CursorService.ResetOverrideCursor();
            }
        }

        public override TestCaseDialogModel InitDialog(ViewModel contextViewModel)
        {
            var result = base.InitDialog(contextViewModel);
            // Keeps the base InitDialog path consistent with Execute: a freshly created test case
            // opens editable.
            result.IsReadOnly = false;
            return result;
        }
    }
}
