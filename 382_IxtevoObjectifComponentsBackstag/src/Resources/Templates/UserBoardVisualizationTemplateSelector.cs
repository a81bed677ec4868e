namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Templates
{
    using System.Windows;
    using System.Windows.Controls;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

    /// <summary>
    /// Selects a data template for user boards.
    /// </summary>
    public class UserBoardVisualizationTemplateSelector : DataTemplateSelector
    {
        #region Static fields and constants

        /// <summary>
        /// The instance.
        /// </summary>
        public static UserBoardVisualizationTemplateSelector Instance = new UserBoardVisualizationTemplateSelector();
        #endregion

        #region Public methods

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">
        /// The data object for which to select the template.
        /// </param>
        /// <param name="container">
        /// The data-bound object.
        /// </param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // When the item is not a tile, or the resource key is not found, an empty template is
            // returned instead of null, so the item renders nothing.
            if (item is UserBoardTileViewModel)
            {
                var template = Application.Current.TryFindResource(UserBoardVizualisations.SingleValueVisualizationTemplate) as DataTemplate;
                
                if (template != null)
                {
                    return template;
                }
            }

            return new DataTemplate();
        }
        #endregion
    }

    /// <summary>
    /// Defines ResourceKeys for user board visualizations.
    /// </summary>
    public class UserBoardVizualisations
    {
        #region Enums

        /// <summary>
        /// DataTemplateKeys for user board visualizations.
        /// </summary>
        public enum UserBoardVisualizationKeys
        {
            /// <summary>
            /// <see cref="UserBoardVisualizationKeys.SingleValueVisualizationTemplate"/>
            /// </summary>
            SingleValueVisualizationTemplate
        }
        #endregion

        #region Static properties

        /// <summary>
        /// Gets the key of the single value visualization template.
        /// </summary>
        public static ComponentResourceKey SingleValueVisualizationTemplate => new ComponentResourceKey(typeof(UserBoardVisualizationKeys), UserBoardVisualizationKeys.SingleValueVisualizationTemplate);
        #endregion
    }
}
