using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services
{
    /// <summary>
    /// Represents similar information than <see cref="IUserDefinedViewModelCommandInfo"/>, but without requiring or providing any Entity.
    /// </summary>
    public interface ICachedUserDefinedCommandInfo
    {
        /// <summary>
        /// True, if this command should be presented as top-level command in the context menu.
        /// </summary>
        bool IsTopLevelCommandInContextMenu { get; }

        /// <summary>
        /// The stereotype the command accepts as available command context.
        /// </summary>
        string RequiredStereoTypeId { get; }

        /// <summary>
        /// The id of the available command context.
        /// </summary>
        long? CommandContextId { get; }

        /// <summary>
        /// Creates a concrete <see cref="IUserDefinedViewModelCommand"/>.
        /// </summary>
        /// <returns>The concrete command.</returns>
        IUserDefinedViewModelCommand CreateCommand();
    }
}
