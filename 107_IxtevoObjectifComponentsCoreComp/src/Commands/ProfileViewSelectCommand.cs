/*
 * Switches the workspace to the profile held by the selected profile view model, logging its name
 * before and after the change; a failed change is logged as an error and rethrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// A command <see cref="ViewModelCommand&lt;TContext&gt;"/> to select a Profile via viewmodel command pattern.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProfileViewSelectCommand
        : ViewModelCommand<ProfileViewModel>
    {
        #region ICommand overrides

        /// <summary>
        /// Execute command.
        /// </summary>
        /// <see cref="ICommand.Execute"/>
        public override void Execute(ProfileViewModel contextViewModel, object contextView)
        {
            OutputProvider.Instance.LogInfo("Changing profile: {0}", contextViewModel.Name);

            try
            {
                // The profile is identified by EntityId; Name appears only in the log messages.
                WorkspaceService.ChangeProfile(contextViewModel.EntityId);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
                // Rethrowing keeps the original exception for the caller and skips the completion
                // message below.
                throw;
            }

            OutputProvider.Instance.LogInfo("Changing profile done: {0}", contextViewModel.Name);
        }

        #endregion
    }
}
