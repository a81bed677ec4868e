/*
 * Lets a user create a Document under a package through a dialog. Execute does not run the
 * operation itself. It builds a DocumentDialogModel from the context view model,
 * DevianceContextEntityId and DialogModelQueryDepth, then shows it through the view service. The
 * service id, the CreateDocumentFromTemplate operation and a refresh list holding only the context
 * view model are supplied to the base dialog command. CanExecute adds create rights on the entity
 * and on the Document type to the base check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
    public class PackageWordGenericCommandsCreateDocumentCommand : GenericExecuteWithDialogCmd<DocumentDialogModel>, IGenericConfigurableCommand
    {
        #region Implement GenericWorkingSetCmd

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService"; }
        }

        protected override string OperationId
        {
            get { return "CreateDocumentFromTemplate"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, DocumentDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, DocumentDialogModel inputViewModel)
        {
            // Returns the base class value unchanged.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #endregion
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // QueryDialog returns a newly initialized dialog model, so each run starts from fresh
            // dialog state.
            var clonedModel = QueryDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(clonedModel, contextView);
        }
        public override DocumentDialogModel QueryDialog(ViewModel contextViewModel)
        {
            return ViewModelService.InitViewModel<DocumentDialogModel>(contextViewModel, DevianceContextEntityId, DialogModelQueryDepth);
        }


        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null check comes before EntityId is read, so a null context returns false
            // without a dereference, though base.CanExecute still receives the null first. The
            // workspace menu must also allow creating Document or one of its sub-stereotypes.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
            ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document");
        }
    }
}
