namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Templates
{
    using System.Windows;

    /// <summary>
    /// Defines ResourceKeys for functional scope configuration related DataTemplates.
    /// </summary>
    public class FunctionalScopeConfigurationTemplates
    {
        /// <summary>
        /// The template keys for the functional scope configuration.
        /// </summary>
        public enum FunctionalScopeConfigurationTemplateKeys
        {
            /// <summary>
            /// <see cref="FunctionalScopeConfigurationTemplates.StereoTypeTemplate"/>
            /// </summary>
            StereoTypeTemplate,
            /// <summary>
            /// <see cref="FunctionalScopeConfigurationTemplates.CommandTemplate"/>
            /// </summary>
            CommandTemplate,
            /// <summary>
            /// <see cref="FunctionalScopeConfigurationTemplates.SelectionTemplate"/>
            /// </summary>
            SelectionTemplate,
            /// <summary>
            /// <see cref="FunctionalScopeConfigurationTemplates.AvailableForCreatingElementsTemplate"/>
            /// </summary>
            AvailableForCreatingElementsTemplate
        }
        #region public Methods

        /// <summary>
        /// Gets the TemplateKey for StereoType.
        /// </summary>
        public static ComponentResourceKey StereoTypeTemplate => new ComponentResourceKey(typeof(FunctionalScopeConfigurationTemplateKeys), FunctionalScopeConfigurationTemplateKeys.StereoTypeTemplate);

        /// <summary>
        /// Gets the TemplateKey for Command.
        /// </summary>
        public static ComponentResourceKey CommandTemplate => new ComponentResourceKey(typeof(FunctionalScopeConfigurationTemplateKeys), FunctionalScopeConfigurationTemplateKeys.CommandTemplate);

        /// <summary>
        /// Gets the TemplateKey for Selection.
        /// </summary>
        public static ComponentResourceKey SelectionTemplate => new ComponentResourceKey(typeof(FunctionalScopeConfigurationTemplateKeys), FunctionalScopeConfigurationTemplateKeys.SelectionTemplate);

        /// <summary>
        /// Gets the TemplateKey for AvailableForCreatingElements.
        /// </summary>
        public static ComponentResourceKey AvailableForCreatingElementsTemplate => new ComponentResourceKey(typeof(FunctionalScopeConfigurationTemplateKeys), FunctionalScopeConfigurationTemplateKeys.AvailableForCreatingElementsTemplate);
        #endregion
    }
}
