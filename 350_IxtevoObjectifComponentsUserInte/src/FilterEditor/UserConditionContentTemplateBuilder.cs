/*
 * Builds the display template for a condition XML node as a localized sentence with embedded
 * condition type and navigation path editors. SelectTemplate takes the phrase key from the last
 * segment of the node's Type attribute and falls back to a DefaultType phrase. It fills a
 * ConditionSelectorTemplates holder with the configured templates, and InlineFormatter replaces
 * the phrase's placeholders with them. BuildConditionTemplate then wraps the resulting inlines in
 * a wrapping ExtendedTextBlock template.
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
  public class UserConditionContentTemplateBuilder : DataTemplateSelector
  {
    /// <summary>
    /// Gets or sets the data template that is used to display the condition type
    /// </summary>
    /// <value>The data template that is used to display the condition type.</value>
    public DataTemplate ConditionTypeTemplate { get; set; }

    public DataTemplate NavigationPathTemplate { get; set; }

    /// <summary>
    /// Leading part of the localization keys, joined to the type name with an underscore.
    /// </summary>
    public string FilterPhrasePrefix { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var xmlNode = item as XmlNode;

      if (xmlNode == null)
      {
        throw new Exception("ConditionTemplateSelector: Condition is not an XmlNode.");
      }

      // Used when the node has no non-empty Type attribute, and also to build the fallback key.
      string type = "DefaultType";
      string defaultPhrase = string.Format("{0}_{1}", FilterPhrasePrefix, type);

      if (xmlNode.Attributes != null)
      {
        XmlAttribute xmlAttribute = xmlNode.Attributes["Type"];
        if (xmlAttribute != null && !string.IsNullOrEmpty(xmlAttribute.Value))
        {
          type = xmlAttribute.Value;
          // Keeps only the text after the last dot: "A.B.SomeBuilder" becomes "SomeBuilder"; with
          // no dot LastIndexOf gives -1, so the whole value stays.
          type = type.Substring(type.LastIndexOf('.') + 1);
        }
      }

      string phrase = string.Format("{0}_{1}", FilterPhrasePrefix, type);
      var filterPhrase = LocalizationManager.Instance.Localize(phrase) as string;
      // A null result, or one starting with @, counts as untranslated, and the DefaultType phrase
      // is used instead.
      if (filterPhrase == null || filterPhrase.StartsWith("@"))
      {
        filterPhrase = LocalizationManager.Instance.Localize(defaultPhrase) as string;
      }

      var conditionSelectorTemplates = new ConditionSelectorTemplates();

      // A template left null leaves the matching holder property unset.
      if (ConditionTypeTemplate != null)
      {
        conditionSelectorTemplates.ConditionType = TextFragment.LoadDataTemplate(ConditionTypeTemplate);
      }

      if (NavigationPathTemplate != null)
      {
        conditionSelectorTemplates.NavigationPath = TextFragment.LoadDataTemplate(NavigationPathTemplate);
      }

      return BuildConditionTemplate(new ObservableCollection<Inline>(InlineFormatter.FormatWith(filterPhrase, conditionSelectorTemplates))) ?? base.SelectTemplate(item, container);
    }

    /// <summary>
    /// Creates a DataTemplate from the {paragraph} collection
    /// </summary>
    /// <returns>DataTemplate by given data</returns>
    private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
    {
      DataTemplate dataTemplate = new DataTemplate();
      try
      {
        // The inlines go into an ExtendedTextBlock whose DataContext follows the templated parent,
        // with wrapping and a fixed 21-unit block line height so embedded editors do not change
        // the line spacing.
        FrameworkElementFactory factoryParagraph = new FrameworkElementFactory(typeof(ExtendedTextBlock));

        Binding binding = new Binding
        {
          Path = new PropertyPath(FrameworkElement.DataContextProperty),
          RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
        };

        factoryParagraph.SetBinding(FrameworkElement.DataContextProperty, binding);
        factoryParagraph.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);
        factoryParagraph.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);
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
}
