using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This command offers users the chance to explore their underlying requirements or design patterns by automatically generating a UML Use Case diagram. 
    /// This visual representation connects pertinent UML elements, specifically the containing package and the use cases itself which have allocated to this pattern, as well as the UML actors of the use cases. 
    /// The result is a dynamically generated Use Case diagram that aligns with UML conventions, fostering a deeper understanding of the relationships between requirements, use cases and actors.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternUseCaseDiagramCommandsCreateUseCaseDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, UseCaseDiagramDialogModel, UseCaseDiagramViewModel, UseCaseDiagramWindowModel>
    {
        /// <summary>
        /// Passes "AdditionalChildren" to the base command; its meaning is set by the base class,
        /// so changing it changes how the base resolves the created view.
        /// </summary>
        public PatternUseCaseDiagramCommandsCreateUseCaseDiagramCommand() : base("AdditionalChildren") { }

        /// <summary>
        /// Lets an existing diagram or modifier-key choice take over this command; when it returns
        /// true, the redirection command runs instead of creating a new diagram.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "UseCaseDiagram", areModifierKeysPressed,
                out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialog = InitDialog(contextViewModel);
            // A null dialog means initialisation declined to run, so nothing is shown and nothing
            // is created.
            if (dialog == null)
                return;
            if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
            {
                // The dialog is taken out of the factory before it is inserted, so the inserted
                // model is not also kept as a cached factory instance.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog);
                // Result index 0 holds the created diagram; it can be null, and then no window is
                // opened.
                var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<UseCaseDiagramViewModel>(dialog, 0);

                if (createdViewModel != null && CanProceed(contextViewModel, dialog, createdViewModel))
                {
                    // Result index 1 on the created diagram holds its window model, which may be
                    // null and is checked in ShowViewToProceed.
                    var viewModelToProceed = ViewModelService.QueryViewModel<UseCaseDiagramWindowModel>(createdViewModel, 1);
                    ShowViewToProceed(viewModelToProceed);
                }
            }
            else
            {
                // Cancelling creates nothing and hands the dialog to the base cleanup instead.
                OnCancelDialog(dialog);
            }
        }

        protected override void ShowViewToProceed(UseCaseDiagramWindowModel viewModelToProceed)
        {
            if (viewModelToProceed == null)
                return;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
        }

        /// <summary>
        /// The diagram is always created once the dialog is confirmed; only the dialog's
        /// OpenDiagram flag decides whether it is also opened.
        /// </summary>
        public override bool CanProceed(ViewModel contextViewModel, UseCaseDiagramDialogModel dialogModel, UseCaseDiagramViewModel createdViewModel)
        {
            return dialogModel.OpenDiagram;
        }

    }
}
