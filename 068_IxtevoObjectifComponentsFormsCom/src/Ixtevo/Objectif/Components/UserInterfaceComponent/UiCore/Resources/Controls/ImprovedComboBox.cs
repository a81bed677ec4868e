using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

/// <summary>
/// A combobox that restores its selected item whenever its item source changes
/// and you don't set a new one explicitly.<br/>
///
/// So if for example you add a new item to the combobox source (with itempanel
/// virtualization off, at least), the selected item will remain the last
/// valid one instead of reverting to the empty selection item.
/// </summary>
public class ImprovedComboBox : ComboBox
{
    public static readonly DependencyProperty ImprovedSelectedItemProperty =
        DependencyProperty.Register( nameof(ImprovedSelectedItem), typeof(object), typeof( ImprovedComboBox ), new PropertyMetadata(
                                                                                                                          null, ImprovedSelectedItemPropertyChanged ) );

    public event EventHandler<EventArgs>? PreItemsChanged;
    public event EventHandler<EventArgs>? PostItemsChanged;

    /// <summary>
    /// Holds the last selection set through ImprovedSelectedItem, used to restore the selection
    /// after the items change.
    /// </summary>
    protected object? LastSelectedItem;

    private bool isUpdatingItems;

    public ImprovedComboBox()
    {
        // Keeps ImprovedSelectedItem, and so LastSelectedItem, in step with selections made in the
        // list.
        this.SelectionChanged += ( s, e ) =>
                                 {
                                     if ( this.isUpdatingItems )
                                     {
                                         return;
                                     }
                                     this.ImprovedSelectedItem = this.SelectedItem;
                                 };
    }

    private static void ImprovedSelectedItemPropertyChanged( DependencyObject obj,
                                                             DependencyPropertyChangedEventArgs e )
    {
        var source = ( ImprovedComboBox )obj;
        source.LastSelectedItem = e.NewValue;
        source.SelectedItem = e.NewValue;
    }

    public object ImprovedSelectedItem
    {
        get => this.GetValue( ImprovedSelectedItemProperty );

        set => this.SetValue( ImprovedSelectedItemProperty, value );
    }

    /// <summary>
    /// Pre and Post events bracket the base handling so listeners can ignore selection changes
    /// caused by the item update.
    /// </summary>
    protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e )
    {
        this.OnPreItemsChangedEvent( new EventArgs() );
        this.isUpdatingItems = true;
        try
        {
            base.OnItemsChanged( e );
        }
        finally
        {
            this.isUpdatingItems = false;
        }
        // Restore only when the base cleared the selection and the previous item is still present.
        if ( this.SelectedIndex == -1 && this.LastSelectedItem != null && this.Items.Contains( this.LastSelectedItem ) )
        {
            this.SelectedItem = this.LastSelectedItem;
        }
        this.OnPostItemsChangedEvent( new EventArgs() );
    }

    protected virtual void OnPreItemsChangedEvent( EventArgs e )
    {
        EventHandler<EventArgs>? handler = this.PreItemsChanged;
        if ( handler != null )
        {
            handler( this, e );
        }
    }

    protected virtual void OnPostItemsChangedEvent( EventArgs e )
    {
        EventHandler<EventArgs>? handler = this.PostItemsChanged;
        if ( handler != null )
        {
            handler( this, e );
        }
    }

    /// <summary>
    /// Make the OnIsKeyboardFocusWithinChanged not working
    /// </summary>
    protected override void OnIsKeyboardFocusWithinChanged( DependencyPropertyChangedEventArgs e )
    {
        // Do nothing, this avoid having the handler in the base called
    }
}
