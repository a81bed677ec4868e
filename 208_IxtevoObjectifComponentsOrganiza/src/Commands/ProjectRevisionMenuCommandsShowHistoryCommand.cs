/*
 * Adds a show-history entry to the backstage revision menu that opens the project history dialog.
 * The ProceedToNextViewCmd base supplies the ProjectHistoryDialogModel. ShowView opens it as a
 * dialog, and the close callback removes the model from the factory whatever the result. The
 * command is enabled only with read access on the context and in a session that creates revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [IsSessionContextIndependent]
    [CommandPosition(200)]
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectRevisionMenuViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectRevisionMenuCommandsShowHistoryCommand : ProceedToNextViewCmd<ViewModel, ProjectHistoryDialogModel>
    {
        /// <summary>
        /// BackstageMenuCommandService builds the displayed name from the base name, taking the
        /// project stereotype into account.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(ProjectHistoryDialogModel viewModelToShow)
        {
            // When no history dialog model was produced, nothing is shown and nothing needs to be
            // released.
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null,
                null, (result) =>
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                });
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // base.CanExecute runs first, then the read-access flag of the context. The
            // SessionInfo null check comes before the cast that reads CreateRevisions.
            return base.CanExecute(contextViewModel) && contextViewModel.HasReadAccessKind &&
                   ViewModelService.SessionInfo != null && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
