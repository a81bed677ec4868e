namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Localization keys the dialog models name as constants.
    /// </summary>
    public static class StringLocMessage
    {
        public const string ElementAccessRightDialogAllUsersLabel = "ElementAccessRightDialog_AllUsers_Label";

        public const string SelectProjectGroupOrUsersDialogLoggedInUser = "SelectProjectGroupOrUsersDialog_LoggedInUser";
    }
}
