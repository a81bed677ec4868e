namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Templates
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Infragistics.Windows.DataPresenter;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

    /// <summary>
    /// A DataTemplateSelector for <see cref="FunctionalScopeConfigurationViewModel"/>.
    /// </summary>
    public class FunctionalScopeConfigurationTemplateSelector : DataTemplateSelector
    {
        #region Fields

        /// <summary>
        /// The stereotype template.
        /// </summary>
        private DataTemplate _stereoTypeTemplate;

        /// <summary>
        /// The command template.
        /// </summary>
        private DataTemplate _commandTemplate;

        /// <summary>
        /// The selection template.
        /// </summary>
        private DataTemplate _selectionTemplate;

        /// <summary>
        /// The available for creating elements template.
        /// </summary>
        private DataTemplate _availableForCreatingElementsTemplate;

        #endregion

        #region Static fields and constants

        /// <summary>
        /// Gets an instance of <see cref="FunctionalScopeConfigurationTemplateSelector"/>.
        /// </summary>
        public static FunctionalScopeConfigurationTemplateSelector Instance = new FunctionalScopeConfigurationTemplateSelector();

        #endregion

        #region Methods

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>
        /// The DataTemplate.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var itemToCheck = item;

            // Infragistics data presenters pass DataRecord wrappers, so the bound view model is
            // unwrapped before the type is tested.
            if (item is DataRecord record)
            {
                itemToCheck = record.DataItem;
            }

            if (itemToCheck == null)
            {
                return null;
            }

            // Each template is looked up once and then reused for every later item of the same
            // type through the shared Instance.
            if (itemToCheck is FunctionalScopeConfigurationStereoTypeViewModel)
            {
                return GetOrInitTemplate(ref _stereoTypeTemplate, container, FunctionalScopeConfigurationTemplates.StereoTypeTemplate);
            }

            if (itemToCheck is FunctionalScopeConfigurationCommandViewModel)
            {
                return GetOrInitTemplate(ref _commandTemplate, container, FunctionalScopeConfigurationTemplates.CommandTemplate);
            }

            if (itemToCheck is FunctionalScopeConfigurationSelectionViewModel)
            {
                return GetOrInitTemplate(ref _selectionTemplate, container, FunctionalScopeConfigurationTemplates.SelectionTemplate);
            }

            if (itemToCheck is FunctionalScopeConfigurationAvailableForCreatingElementsViewModel)
            {
                return GetOrInitTemplate(ref _availableForCreatingElementsTemplate, container, FunctionalScopeConfigurationTemplates.AvailableForCreatingElementsTemplate);
            }

            // An unknown item type is a setup error, so it throws instead of showing a blank row.
            // The message names the type of the original item, not the unwrapped one.
            throw new ArgumentException("There is no data template registered for the type " + item.GetType().FullName);
        }

        /// <summary>
        /// Gets the or init template.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="container">The container.</param>
        /// <param name="templateKey">The template key.</param>
        /// <returns>
        /// The data template from <see cref="FunctionalScopeConfigurationTemplates"/>.
        /// </returns>
        private DataTemplate GetOrInitTemplate(ref DataTemplate template, DependencyObject container, ComponentResourceKey templateKey)
        {
            // A lookup that finds nothing leaves the field null, so the lookup is tried again on
            // the next call. The container is assumed to be a FrameworkElement, otherwise the cast
            // throws.
            if (template == null)
            {
                template = ((FrameworkElement)container).TryFindResource(templateKey) as DataTemplate;
            }

            return template;
        }
        #endregion
    }
}
