namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    /// <summary>
    /// Localization with a check that the key is bound to a resource.
    /// </summary>
    public static class LocalizationManagerExtension
    {
        /// <summary>
        /// As LocalizeString; with checkBindingError a key that no resource binds is logged as not
        /// found before its placeholder is returned.
        /// </summary>
        public static string LocalizeString(this LocalizationManager manager, string localizeKey, bool checkBindingError)
        {
            return manager.LocalizeString(localizeKey, false)
                ?? manager.Localize(localizeKey, logNotFound: checkBindingError)?.ToString();
        }
    }
}
