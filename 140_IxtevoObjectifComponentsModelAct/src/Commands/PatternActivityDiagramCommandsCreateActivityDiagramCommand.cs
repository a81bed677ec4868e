/*
 * Creates an activity diagram from a pattern. After the dialog is confirmed,
 * InsertDialogModelAndQueryNextView removes the dialog model from the factory, runs
 * CreateDiagramFromPackageOrPattern on the model activity service, and returns the resulting
 * window model only when the dialog's OpenDiagram flag is set. ShowViewToProceed then opens that
 * window in the document content host unless it is null.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    public class PatternActivityDiagramCommandsCreateActivityDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<ActivityDiagramDialogModel, ActivityDiagramWindowModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
          //custom code start
          //custom code end
        }
        //custom code start
        private string ModelServiceId =>
          "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
        private string OperationId =>
          "CreateDiagramFromPackageOrPattern";

        public override ActivityDiagramWindowModel InsertDialogModelAndQueryNextView(ViewModel contextViewModel,
          ActivityDiagramDialogModel dialogModel)
        {

          // The dialog model is taken out of the view model factory before it is sent to the
          // service operation.
          ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

          // The operation runs whether or not the diagram will be opened, so the diagram is
          // created even when OpenDiagram is false. The as cast yields null if the result is not
          // an ActivityDiagramWindowModel.
          var viewModelToProceed = ViewModelService.ExecuteOperation(
              ModelServiceId,
              OperationId,
              contextViewModel,
              dialogModel,
              new List<ViewModel>(),
              false,
              null) as ActivityDiagramWindowModel;

          // CanProceed is checked only after creation, so it decides whether the window is shown,
          // not whether the diagram is made.
          if (CanProceed(contextViewModel, dialogModel))
            return viewModelToProceed;

          return null;
        }

        protected override void ShowViewToProceed(ActivityDiagramWindowModel viewModelToProceed)
        {
          // A null model arrives when OpenDiagram was false or the operation returned another
          // type; nothing is opened then.
          if (viewModelToProceed != null)
          {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
          }
        }

        public override bool CanProceed(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel)
        {
          return dialogModel.OpenDiagram;
        }
        //custom code end
    }
}
