using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
  /// <summary>
  /// Template builder class
  /// creating templates of the type <code>[inlines from context][value content]</code>
  /// </summary>
  public class SetPropertyActionConfigurationTemplateBuilder : DataTemplateSelector
  {
    public string TemplateName { get; set; }

    public DataTemplate PropertyTemplate { get; set; }

    public DataTemplate DefaultTextTemplate { get; set; }

    public DataTemplate DateTemplate { get; set; }

    public DataTemplate DateTimeTemplate { get; set; }

    private readonly ConditionalWeakTable<ContentPresenter, Tuple<ProcessActionViewModel, PropertyChangedEventHandler>> _handlersByPresenter =
      new ConditionalWeakTable<ContentPresenter, Tuple<ProcessActionViewModel, PropertyChangedEventHandler>>();

    /// <inheritdoc />
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      //This can not improved because the data context provider has no notification when their internal updated
      // Override this function if you want to provide another algorithm
      // to change this template at runtime. When this function is called,
      // the container parameter is set to the ContentPresenter
      // that will receive the given template.
      if (!(container is ContentPresenter presenter))
      {
        return null;
      }
      var itemModel = item as ProcessActionViewModel;
      var loadedContext = new Dictionary<string, FrameworkContentElement>();

      var key = $"{TemplateName}_Property";
      loadedContext.Add("Property", TextFragment.LoadDataTemplate(PropertyTemplate));

      key += "_Value";
      loadedContext.Add("Value", TextFragment.LoadDataTemplate(GetValueTemplate(itemModel)));
      // The localization key is built as "<TemplateName>_Property_Value", so each template name
      // needs a localized sentence with both "Property" and "Value" placeholders filled from the
      // loaded context.
      var template = BuildConditionTemplate(new ObservableCollection<TextElement>(ConfigurationInlineFormatter.FormatWith(LocalizationManager.Instance.Localize(key) as string, loadedContext)));
      if (_handlersByPresenter.TryGetValue(presenter, out var previous))
      {
        previous.Item1.PropertyChanged -= previous.Item2;
        _handlersByPresenter.Remove(presenter);
      }
      if (itemModel == null) return template;

      // The handler removes itself before forcing reselection, so each selection subscribes at
      // most one live handler and a refresh event does not stack up subscriptions.
      PropertyChangedEventHandler action = null;
      action = (sender, e) =>
      {
        var item1 = itemModel;
        // Only a change notification with a null or empty property name, meaning the whole item
        // changed, triggers a rebuild; changes to single properties keep the current template.
        if (!string.IsNullOrEmpty(e.PropertyName)) return;
        item1.PropertyChanged -= action;
        // Clearing the selector first makes WPF see a new value when it is set back to this
        // instance, which causes SelectTemplate to run again.
        presenter.ContentTemplateSelector = null;
        presenter.ContentTemplateSelector = this;
      };
      itemModel.PropertyChanged += action;
      _handlersByPresenter.Add(presenter, Tuple.Create(itemModel, action));
      return template;
    }

    private DataTemplate GetValueTemplate(ProcessActionViewModel itemModel)
    {
      // With no item or no action type the value is shown as plain text.
      if (itemModel == null || itemModel.ActionType == null) return DefaultTextTemplate;

      var parameter = DataContextConverter.Instance.Convert(itemModel.ActionType, null, "Property",
        System.Globalization.CultureInfo.CurrentUICulture) as StaticParameterListModel;
      if (parameter == null || parameter.SelectedValue == null)
      {
        return DefaultTextTemplate;
      }

      // DateTime shows a date only and OffsetDateTime shows date and time; every other value kind
      // falls back to plain text.
      switch (parameter.SelectedValue.ValueKind)
      {
        case ConfigurationParameterValueKind.DateTime:
          return DateTemplate;
          case ConfigurationParameterValueKind.OffsetDateTime:
            return DateTimeTemplate;
        default:
          return DefaultTextTemplate;

      }
    }

    /// <summary>
    /// The returned template is never null; if building the visual tree throws, an empty template
    /// is returned after the message is shown.
    /// </summary>
    private static DataTemplate BuildConditionTemplate(IEnumerable inlineCollection)
    {
      var template = new DataTemplate();
      try
      {
        var xamlTemplate = new FrameworkElementFactory(typeof(ExtendedTextBlock));
        var context = new Binding { Path = new PropertyPath(FrameworkElement.DataContextProperty), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) };
        // Override the data context binding of the extended text block, which explicitely resolves to [ContentPresenter.DataContext] due to
        // the resolving [StaticResource] in the context of a binding, which is executed within the scope of the ToolBox service controll.
        xamlTemplate.SetBinding(FrameworkElement.DataContextProperty, context);
        xamlTemplate.SetValue(ExtendedTextBlock.InlineElementsProperty, inlineCollection);
        xamlTemplate.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);

        // With BlockLineHeight every wrapped line is exactly 21 units tall, so inline controls do
        // not push lines apart.
        xamlTemplate.SetValue(TextBlock.LineHeightProperty, 21.0);
        xamlTemplate.SetValue(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);
        template.VisualTree = xamlTemplate;

      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
      return template;
    }

  }
}
