/*
 * Declares a Project command at position 300 that requires Create access. It gives its
 * dialog-based base class the service and operation to call: the CreateRevision operation on the
 * service named by the RevisionService full name, with RevisionInfoDialogModel as the dialog
 * input. After execution, only the context view model is listed for refresh.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ProjectCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// The service is named by a string, so renaming or moving the service type is not caught
        /// at compile time.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId
        {
            get { return "CreateRevision"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// This override and Execute only delegate to the base, so the base class decides the
        /// asynchronous mode and the flow of execution.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
