/*
 * Offers an administrative project-settings command that loads, edits and saves entity duplication
 * settings in a dialog. QueryDialog asks the duplication model service for the dialog model under
 * one operation id. OperationId names the separate save operation. After it runs,
 * GetViewModelsToRefresh names only the context view model for refreshing. Visibility and
 * execution share one rule: a non-null context, an active project and admin rights in the
 * workspace context.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectSettingsMenuCommandsEditEntityDuplicationSettingsCommand
        : ExecuteWithDialogCmd<ViewModel, EntityDuplicationSettingsDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.EntityDuplicationService";
            }
        }

        /// <summary>
        /// This is a private, non-overridden property, so only QueryDialog in this class uses it.
        /// The save step uses OperationId instead.
        /// </summary>
        string QueryDialogOperationId
        {
            get
            {
                return "QueryEntityDuplicationSettingsDialog";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "SaveEntityDuplicationSettingsDialog";
            }
        }

        /// <summary>
        /// Each call builds a new list that holds only the context view model.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, EntityDuplicationSettingsDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, EntityDuplicationSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The context is passed both as the context and as the single entry of the first list,
        /// together with an empty second list, false and null. The as cast returns null if the
        /// service gives back anything other than an EntityDuplicationSettingsDialogModel.
        /// </summary>
        public override EntityDuplicationSettingsDialogModel QueryDialog(ViewModel contextViewModel)
        {
            return ViewModelService.ExecuteOperation(ModelServiceId, QueryDialogOperationId, contextViewModel,
                new List<ViewModel> { contextViewModel }, new List<ViewModel>(), false, null) as EntityDuplicationSettingsDialogModel;
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        /// <summary>
        /// All three conditions must hold. Unlike the mailbox commands, there is no read-access
        /// path and no database-administrator path. A null active project disables the command and
        /// also hides it.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel != null && CoreViewServices.WorkspaceService.GetActiveProject() != null
            && CoreViewServices.WorkspaceService.CurrentUserIsAdminInContext();
        }

        /// <summary>
        /// Always returns true, which marks this command as administrative.
        /// </summary>
        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
