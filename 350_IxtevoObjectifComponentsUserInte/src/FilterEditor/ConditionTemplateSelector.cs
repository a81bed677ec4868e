/*
 * Turns a filter condition XML node into a data template that shows a localized sentence with an
 * embedded parameter editor. SelectTemplate builds a localization key from the prefix, the node
 * name and the node's Type attribute, and stores the parameter template in a
 * ConditionTemplateSelectorTemplates holder. InlineFormatter then replaces each {Name} placeholder
 * in the sentence with the holder's property of that name. BuildConditionTemplate wraps the
 * resulting inlines in an ExtendedTextBlock template.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Xml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  public class ConditionTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Gets or sets the data template that is used to display the param type
    /// </summary>
    /// <value>The data template that is used to display the param type.</value>
    public DataTemplate ParamTypeTemplate { get; set; }

    /// <summary>
    /// Gets or sets the template selector that is used to display the param type
    /// </summary>
    /// <value>The template selector that is used to display the param type.</value>
    public DataTemplateSelector ParamTypeTemplateSelector { get; set; }

    /// <summary>
    /// Leading part of every localization key; the key is this prefix, the node name and the Type
    /// value joined by underscores.
    /// </summary>
    public string FilterPhrasePrefix { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var xmlNode = item as XmlNode;

      if (xmlNode == null)
      {
        throw new Exception("ConditionTemplateSelector: Condition is not an XmlNode.");
      }

      if (xmlNode.Attributes != null)
      {
        XmlAttribute xmlAttribute = xmlNode.Attributes["Type"];
        FrameworkElement frameworkElement = container as FrameworkElement;

        // Without a Type attribute, or without a FrameworkElement container, no phrase is looked
        // up and an empty template is returned.
        if (xmlAttribute != null && frameworkElement != null)
        {
          // Example: prefix "Filter", node "PredicateCondition" and Type "Equals" give the key
          // "Filter_PredicateCondition_Equals".
          var phrase = string.Format("{0}_{1}_{2}", FilterPhrasePrefix, xmlNode.Name, xmlAttribute.Value);
          // If the lookup yields no string, FormatWith receives null and throws
          // ArgumentNullException.
          var filterPhrase = LocalizationManager.Instance.Localize(phrase) as string;
          var conditionSelectorTemplates = new ConditionTemplateSelectorTemplates();

          // A fixed ParamTypeTemplate wins; the selector is asked only when no fixed template is
          // set, and a null choice leaves ParamType unset.
          if (ParamTypeTemplate != null)
          {
            conditionSelectorTemplates.ParamType = TextFragment.LoadDataTemplate(ParamTypeTemplate);
          }
          else if (ParamTypeTemplateSelector != null)
          {
            var selectedDataTemplate = ParamTypeTemplateSelector.SelectTemplate(item, container);
            if (selectedDataTemplate != null)
            {
              conditionSelectorTemplates.ParamType = TextFragment.LoadDataTemplate(selectedDataTemplate);
            }
          }

          var conditionTemplate = BuildConditionTemplate(new ObservableCollection<Inline>(InlineFormatter.FormatWith(filterPhrase, conditionSelectorTemplates)));

          if (conditionTemplate != null)
          {
            return conditionTemplate;
          }

          ((FrameworkElement) container).TryFindResource(string.Format("{0}_{1}", xmlNode.Name, xmlAttribute.Value));

          // HINT always return empty datatemplate because find resource creates an invisible ui element
          return new DataTemplate();
        }
      }

      return new DataTemplate();
    }

    /// <summary>
    /// Creates a DataTemplate from the {paragraph} collection
    /// </summary>
    /// <returns>DataTemplate by given data</returns>
    private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
    {
      // The template is created before the try block, so a failure while setting up the factory
      // still returns a template, just one without a visual tree.
      DataTemplate dataTemplate = new DataTemplate();
      try
      {
        FrameworkElementFactory factoryParagraph = new FrameworkElementFactory(typeof(ExtendedTextBlock));

        // Gives the text block the DataContext of the element the template is applied to, so
        // bindings inside the inlines resolve against that same data.
        Binding binding = new Binding
        {
          Path = new PropertyPath(FrameworkElement.DataContextProperty),
          RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
        };

        factoryParagraph.SetBinding(FrameworkElement.DataContextProperty, binding);
        factoryParagraph.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);
        factoryParagraph.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);
        // With BlockLineHeight every line is exactly 21 units tall, whatever the height of the
        // controls embedded in the inlines.
        factoryParagraph.SetValue(TextBlock.LineHeightProperty, 21d);
        factoryParagraph.SetValue(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);

        dataTemplate.VisualTree = factoryParagraph;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
      return dataTemplate;
    }
  }

  /// <summary>
  /// Placeholder source for InlineFormatter: a {ParamType} token in the localized phrase is
  /// resolved to this property by reflection.
  /// </summary>
  public class ConditionTemplateSelectorTemplates
  {
    public object ParamType { get; set; }
  }
}
