using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command to show the import menu view of a project.
    /// </summary>
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewShowImportMenuViewCommand : ViewModelCommand<ProjectMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="ProjectMenuViewModel.ProjectImportMenu"/>.
        /// </summary>
        public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
        {
            // Unlike the sibling commands, a parent that is not a backstage menu makes this a
            // silent no-op instead of an invalid cast.
            var backstageMenuViewModel = contextViewModel.ParentViewModel as BackstageMenuViewModel;
            if (backstageMenuViewModel == null)
                return;

            // Replacing the active menu on the parent swaps the whole visible menu; the project
            // menu itself stays unchanged.
            backstageMenuViewModel.ActiveMenu = contextViewModel.ProjectImportMenu;
        }

        /// <summary>
        /// The import menu is not offered once the project is marked for deletion.
        /// </summary>
        public override bool CanExecute(ProjectMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
    /// <summary>
    /// Command to show the export menu view of a project.
    /// </summary>
    [CommandPosition(600), CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewShowExportMenuViewCommand : ViewModelCommand<ProjectMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="ProjectMenuViewModel.ProjectExportMenu"/>.
        /// </summary>
        public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.ProjectExportMenu;
        }

        /// <summary>
        /// No export is possible while the project is marked for deletion; the cast in Execute
        /// assumes the parent is a backstage menu and throws otherwise.
        /// </summary>
        public override bool CanExecute(ProjectMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
    /// <summary>
    /// Command to show the share menu view of a project.
    /// </summary>
    [CommandPosition(700), CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewShowShareMenuViewCommand : ViewModelCommand<ProjectMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="ProjectMenuViewModel.ProjectShareMenu"/>.
        /// </summary>
        public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.ProjectShareMenu;
        }

        /// <summary>
        /// Share is blocked for projects pending deletion; Execute casts the parent directly, so a
        /// different parent type throws.
        /// </summary>
        public override bool CanExecute(ProjectMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
}
