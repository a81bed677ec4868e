using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHub
{
    /// <summary>
    /// Selects which version of a file in the remote git repository is requested, based on the
    /// branch and commit references in the extension settings.
    /// </summary>
    public enum GitHubFileVersion {
        /// <summary>
        /// The version of the associated branch name of the remote git set as reference in extension settings.
        /// </summary>
        Current,

        /// <summary>
        /// The version of the referenced commit id of the remote git set as reference in extension settings.
        /// </summary>
        Commit,

        /// <summary>
        /// The version requested is the previous commit version of the referenced commit id of the remote git set as reference in extension settings.
        /// Both the previous commit id must be set in the extension settings.
        /// </summary>
        PreviousCommit,
    }
}
