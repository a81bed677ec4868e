/*
 * Creates a class diagram in a pattern's context and can open it straight away. Execute runs its
 * own sequence instead of the base's. It builds the dialog, shows it and inserts the confirmed
 * dialog model as a ClassDiagramViewModel. When OpenDiagram is set, it then queries the diagram's
 * window model and opens it in the document host. A cancelled dialog goes to OnCancelDialog.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandContext( "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel" )]
    [CommandPosition( 100 )]
    public class PatternClassDiagramCommandsCreateClassDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, ClassDiagramDialogModel, ClassDiagramViewModel, ClassDiagramWindowModel>
    {
        public PatternClassDiagramCommandsCreateClassDiagramCommand() : base("AdditionalChildren")
        {            
        }
        
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is resolved from the context view model's own EntityId, with the type
            // name ClassDiagram.
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "ClassDiagram", areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // Without a dialog, nothing happens.
            if (dialogModel == null)
                return;

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // Remove dialog model from view model factory without executing any dispose on the view model.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

                // The dialog model itself is inserted; a null result skips opening.
                ClassDiagramViewModel createdViewModel = ViewModelService.InsertViewModelAndQueryResult<ClassDiagramViewModel>(dialogModel, 0);

                if (createdViewModel != null && CanProceed(contextViewModel, dialogModel, createdViewModel))
                {
                    // The window model is queried from the created diagram with Depth1 traversal.
                    var viewModelToProceed = ViewModelService.QueryViewModel<ClassDiagramWindowModel>(createdViewModel, EntityTraversalKind.Depth1);
                    ShowViewToProceed(viewModelToProceed);
                }
            }
            else
            {
                OnCancelDialog(dialogModel);
            }
        }
        
        protected override void ShowViewToProceed(ClassDiagramWindowModel viewModelToProceed)
        {
            // A null window model is not opened.
            if (viewModelToProceed != null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
        }

        public override bool CanProceed(ViewModel contextViewModel, ClassDiagramDialogModel dialogModel, ClassDiagramViewModel createdViewModel)
        {
            // Opening depends only on the OpenDiagram choice in the dialog; the context and the
            // created view model are not consulted.
            return dialogModel.OpenDiagram;
        }
    }
}
