/*
 * Opens the value streams view of a portfolio project from the project menu as a document in the
 * workspace. QueryViewModelToProceed loads and caches the ValueStreamsViewModel for the menu's
 * context under a busy cursor. ShowView makes the workspace visible before opening that model in
 * the document content host. IsVisible limits the entry to projects whose stereotype hierarchy
 * names Portfolio.
 */
using System;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand ProjectMenuViewShowValueStreamsCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewShowValueStreamsCommand : ProceedToNextViewCmd<ProjectMenuViewModel, ValueStreamsViewModel>
    {
        protected override void ShowView(ValueStreamsViewModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override ValueStreamsViewModel QueryViewModelToProceed(ProjectMenuViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel));

                var toViewModel = ViewModelService.QueryViewModel<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ValueStreamsViewModel>(contextViewModel, this.ViewModelQueryDepth);

                ViewModelCache.CacheViewModel(toViewModel);

                return toViewModel;
            }
            finally
            {
                // The finally block resets the cursor even when the query throws, so a failed load
                // does not leave the cursor busy.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ProjectMenuViewModel contextViewModel)
        {
            return contextViewModel != null;
        }

        public override bool IsAdministrativeCommand => false;

        public override bool IsVisible(ProjectMenuViewModel contextViewModel)
        {
            var hierarchy = contextViewModel.StereoTypeHierarchy;
            // A missing or blank hierarchy keeps the command visible.
            if (string.IsNullOrWhiteSpace(hierarchy))
            {
                return true;
            }

            // The hierarchy is a pipe-separated list matched by exact, case-sensitive entries.
            // Portfolio|Program gives true, while Portfolios or portfolio give false.
            var elements = hierarchy.Split('|');
            return elements.Contains("Portfolio");
        }
    }
}
