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
    /// Creates a revision of a package through the revision service, writing progress to the output
    /// window.
    /// </summary>
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(700)]
    public class PackageCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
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
            // Errors that escape the inner Execute are shown in a localized message box, so they
            // do not reach the caller.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // The two resource keys are spelled differently ("Cannot" and "Connot"); they must
                // match the entries in the localization resources.
                string caption = CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // Starts an output line first, so that success or failure can be added to the same
                // line afterwards.
                OutputProvider.Instance.AddMessage(CoreViewServices.LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                // Reached only when the service call returned without throwing.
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
