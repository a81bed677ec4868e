namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Message keys of the backstage's project user boxes; a value's name is its localization key.
    /// </summary>
    public enum BackstageMessagesEnum
    {
        ProjectUserViewModel_JalvonorBoxCaption_DeleteUser,
        ProjectUserViewModel_JalvonorBoxQuestion_DeleteUser,
        ProjectUserViewModel_JalvonorBoxMessage_CouldNotDeleteUser,
        ProjectUserViewModel_JalvonorBoxMessage_CouldNotUpdateUser,
    }
}
