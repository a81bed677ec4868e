/*
 * Selects a data template by building one on the fly. It looks up a localized format string, fills
 * its placeholders with text fragments loaded from the named condition templates, and shows the
 * result in a wrapping ExtendedTextBlock whose data context follows the templated parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class ConfigurationTemplateBuilder : DataTemplateSelector
    {
        public string TemplateName { get; set; }

        public NamedDataTemplateCollection ConditionTemplates { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (ConditionTemplates != null && ConditionTemplates.Count > 0)
            {
                var source = new Dictionary<string, FrameworkContentElement>();
                // The localization key is TemplateName followed by every condition Id joined with
                // underscores. For example, "Guard" with Ids "A" and "B" gives "Guard_A_B".
                var templateName = string.Format("{0}_{1}", TemplateName, ConditionTemplates[0].Id);
                // Each Id is also the placeholder name in the format string. Ids must be unique,
                // because Dictionary.Add throws on a duplicate key.
                source.Add(ConditionTemplates[0].Id, TextFragment.LoadDataTemplate(ConditionTemplates[0]));

                for (var i = 1; i < ConditionTemplates.Count; i++)
                {
                    templateName = templateName + "_" + ConditionTemplates[i].Id;
                    source.Add(ConditionTemplates[i].Id, TextFragment.LoadDataTemplate(ConditionTemplates[i]));
                }

                // The localized value must be a string. Otherwise the cast yields null and
                // FormatWith throws ArgumentNullException.
                return BuildConditionTemplate(new ObservableCollection<TextElement>(ConfigurationInlineFormatter.FormatWith(LocalizationManager.Instance.Localize(templateName, true, false, false) as string, source))) ?? base.SelectTemplate(item, container);
            }
            // With no conditions only TemplateName is localized, and the source is empty, so any
            // placeholder in its text resolves to null.
            var literalSource = new Dictionary<string, FrameworkContentElement>();
            return BuildConditionTemplate(new ObservableCollection<TextElement>(ConfigurationInlineFormatter.FormatWith(LocalizationManager.Instance.Localize(TemplateName, true, false, false) as string, literalSource))) ?? base.SelectTemplate(item, container);
        }

        /// <summary>
        /// The same inline collection object is set on the factory, so every text block created
        /// from this template receives that one instance.
        /// </summary>
        private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
        {
            var dataTemplate = new DataTemplate();
            try
            {
                var factory = new FrameworkElementFactory(typeof(ExtendedTextBlock));
                // The binding takes DataContext from the templated parent, so the inline fragments
                // see the item the template is applied to.
                var binding = new Binding { Path = new PropertyPath(FrameworkElement.DataContextProperty), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) };
                factory.SetBinding(FrameworkElement.DataContextProperty, binding);
                factory.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);
                factory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);
                factory.SetValue(TextBlock.LineHeightProperty, 21.0);
                // BlockLineHeight together with the 21.0 line height makes every line exactly that
                // tall, whatever its inline content.
                factory.SetValue(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);
                dataTemplate.VisualTree = factory;
            }
            catch (Exception ex)
            {
                // On failure the error text is shown, and the template is still returned, possibly
                // without a visual tree.
                MessageBox.Show(ex.Message);
            }

            return dataTemplate;
        }
    }
}
