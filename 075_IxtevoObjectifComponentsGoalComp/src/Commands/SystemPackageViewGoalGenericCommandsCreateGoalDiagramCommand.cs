/*
 * Creates a goal diagram inside a package through a dialog and, if requested, opens the new
 * diagram. Execute builds the dialog model with InitDialog and shows it modally. Only a true
 * result removes the dialog model from the factory, inserts it to obtain the created
 * GoalDiagramViewModel, then queries a GoalDiagramWindowModel and opens it in the document host. A
 * false or null result goes to OnCancelDialog. CanProceed reduces to the dialog's OpenDiagram
 * flag.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Binds the command to IPackage entities and declares GoalDiagram as the type it creates.
    /// </summary>
    [CommandPosition(800)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))]
    [CommandCreatingTypes(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram))]
    public class SystemPackageViewGoalGenericCommandsCreateGoalDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<GoalDiagramDialogModel, GoalDiagramWindowModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is checked against the base's DevianceContextEntityId with the
            // stereotype name GoalDiagram.
            return contextViewModel.IsCreateViewModelCommandRedirected(base.DevianceContextEntityId, "GoalDiagram", areModifierKeysPressed, out redirectionCommand);
        }

         public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // A null dialog model ends the command before any dialog appears.
            if (dialogModel == null)
            {
                return;
            }
            bool? result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            // GetValueOrDefault(false) treats a null result as a cancel, so only an explicit true
            // creates the diagram.
            if (result.GetValueOrDefault(false))
            {
                // The dialog model leaves the factory before the insert, yet it is still passed to
                // InsertViewModelAndQueryResult and CanProceed afterwards.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<GoalDiagramViewModel>(dialogModel);

                if (createdViewModel != null
                    && CanProceed(contextViewModel, dialogModel))
                {
                    // The created view model is turned into a window model by querying with
                    // SemanticOperationKind.QueryResultViewModel.
                    var viewToProceed = ViewModelService.QueryViewModel<GoalDiagramWindowModel>(createdViewModel, (int)SemanticOperationKind.QueryResultViewModel);
                    ShowViewToProceed(viewToProceed);
                }
            }
            else
            {
                OnCancelDialog(dialogModel);
            }

        }

        protected override void ShowViewToProceed(GoalDiagramWindowModel viewModelToProceed)
        {
            // A null window model is skipped without any message.
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }

        public override bool CanProceed(ViewModel contextViewModel, GoalDiagramDialogModel dialogModel)
        {
            // Whether to proceed depends only on the dialog's OpenDiagram flag; contextViewModel
            // is not consulted.
            return dialogModel.OpenDiagram;
        }
    }
}
