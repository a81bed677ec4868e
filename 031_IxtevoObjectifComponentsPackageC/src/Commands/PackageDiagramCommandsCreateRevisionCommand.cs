using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Same revision flow as the package command, but for a single package diagram.
    /// </summary>
    [GenericeCommandForEntityType(typeof(Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(400)]
    public class PackageDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Gets the ids of the model service and the operation to execute.
        /// </summary>
        /// <value>The ids of the model service and the operation to execute.</value>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        /// <summary>
        /// Gets the ids of the model service and the operation to execute.
        /// </summary>
        /// <value>The ids of the model service and the operation to execute.</value>
        protected override string OperationId
        {
            get { return "CreateRevision"; }
        }

        /// <summary>
        /// Gets the <see cref="ViewModel"/>s which needs to be refresh by RIA.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel instance on which this command is executed.</param>
        /// <param name="inputViewModel">Input data of the <see cref="IModelService"/>.</param>
        /// <returns>A list containing the <see cref="ViewModel"/>s which needs to be refresh by RIA.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ModelService"/> operation should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The current <see cref="ViewModel"/> instance which describes the context of the <see cref="ICommand"/>.</param>
        /// <param name="inputViewModel">Input data of the <see cref="IModelService"/>.</param>
        /// <returns>Returns true if the <see cref="ModelService"/> operation should be executed asynchronously, otherwise false.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command on the provided context view model.
        /// </summary>
        /// <param name="contextViewModel">The current <see cref="ViewModel"/> instance which describes the context of the <see cref="GenericViewModelCommand"/>.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Errors that escape the inner Execute are shown in a localized message box, so the
            // caller does not see them.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // The resource keys differ ("Cannot" and "Connot"); each must exist in the
                // localization resources.
                string caption = CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // Opens an output line that the success or failure text is then appended to.
                OutputProvider.Instance.AddMessage(CoreViewServices.LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                // Written only when the revision service returned without throwing.
                OutputProvider.Instance.AddToLastMessage(CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return result;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Determines whether the command can be executed in the current context.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // must have the CreateRevisions right
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

    }
}
