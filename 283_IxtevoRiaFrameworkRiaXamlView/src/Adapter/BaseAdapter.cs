using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
  public abstract class BaseAdapter
  {
    /// <summary>
    /// 연산을 대상으로 할 FrameworkElement의 Tag에 설정해야 할 값.
    /// Save, Cut, Copy, Paste, Delete, SelectAll 등의 연산에서 사용된다.
    /// </summary>
    public const string CONTAINER_ELEMENT = "CONTAINER_ELEMENT";

    /// <summary>
    /// Fills the container, its view model, the cancel flag and the modifier keys shared by all
    /// semantic events.
    /// </summary>
    public ParamsType CreateBaseParams<ParamsType>(object sender, RoutedEventArgs e) where ParamsType : BaseSemanticStateMachine.BaseSemanticEventParams, new()
    {
      return CreateBaseParams<ParamsType>(sender, e, false);
    }

    public ParamsType CreateBaseParams<ParamsType>(object sender, RoutedEventArgs e, bool getSenderViewModel) where ParamsType : BaseSemanticStateMachine.BaseSemanticEventParams, new()
    {
      var semanticEventParams = new ParamsType();

      // Drag events search from the sender, the handling element, because OriginalSource may be a
      // template part elsewhere.
      var container = GetContainerElement((getSenderViewModel ? sender : e.OriginalSource) as DependencyObject);
      semanticEventParams.ContainerElement = container;
      if (container != null)
      {
        if (container is FrameworkElement)
          semanticEventParams.ViewModel = (container as FrameworkElement).DataContext as ViewModel;
        else if (container is FrameworkContentElement)
          semanticEventParams.ViewModel = (container as FrameworkContentElement).DataContext as ViewModel;
      }

      if (e is KeyEventArgs)
      {
        KeyEventArgs ke = (KeyEventArgs)e;
        // Only the Escape key marks the event as a cancel; other events leave the default.
        semanticEventParams.IsCancelEvent = ke.Key == Key.Escape;
      }

      semanticEventParams.ModifierKeys = Keyboard.Modifiers;

      return semanticEventParams;
    }

    public virtual BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
    {
      return CreateBaseParams<BaseSemanticStateMachine.BaseSemanticEventParams>(sender, e);
    }

    /// <summary>
    /// Returns the container element of provided element.
    /// Container element is declared by adding a Tag="CONTAINER_ELEMENT" on XAML.
    /// Input element instance could differ from XAML declaration, because they could have a Template in a form of usercontrols.
    /// This is when they have to be explicitly declared.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static DependencyObject GetContainerElement(DependencyObject item)
    {
      DependencyObject parent = item;
      // Returns null when no ancestor has the tag.
      while (parent != null)
      {
        if (parent is FrameworkElement && ((FrameworkElement)parent).Tag is string && (string)((FrameworkElement)parent).Tag == CONTAINER_ELEMENT)
          break;

        // Prefers the logical parent and falls back to the visual parent for elements that have
        // none, such as template parts.
        if (LogicalTreeHelper.GetParent(parent) != null)
          parent = LogicalTreeHelper.GetParent(parent);
        else
          parent = VisualTreeHelper.GetParent(parent);
      }

      return parent;
    }

    /// <summary>
    /// Returns the root contentcontrol that an object is hosted on.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static FrameworkElement GetRootElement(FrameworkElement item)
    {
      DependencyObject parent = item;
      DependencyObject result = item;
      // Keeps the last non-null ancestor, so an element with no parent returns itself; the result
      // is null if the root is not a FrameworkElement.
      while (parent != null)
      {
        if (LogicalTreeHelper.GetParent(parent) != null)
          parent = LogicalTreeHelper.GetParent(parent);
        else
          parent = VisualTreeHelper.GetParent(parent);

        if (parent != null)
          result = parent;
      }

      return result as FrameworkElement;
    }

    public static SemanticModifierKeys GetModifierKeys()
    {
      SemanticModifierKeys keys = SemanticModifierKeys.None;

      // Reads the live keyboard state rather than the event, so the result reflects key state at
      // call time.
      if (Keyboard.IsKeyDown(Key.LeftCtrl))
        keys |= SemanticModifierKeys.CtrlLeft;
      if (Keyboard.IsKeyDown(Key.RightCtrl))
        keys |= SemanticModifierKeys.CtrlRight;
      if (Keyboard.IsKeyDown(Key.Space))
        keys |= SemanticModifierKeys.Space;
      if (Keyboard.IsKeyDown(Key.LeftAlt))
        keys |= SemanticModifierKeys.AltLeft;
      if (Keyboard.IsKeyDown(Key.RightAlt))
        keys |= SemanticModifierKeys.AltRight;
      if (Keyboard.IsKeyDown(Key.LeftShift))
        keys |= SemanticModifierKeys.ShiftLeft;
      if (Keyboard.IsKeyDown(Key.RightShift))
        keys |= SemanticModifierKeys.ShiftRight;

      if (keys != SemanticModifierKeys.None)
        keys ^= SemanticModifierKeys.None;

      return keys;
    }
  }
}
