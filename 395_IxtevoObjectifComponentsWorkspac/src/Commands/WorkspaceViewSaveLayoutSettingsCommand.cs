using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> saves the layout settings.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(700)]
    public class WorkspaceViewSaveLayoutSettingsCommand : ViewModelCommand<WorkspaceViewModel>
    {
        /// <summary>
        /// Saves the layout without pane sizes: those come from the view that shows the panes, which
        /// a menu click does not hand over, so each pane keeps the defaults of a pane without a match.
        /// </summary>
        public override void Execute(WorkspaceViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, null, contextView);
        }

        /// <summary>
        /// This method saves the layout settings.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="paneLayoutSettings">The layout settings of the panes</param>
        /// <param name="contextView">The context view</param>
        public void Init(WorkspaceViewModel contextViewModel, IEnumerable<WorkspacePaneLayoutSettings> paneLayoutSettings, object contextView)
        {
            var workspaceLayoutSerializedString = WorkspaceLayoutSettings.CreateWorkspaceLayout(contextViewModel, paneLayoutSettings);

            var settings = new List<ViewModel>();
            // With a context that is neither a project nor an organization, an empty list is
            // saved.
            if (contextViewModel.ContextViewModel is ProjectViewModel projectViewModel)
            {
                settings.AddRange(projectViewModel.GetSettings(contextViewModel.Profile, workspaceLayoutSerializedString));
            }
            else if (contextViewModel.ContextViewModel is WorkspaceOrganizationViewModel workspaceOrganizationViewModel)
            {
                settings.AddRange(workspaceOrganizationViewModel.GetSettings(contextViewModel.Profile, workspaceLayoutSerializedString));
            }

            SettingService.SaveSettings(ApplicationService.Application.ToViewModel(), settings);
        }
    }
}
