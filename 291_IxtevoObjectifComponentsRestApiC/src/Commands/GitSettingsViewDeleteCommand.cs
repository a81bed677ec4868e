/*
 * Deletes a Git configuration through the base delete command; this class only supplies the
 * confirmation texts. The caption and question come from localization keys, and the question is
 * formatted with the configuration's name. GetExecuteAsync, CanExecute and Execute defer to the
 * base class unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to delete Git configuration
    /// </summary>
    [CommandPosition( 400 )]
    public class GitSettingsViewDeleteCommand :
        DeleteViewCmd<GitConfigurationViewModel>
    {
        /// <inheritdoc/>
        protected override bool GetExecuteAsync( GitConfigurationViewModel contextViewModel )
        {
            return base.GetExecuteAsync( contextViewModel );
        }

        public override bool CanExecute(GitConfigurationViewModel contextViewModel )
        {
            return base.CanExecute( contextViewModel );
        }

        /// <inheritdoc/>
        protected override string GetConfirmCaption(
            GitConfigurationViewModel contextViewModel,
            object contextView )
        {
            return LocalizationService.Localize(
                "RestApiConfigurationViewDeleteCommand_ConfirmCaption" );
        }

        /// <inheritdoc/>
        protected override string GetConfirmQuestion(
            GitConfigurationViewModel contextViewModel,
            object contextView )
        {
            // The localized question is used as a format string, and any {0} placeholder in it
            // receives contextViewModel.Name. For example, a configuration named "Main" gets
            // "Main" inserted there. A null name leaves the slot empty.
            return string.Format(
                LocalizationService.Localize( "RestApiConfigurationViewDeleteCommand_ConfirmQuestion" ),
                contextViewModel.Name );
        }

        /// <inheritdoc/>
        public override void Execute( GitConfigurationViewModel contextViewModel, object contextView )
        {
            base.Execute( contextViewModel, contextView );
        }
    }
}
