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
  /// <summary>
  /// Selects the condition editor data template corresponding to the type of the selected condition
  /// </summary>
  public class DetailConditionContentTemplateBuilder : DataTemplateSelector
  {
    /// <summary>
    /// Gets or sets the data template that is used to display the property type
    /// </summary>
    /// <value>The data template that is used to display the property type.</value>
    public DataTemplate PropertyTypeTemplate { get; set; }

    /// <summary>
    /// Gets or sets the data template that is used to display the condition type
    /// </summary>
    /// <value>The data template that is used to display the condition type.</value>
    public DataTemplate ConditionTypeTemplate { get; set; }

    /// <summary>
    /// Gets or sets the data template that is used to display the param type
    /// </summary>
    /// <value>The data template that is used to display the param type.</value>
    public DataTemplate ParamTypeTemplate { get; set; }
    

    /// <summary>
    /// Used only when ParamTypeTemplate is null.
    /// </summary>
    public DataTemplateSelector ParamTypeTemplateSelector { get; set; }

    /// <summary>
    /// Gets or sets the data template that is used to display the navigation path
    /// </summary>
    /// <value>The data template that is used to display the navigation path.</value>
    public DataTemplate NavigationPathTemplate { get; set; }

    public string FilterPhrasePrefix { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var xmlNode = item as XmlNode;

      if (xmlNode == null)
      {
        throw new Exception("ConditionTemplateSelector: Condition is not an XmlNode.");
      }

      // Only the last dot-separated segment of the Type attribute is used, so "Ns.Sub.MyBuilder"
      // gives "MyBuilder". A missing or empty Type uses "DefaultType".
      string type = "DefaultType";
      string defaultPhrase = string.Format("{0}_{1}", FilterPhrasePrefix, type);

      if (xmlNode.Attributes != null)
      {
        XmlAttribute xmlAttribute = xmlNode.Attributes["Type"];
        if (xmlAttribute != null && !string.IsNullOrEmpty(xmlAttribute.Value))
        {
          type = xmlAttribute.Value;
          type = type.Substring(type.LastIndexOf('.') + 1);
        }
      }

      string phrase = string.Format("{0}_{1}", FilterPhrasePrefix, type);
      var filterPhrase = LocalizationManager.Instance.Localize(phrase) as string;
      // A null result or one starting with "@" is treated as untranslated, and the DefaultType
      // phrase is used instead.
      if (filterPhrase == null || filterPhrase.StartsWith("@"))
      {
        filterPhrase = LocalizationManager.Instance.Localize(defaultPhrase) as string;
      }

      // Phrase placeholders must name properties of ConditionSelectorTemplates; an unknown name
      // makes FormatWith throw FormatException.
      var conditionSelectorTemplates = new ConditionSelectorTemplates();

      if (ConditionTypeTemplate != null)
      {
        conditionSelectorTemplates.ConditionType = TextFragment.LoadDataTemplate(ConditionTypeTemplate);
      }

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

      // BuildConditionTemplate never returns null, so the base selector fallback does not run in
      // the shown code.
      return BuildConditionTemplate(new ObservableCollection<Inline>(InlineFormatter.FormatWith(filterPhrase, conditionSelectorTemplates))) ?? base.SelectTemplate(item, container);
    }

    /// <summary>
    /// Creates a DataTemplate from the {paragraph} collection
    /// </summary>
    /// <returns>DataTemplate by given data</returns>
    private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
    {
      // On failure, the exception message is shown and the template is returned without a visual
      // tree.
      DataTemplate dataTemplate = new DataTemplate();
      try
      {
        FrameworkElementFactory factoryParagraph = new FrameworkElementFactory(typeof(ExtendedTextBlock));

        // Inline editors bind through the DataContext of the templated parent.
        Binding binding = new Binding
        {
          Path = new PropertyPath(FrameworkElement.DataContextProperty),
          RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
        };

        factoryParagraph.SetBinding(FrameworkElement.DataContextProperty, binding);
        factoryParagraph.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);
        factoryParagraph.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);
        // BlockLineHeight forces every line to 21 units so embedded editors do not stretch lines.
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
