/*
 * Builds a DataTemplate from a localized phrase for each XML condition node shown in the filter
 * editor. SelectTemplate derives a localization key from the node's Type attribute and falls back
 * to a default key when no phrase exists. It passes the phrase and the optional condition-type,
 * navigation-path and editing-kind templates to InlineFormatter.FormatWith. The resulting inlines
 * are wrapped in an ExtendedTextBlock template, built anew on every call rather than chosen from
 * stored templates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Xml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
    public class EditorConditionContentTemplateBuilder : DataTemplateSelector
    {
        //Coloca en los placeholders los valores del nodo y construye la expresión final
        public DataTemplate ConditionTypeTemplate { get; set; }
        /// <summary>
        /// Optional templates: each one that is set is loaded through TextFragment.LoadDataTemplate
        /// into the matching EditorConditionSelectorTemplates property, and one left null keeps
        /// that property null.
        /// </summary>
        public DataTemplate NavigationPathTemplate { get; set; }
        public DataTemplate EditingKindTemplate { get; set; }
        /// <summary>
        /// Joined to the condition type name with an underscore to form the localization key.
        /// </summary>
        public string FilterPhrasePrefix { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any item that is not an XmlNode, including null, throws instead of falling back to
            // the base selector.
            if ((item as XmlNode) != null)
            {
                XmlNode condition = item as XmlNode;

                string conditionTypeName = "DefaultType";
                // Key used when the type-specific phrase is missing; for example, prefix Filter
                // gives Filter_DefaultType.
                string filterPhraseDefaultKey = $"{FilterPhrasePrefix}_{conditionTypeName}";

                if (condition.Attributes != null)
                {
                    if (condition.Attributes["Type"] != null && !string.IsNullOrEmpty(condition.Attributes["Type"].Value))
                    {
                        //solo el tipo de la condition, ignorando el namespace de la dll donde esta el generico
                        conditionTypeName = condition.Attributes["Type"].Value;
                        // Keeps the text after the last dot, so 'A.B.PriceCondition' becomes
                        // 'PriceCondition'; with no dot LastIndexOf returns -1 and Substring(0)
                        // keeps the whole value.
                        conditionTypeName = conditionTypeName.Substring(conditionTypeName.LastIndexOf('.') + 1);
                    }

                    if (condition.Attributes["NavigationPath"] != null && !string.IsNullOrEmpty(condition.Attributes["NavigationPath"].Value))
                    {
                        var navigationPath = condition.Attributes["NavigationPath"].Value;
                    }
                }

                // With prefix Filter and type PriceCondition the key is Filter_PriceCondition;
                // without a usable Type attribute it equals the default key.
                string filterPhraseKey = $"{FilterPhrasePrefix}_{conditionTypeName}";

                // ReSharper disable PossibleNullReferenceException
                string conditionTextStr = LocalizationManager.Instance.Localize(filterPhraseKey, true, false, false) as string;

                //Si no existe una localizacion asociada a la regla pongo la default que esta en las settings para este editor
                if (conditionTextStr == null || conditionTextStr.StartsWith("@"))
                {
                    // A null result or one starting with '@' counts as no phrase for this type;
                    // the fallback result is used as it is, even if null.
                    conditionTextStr = LocalizationManager.Instance.Localize(filterPhraseDefaultKey, true, false, false) as string;
                }

                EditorConditionSelectorTemplates templatesContainer = new EditorConditionSelectorTemplates();
                if (ConditionTypeTemplate != null)
                {
                    templatesContainer.ConditionType = TextFragment.LoadDataTemplate(ConditionTypeTemplate);
                }
                if (NavigationPathTemplate != null)
                {
                    templatesContainer.NavigationPath = TextFragment.LoadDataTemplate(this.NavigationPathTemplate);
                }
                if (EditingKindTemplate != null)
                {
                    templatesContainer.EditingKind = TextFragment.LoadDataTemplate(this.EditingKindTemplate);
                }

                // The formatter receives the phrase and the template holder, and its inlines are
                // copied into the collection that becomes the text block's inline elements.
                ObservableCollection<Inline> inlineCollection = new ObservableCollection<Inline>(InlineFormatter.FormatWith(conditionTextStr, templatesContainer));

                DataTemplate dt = BuildConditionTemplate(inlineCollection);

                if (dt != null)
                {
                    return dt;
                }
            }
            else
            {
                throw new Exception("ConditionTemplateSelector: Condition is not an XmlNode.");
            }
            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Returns a template whose root ExtendedTextBlock binds its DataContext to that of the
        /// templated parent, so the inlines see the condition node. A line height of 21 with
        /// BlockLineHeight stacking gives every line the same height whatever the inlines contain.
        /// If building throws, the message is shown in a box and the template is returned without a
        /// visual tree.
        /// </summary>
        private static DataTemplate BuildConditionTemplate(IEnumerable<Inline> inlineCollection)
        {
            DataTemplate dataTemplate = new DataTemplate();
            try
            {
                FrameworkElementFactory textBlockFactory = new FrameworkElementFactory(typeof(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.ExtendedTextBlock));

                Binding myBinding = new Binding
                {
                    Path = new PropertyPath(FrameworkElement.DataContextProperty),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                };

                textBlockFactory.SetBinding(FrameworkElement.DataContextProperty, myBinding);
                textBlockFactory.SetValue(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.ExtendedTextBlock.InlineElementsProperty, inlineCollection);
                textBlockFactory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);
                textBlockFactory.SetValue(TextBlock.LineHeightProperty, 21.0);
                textBlockFactory.SetValue(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);

                dataTemplate.VisualTree = textBlockFactory;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return dataTemplate;
        }
    }

    /// <summary>
    /// Holder passed to InlineFormatter.FormatWith; each property holds the result of
    /// TextFragment.LoadDataTemplate, or null when the selector's matching template is unset.
    /// </summary>
    public class EditorConditionSelectorTemplates
    {
        public object ConditionType { get; set; }
        public object NavigationPath { get; set; }
        public object EditingKind { get; set; }
    }
}
