using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  ///   Helper class that can be set as an attached property on WPF UIElements to better
  ///   support judging the actual height of the bound element.
  /// </summary>
  /// <remarks>
  ///   By using the UIElementHelper class as an attached property with the name <see cref="HelperProperty" />
  ///   the  ActualHeightValue property can be bound using the WPF Binding. See example below:
  /// <code>
  ///  &lt;ListView
  ///  c:UIElementHelper.Helper="{c:UIElementHelper ActualHeightValue={Binding Path=WorkspaceViewModel.ConsoleHeigth,Mode=TwoWay}}"
  /// </code>
  /// </remarks>
  /// <seealso cref="HelperProperty" />
  [Obsolete]
  public class UIElementHelper : FrameworkElement
  {
    /// <summary>
    ///   Property used to set the actual Height of a UIElement.
    /// </summary>
    /// <remarks>
    ///   Do not call this property's CLR accessors directly. Use the WPF Bindings
    ///   to bind to this property of UIElementHelper. See sample below:
    ///   <code>
    ///  &lt;ListView
    ///  c:UIElementHelper.Helper="{c:UIElementHelper ActualHeightValue={Binding Path=WorkspaceViewModel.ConsoleHeigth,Mode=TwoWay}}"
    ///   </code>
    /// </remarks>
    public static readonly DependencyProperty ActualHeightValueProperty = DependencyProperty.Register(
      "ActualHeightValue", typeof(object), typeof(UIElementHelper));

    /// <summary>
    ///   Property used to set and determine a helper actively operating on a Framelement (for example UIElement)
    /// </summary>
    /// <remarks>
    ///   Do not call this property's CLR accessors directly. Use the methods defined
    ///   as part of the attached property pattern; see example below:
    /// </remarks>
    /// <example>
    ///   &lt;ListView.. c:UIElementHelper.Helper="{c:UIElementHelper}"&gt;
    /// </example>
    /// <seealso cref="SetHelper" />
    /// <seealso cref="GetHelper" />
    public static readonly DependencyProperty HelperProperty = DependencyProperty.RegisterAttached(
      "Helper", typeof(UIElementHelper), typeof(UIElementHelper),
      new UIPropertyMetadata(null, HelperPropertyChangedCallback));

    /// <summary>
    /// Detaching before attaching keeps only one size listener for each element and helper.
    /// </summary>
    private static void HelperPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is FrameworkElement element)
      {
        //detach old
        if (e.OldValue is UIElementHelper oldHandler)
        {
          oldHandler.Detach(element);
        }

        //attach new
        if (e.NewValue is UIElementHelper newHandler)
        {
          newHandler.Attach(element);
        }
      }
    }

    /// <summary>
    ///   Set this object as target of dependency property helper. 
    /// </summary>
    /// <param name="element">element for which to set the helper</param>
    /// <param name="helper">The helper object</param>
    /// <seealso cref="HelperProperty" />
    /// <seealso cref="GetHelper" />
    public static void SetHelper(FrameworkElement element, UIElementHelper helper)
    {
      // A null element throws NullReferenceException here.
      element.SetValue(HelperProperty, helper);
    }

    /// <summary>
    ///   Gets the reference to current helper object. 
    /// </summary>
    /// <param name="element">FrameworkElement from which get helper object</param>
    /// <returns>Identity of helper</returns>
    /// <seealso cref="HelperProperty" />
    /// <seealso cref="SetHelper" />
    public static UIElementHelper GetHelper(FrameworkElement element)
    {
      return element.GetValue(HelperProperty) as UIElementHelper;
    }

    /// <summary>
    ///   The Height of current Element that this helper is attached to.  
    /// </summary>
    /// <value>The height of the Element.</value>
    public object ActualHeightValue
    {
      get { return GetValue(ActualHeightValueProperty); }
      set { SetValue(ActualHeightValueProperty, value); }
    }

    /// <summary>
    /// The static delegate is added, so Detach can remove this same handler instance.
    /// </summary>
    private void Attach(FrameworkElement element)
    {
      //listen to SizeChanged of element
      element.AddHandler(FrameworkElement.SizeChangedEvent, _sizeChangedHandler);
      //establish data context connection between helper and element
      var dataContextBinding = new Binding("DataContext")
      {
        Source = element
      };
      // The helper shares the element's DataContext, so bindings on ActualHeightValue resolve
      // against the element's data.
      BindingOperations.SetBinding(this, FrameworkElement.DataContextProperty, dataContextBinding);
    }

    private void Detach(FrameworkElement element)
    {
      //stop listening
      element.RemoveHandler(FrameworkElement.SizeChangedEvent, _sizeChangedHandler);
      //remove data context connection
      BindingOperations.ClearBinding(this, FrameworkElement.DataContextProperty);
    }

    /// <summary>
    /// Shared static delegate; RemoveHandler only succeeds with this same instance.
    /// </summary>
    private static readonly SizeChangedEventHandler _sizeChangedHandler = element_SizeChanged;

    /// <summary>
    /// The helper is found through the sender, so one static handler serves all elements.
    /// </summary>
    private static void element_SizeChanged(object sender, RoutedEventArgs e)
    {
      if (!(sender is FrameworkElement element))
      {
        return;
      }

      UIElementHelper helper = GetHelper(element);

      if (helper != null)
      {
        // Pushes ActualHeight after layout, so a two-way binding receives the rendered height
        // rather than the requested one.
        helper.ActualHeightValue = element.ActualHeight;
      }
    }
  }
}
