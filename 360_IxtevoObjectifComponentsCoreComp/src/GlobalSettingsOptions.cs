namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// The values a global setting group stores for its scope ("ScopeKind"): the global
    /// notification settings are off, a default that project groups may change, or mandatory
    /// (2, which the notification service checks for before it overrides the project groups).
    /// </summary>
    public static class GlobalSettingsOptions
    {
        public enum ScopeKinds : long
        {
            SCOPEKIND_OFF = 0,
            SCOPEKIND_DEFAULT = 1,
            SCOPEKIND_MANDATORY = 2
        }
    }
}
