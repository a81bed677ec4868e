/*
 * Builds a WPF DataTemplate that shows a filter condition, held as an XmlNode, as one formatted
 * sentence. SelectTemplate forms a localization key from FilterPhrasePrefix, the scope group, the
 * node's PropertyType attribute and the last dotted segment of its Type attribute. It then fills
 * the localized phrase with the loaded fragment templates collected in ConditionSelectorTemplates.
 * BuildConditionTemplate puts the resulting inlines on an ExtendedTextBlock. The template
 * properties must be set before templates are selected; any left null leaves the matching
 * ConditionSelectorTemplates property null.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Xml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
    /// <summary>
    /// Each SelectTemplate call builds a new template rather than returning a stored one.
    /// </summary>
    public class ConditionContentTemplateBuilder : DataTemplateSelector
    {
        public DataTemplate PropertyTypeTemplate { get; set; }

        public DataTemplate ConditionTypeTemplate { get; set; }

        public DataTemplate ParamTypeTemplate { get; set; }

        public DataTemplateSelector ParamTypeTemplateSelector { get; set; }

        public DataTemplate NavigationPathTemplate { get; set; }

        /// <summary>
        /// Forms the first segment of every key; a null prefix interpolates as empty, so keys then
        /// begin with an underscore.
        /// </summary>
        public string FilterPhrasePrefix { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            XmlNode condition = item as XmlNode;

            if (condition == null)
            {
                // Items that are not XmlNodes throw instead of falling back to the base selector.
                throw new Exception("ConditionTemplateSelector: Condition is not an XmlNode.");
            }

            string defaultScopeGroup = "ManyItems";
            string defaultPropertyType = "DefaultProperty";
            string defaultTypeName = "DefaultType";
            // The fallback key is formed before the attributes override the defaults, so it keeps
            // DefaultProperty and DefaultType.
            string defaultFilterPhrase = $"{FilterPhrasePrefix}_{defaultScopeGroup}_{defaultPropertyType}_{defaultTypeName}";

            if (condition.Attributes != null)
            {
                if (condition.Attributes["PropertyType"] != null && !string.IsNullOrEmpty(condition.Attributes["PropertyType"].Value))
                {
                    defaultPropertyType = condition.Attributes["PropertyType"].Value;
                }

                if (condition.Attributes["Type"] != null && !string.IsNullOrEmpty(condition.Attributes["Type"].Value))
                {
                    defaultTypeName = condition.Attributes["Type"].Value;
                    // Keeps the text after the last dot, so "System.Int32" becomes "Int32"; with
                    // no dot, LastIndexOf gives -1, the start index is 0 and the whole name is
                    // kept.
                    defaultTypeName = defaultTypeName.Substring(defaultTypeName.LastIndexOf('.') + 1);
                }
            }

            string phrase = $"{FilterPhrasePrefix}_{defaultScopeGroup}_{defaultPropertyType}_{defaultTypeName}";

            string phraseString = LocalizationManager.Instance.Localize(phrase, true, false, false) as string;
            // A null result or one starting with "@" counts as no translation for the specific
            // key; the fallback lookup's result is used unchecked.
            if (phraseString == null || phraseString.StartsWith("@"))
            {
                phraseString = LocalizationManager.Instance.Localize(defaultFilterPhrase, true, false, false) as string;
            }

            ConditionSelectorTemplates conditionTemplates = new ConditionSelectorTemplates();
            if (PropertyTypeTemplate != null)
            {
                conditionTemplates.PropertyType = TextFragment.LoadDataTemplate(PropertyTypeTemplate);
            }
            if (ConditionTypeTemplate != null)
            {
                conditionTemplates.ConditionType = TextFragment.LoadDataTemplate(ConditionTypeTemplate);
            }
            if (ParamTypeTemplate != null)
            {
                conditionTemplates.ParamType = TextFragment.LoadDataTemplate(ParamTypeTemplate);
            }
            else if (ParamTypeTemplateSelector != null)
            {
                // The selector is consulted only when no fixed ParamTypeTemplate is set, and it
                // gets the same item and container.
                DataTemplate template = ParamTypeTemplateSelector.SelectTemplate(item, container);
                if (template != null)
                {
                    conditionTemplates.ParamType = TextFragment.LoadDataTemplate(template);
                }
            }
            if (NavigationPathTemplate != null)
            {
                conditionTemplates.NavigationPath = TextFragment.LoadDataTemplate(NavigationPathTemplate);
            }

            // The formatted inlines are wrapped in an ObservableCollection before being handed to
            // the template builder.
            return BuildConditionTemplate(new ObservableCollection<Inline>(InlineFormatter.FormatWith(phraseString, conditionTemplates))) ?? base.SelectTemplate(item, container);
        }

        private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
        {
            DataTemplate dataTemplate = new DataTemplate();

            try
            {
                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ExtendedTextBlock));

                Binding binding = new Binding()
                {
                    Path = new PropertyPath(FrameworkElement.DataContextProperty),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                };
                // Binds the text block's DataContext to the templated parent's, so the inline
                // fragments resolve against the condition being shown.
                factory.SetBinding(FrameworkElement.DataContextProperty, binding);

                factory.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);

                factory.SetValue(ExtendedTextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);        // Wrap long text
                // With BlockLineHeight, each wrapped line is exactly 21 units tall, whatever its
                // content.
                factory.SetValue(ExtendedTextBlock.LineHeightProperty, 21.0);                                   // Scale line height
                factory.SetValue(ExtendedTextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);      // Apply scaled line height

                dataTemplate.VisualTree = factory;
            }
            catch (Exception ex)
            {
                // A setup failure is only shown to the user, and the template is still returned,
                // possibly without a VisualTree.
                MessageBox.Show(ex.Message);
            }

            return dataTemplate;
        }
    }

    /// <summary>
    /// Each property holds what TextFragment.LoadDataTemplate returned for one slot of the phrase,
    /// or null when that template was not supplied.
    /// </summary>
    public class ConditionSelectorTemplates
    {
        public object PropertyType { get; set; }

        public object ConditionType { get; set; }

        public object ParamType { get; set; }

        public object NavigationPath { get; set; }
    }
}
