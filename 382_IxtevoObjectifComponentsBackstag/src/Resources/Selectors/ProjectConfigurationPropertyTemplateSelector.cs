/*
 * Chooses the DataTemplate that edits a ConfigurationPropertyViewModel: its PropertyType is mapped
 * to a resource key, and that key is looked up in the application resources. Items of any other
 * type get no template, and property types without a case fall back to the string template.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// Default DataTemplateSelector for <see cref="ConfigurationPropertyViewModel"/>.
    /// </summary>
    internal class ProjectConfigurationPropertyTemplateSelector : DataTemplateSelector
    {
        #region Constants

        /// <summary>
        /// Each constant must match the key of a DataTemplate in the application-level resources; a
        /// key with no matching resource makes SelectTemplate return null for that property type.
        /// </summary>
        private const string BoolPropertyTemplateName = "ProjectConfigurationPropertyBooleanPropertyTemplate";

        private const string DatePropertyTemplateName = "ProjectConfigurationPropertyDatePropertyTemplate";

        private const string DateTimePropertyTemplateName = "ProjectConfigurationPropertyDateTimePropertyTemplate";

        private const string DoublePropertyTemplateName = "ProjectConfigurationPropertyDoublePropertyTemplate";

        private const string EnumPropertyTemplateName = "ProjectConfigurationPropertyEnumPropertyTemplate";

        private const string LinkPropertyTemplateName = "ProjectConfigurationPropertyLinkPropertyTemplate";

        private const string NumberPropertyTemplateName = "ProjectConfigurationPropertyNumericPropertyTemplate";

        private const string StringPropertyTemplateName = "ProjectConfigurationPropertyStringPropertyTemplate";

        /// <summary>
        /// Selects the template for a configuration property.
        /// </summary>
        /// <param name="item">The row item.</param>
        /// <param name="container">The container.</param>
        /// <returns>The selected property template.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not a ConfigurationPropertyViewModel, including null, gets a null
            // template.
            var configurationPropertyViewModel = item as ConfigurationPropertyViewModel;
            if (configurationPropertyViewModel == null)
            {
                return null;
            }

            string templateName;
            // Seven property types have dedicated templates; e.g. PTT_DOUBLEPROPERTY resolves to
            // ProjectConfigurationPropertyDoublePropertyTemplate, and PTT_DATEPROPERTY and
            // PTT_DATETIMEPROPERTY use different templates.
            switch (configurationPropertyViewModel.PropertyType)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    templateName = BoolPropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_LINKPROPERTY:
                    templateName = LinkPropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    templateName = EnumPropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    templateName = NumberPropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    templateName = DoublePropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                    templateName = DatePropertyTemplateName;
                    break;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    templateName = DateTimePropertyTemplateName;
                    break;
                // Every PropertyType value without a case above is shown with the string template.
                default:
                    templateName = StringPropertyTemplateName;
                    break;
            }

            // TryFindResource returns null for a missing key instead of throwing, and casting null
            // succeeds, so a missing resource yields a null template. A resource of another type
            // under that key makes this cast throw InvalidCastException.
            return (DataTemplate)Application.Current.TryFindResource(templateName);
        }
        #endregion
    }
}
