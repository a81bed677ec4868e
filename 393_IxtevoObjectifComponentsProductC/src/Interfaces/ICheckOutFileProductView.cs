namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces
{
    /// <summary>
    /// Check-out state of a file product view model, read by the check-out, check-in and undo commands.
    /// </summary>
    public interface ICheckOutFileProductView
    {
        /// <summary>True, if the file is checked out by any user.</summary>
        bool IsLocked { get; }

        /// <summary>True, if the file is checked out by the current user.</summary>
        bool IsLockedByCurrentUser { get; }

        /// <summary>True, if the current user is an admin for the file.</summary>
        bool CurrentUserIsAdminForFile { get; }
    }
}
