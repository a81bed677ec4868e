namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration
{
    /// <summary>
    /// Contains constants for write service configurations.
    /// </summary>
    public class ServiceConfigurationConstants
    {
        #region Constants (1) 

        /// <summary>
        /// Group name used when writing service configuration sections.
        /// </summary>
        public const string ServicesGroupName = "ServicesGroup";

        #endregion Constants 
    }
}
