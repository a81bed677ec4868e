namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Runtime.CompilerServices;
    using log4net;

    /// <summary>
    /// Debug log of the backstage view models' field changes.
    /// </summary>
    internal static class Log
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Log));

        /// <summary>
        /// Logs at debug level that the setter's field changes from oldValue to newValue.
        /// </summary>
        public static void DebugModelField<T>(T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug($"{propertyName}: '{oldValue}' -> '{newValue}'");
            }
        }
    }
}
