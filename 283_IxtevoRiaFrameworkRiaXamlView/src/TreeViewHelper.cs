using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  ///   Helper class that can be set as an attached property on WPF TreeViews to better
  ///   support web based data management applications.
  /// </summary>
  /// <remarks>
  ///   By using the TreeViewHelper class as an attached property with the name <see cref="HelperProperty" />
  ///   the  SelectedValue property can be bound using the WPF Binding. See example below:
  /// <code>
  ///  &lt;TreeView
  ///    DataContext="{Binding Tree}"
  ///    c:TreeViewHelper.Helper="{c:TreeViewHelper SelectedValue={Binding Path=TreeSessionViewModel.SelectedTreeNode,Mode=TwoWay}}"&gt;
  /// </code>
  /// </remarks>
  /// <seealso cref="HelperProperty" />
  public class TreeViewHelper : FrameworkElement
  {
    /// <summary>
    ///   Property used to set and determine a helper actively operating on a TreeView
    /// </summary>
    /// <remarks>
    ///   Do not call this property's CLR accessors directly. Use the methods defined
    ///   as part of the attached property pattern; see example below:
    /// </remarks>
    /// <example>
    ///   &lt;TreeView .. c:TreeViewHelper.Helper="{c:TreeViewHelper}"&gt;
    /// </example>
    /// <seealso cref="SetHelper" />
    /// <seealso cref="GetHelper" />
    public static readonly DependencyProperty HelperProperty = DependencyProperty.RegisterAttached(
      "Helper", typeof(TreeViewHelper), typeof(TreeViewHelper), new UIPropertyMetadata(null, HelperPropertyChangedCallback));

    /// <summary>
    /// Swapping the helper detaches the old one first, so the TreeView never feeds two helpers.
    /// </summary>
    private static void HelperPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is TreeView treeView)
      {
        //detach old
        if (e.OldValue is TreeViewHelper oldHandler)
        {
          oldHandler.Detach(treeView);
        }

        //attach new
        if (e.NewValue is TreeViewHelper newHandler)
        {
          newHandler.Attach(treeView);
        }
      }
    }

    /// <summary>
    ///   Set this object as target of dependency property helper. 
    /// </summary>
    /// <param name="treeView">TreeView for which to set the helper</param>
    /// <param name="value">The helper object</param>
    /// <seealso cref="HelperProperty" />
    /// <seealso cref="GetHelper" />
    public static void SetHelper(TreeView treeView, TreeViewHelper value)
    {
      if (treeView == null)
      {
        throw new ArgumentNullException("TreeView must not be null");
      }

      treeView.SetValue(HelperProperty, value);
    }

    /// <summary>
    ///   Gets the reference to current helper object. 
    /// </summary>
    /// <param name="treeView">TreeView from which get helper object</param>
    /// <returns>Identity of helper</returns>
    /// <seealso cref="HelperProperty" />
    /// <seealso cref="SetHelper" />
    public static TreeViewHelper GetHelper(TreeView treeView)
    {
      if (treeView == null)
      {
        throw new ArgumentNullException("TreeView must not be null");
      }

      return treeView.GetValue(HelperProperty) as TreeViewHelper;
    }

    #region SelectedItemProperty

    /// <summary>
    ///   Property used to set or get the selected item of a TreeView.
    /// </summary>
    /// <remarks>
    ///   Do not call this property's CLR accessors directly. Use the WPF Bindings
    ///   to bind to this property of TreeViewHelper. See sample below:
    ///   <code>
    ///  &lt;TreeView
    ///    DataContext="{Binding Tree}"
    ///    c:TreeViewHelper.Helper="{c:TreeViewHelper SelectedItem={Binding Path=TreeSessionViewModel.SelectedTreeNode,Mode=TwoWay}}"&gt;
    ///   </code>
    /// </remarks>
    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
      "SelectedItem", typeof (object), typeof (TreeViewHelper));

    /// <summary>
    ///   The selected item of the TreeView that this helper is attached to.
    /// </summary>
    /// <value>The selected item of the TreeView.</value>
    public object SelectedItem
    {
      get { return GetValue(SelectedItemProperty); }
      set { SetValue(SelectedItemProperty, value); }
    }

    #endregion

    #region SelectedValueProperty

    /// <summary>
    ///   Property used to set or get the selected value of a TreeView.
    /// </summary>
    /// <remarks>
    ///   Do not call this property's CLR accessors directly. Use the WPF Bindings
    ///   to bind to this property of TreeViewHelper. See sample below:
    ///   <code>
    ///  &lt;TreeView
    ///    DataContext="{Binding Tree}"
    ///    c:TreeViewHelper.Helper="{c:TreeViewHelper SelectedValue={Binding Path=TreeSessionViewModel.SelectedTreeNode,Mode=TwoWay}}"&gt;
    /// </code>
    /// </remarks>
    public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
      "SelectedValue", typeof (object), typeof (TreeViewHelper));

    /// <summary>
    ///   The selected value of the TreeView that this helper is attached to.
    /// </summary>
    /// <value>The selected value of the TreeView.</value>
    public object SelectedValue
    {
      get { return GetValue(SelectedValueProperty); }
      set { SetValue(SelectedValueProperty, value); }
    }

    #endregion

    /// <summary>
    /// A static handler is added, so the same delegate instance can be removed again in Detach.
    /// </summary>
    private void Attach(TreeView treeView)
    {
      //listen to SelectedItemChanged for TreeView
      treeView.AddHandler(TreeView.SelectedItemChangedEvent, _selectedItemChangedHandler);

      //establish data context connection between helper and TreeView
      var dataContextBinding = new Binding("DataContext")
      {
        Source = treeView
      };
      // The helper takes the TreeView's DataContext, so bindings declared on the helper resolve
      // against the tree's data.
      BindingOperations.SetBinding(this, FrameworkElement.DataContextProperty, dataContextBinding);
    }

    private void Detach(TreeView treeView)
    {
      //stop listening
      treeView.RemoveHandler(TreeView.SelectedItemChangedEvent, _selectedItemChangedHandler);
      //remove data context connection
      BindingOperations.ClearBinding(this, FrameworkElement.DataContextProperty);
    }

    /// <summary>
    /// One shared static delegate; RemoveHandler needs this exact instance to find the
    /// registration.
    /// </summary>
    private static readonly RoutedPropertyChangedEventHandler<object> _selectedItemChangedHandler
      = treeView_SelectedItemChanged;

    /// <summary>
    /// The helper is looked up on the sender, so one static handler can serve every attached
    /// TreeView.
    /// </summary>
    private static void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      if (!(sender is TreeView treeView))
      {
        return;
      }

      TreeViewHelper helper = GetHelper(treeView);

      if (helper != null)
      {
        // Both properties are pushed on every change, including a cleared selection where they
        // become null.
        helper.SelectedItem = treeView.SelectedItem;
        helper.SelectedValue = treeView.SelectedValue;
      }
    }
  }
}
