/*
 * Creates a system context diagram inside a package through a dialog and can then open it. Execute
 * gets the dialog model from InitDialog and shows it modally. On a true result it releases the
 * dialog model from the factory, inserts it to get a SystemContextDiagramViewModel, and, when
 * OpenDiagram is set, opens the matching SystemContextDiagramWindowModel in the document host. Any
 * other result, including null, is passed to OnCancelDialog.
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
    /// Binds the command to IPackage entities and declares SystemContextDiagram as the created
    /// type.
    /// </summary>
    [CommandPosition(900)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))]
    [CommandCreatingTypes(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram))]
    public class SystemPackageViewGoalGenericCommandsCreateSystemContextDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<SystemContextDiagramDialogModel, SystemContextDiagramWindowModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is keyed on DevianceContextEntityId and the SystemContextDiagram
            // stereotype name.
            return contextViewModel.IsCreateViewModelCommandRedirected(base.DevianceContextEntityId, "SystemContextDiagram", areModifierKeysPressed, out redirectionCommand);
        }

         public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // If InitDialog gives no model, the command returns before showing a dialog or calling
            // OnCancelDialog.
            if (dialogModel == null)
            {
                return;
            }
            bool? result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            // GetValueOrDefault(false) maps a null result to false, so a dialog closed without a
            // result is treated as a cancel.
            if (result.GetValueOrDefault(false))
            {
                // The factory entry is removed before the insert, while the same dialog model
                // still serves as input to InsertViewModelAndQueryResult and to CanProceed.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<SystemContextDiagramViewModel>(dialogModel);

                // Both conditions must hold: the insert returned a view model, and the user asked
                // to open the diagram.
                if (createdViewModel != null
                    && CanProceed(contextViewModel, dialogModel))
                {
                    // Queries the window model for the created view model with the
                    // QueryResultViewModel operation.
                    var viewToProceed = ViewModelService.QueryViewModel<SystemContextDiagramWindowModel>(createdViewModel, (int)SemanticOperationKind.QueryResultViewModel);
                    ShowViewToProceed(viewToProceed);
                }
            }
            else
            {
                OnCancelDialog(dialogModel);
            }

        }

        protected override void ShowViewToProceed(SystemContextDiagramWindowModel viewModelToProceed)
        {
            // A null window model means no pane is opened.
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }

        public override bool CanProceed(ViewModel contextViewModel, SystemContextDiagramDialogModel dialogModel)
        {
            // Proceeding depends only on the dialog's OpenDiagram flag; the context view model
            // plays no part.
            return dialogModel.OpenDiagram;
        }
    }
}
