namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Message keys of the backstage's project user boxes; a value's name is its localization key.
    /// </summary>
    public enum BackstageMessagesEnum
    {
        ProjectUserViewModel_MsgBoxCaption_DeleteUser,
        ProjectUserViewModel_MsgBoxQuestion_DeleteUser,
        ProjectUserViewModel_MsgBoxMessage_CouldNotDeleteUser,
        ProjectUserViewModel_MsgBoxMessage_CouldNotUpdateUser,
    }
}
