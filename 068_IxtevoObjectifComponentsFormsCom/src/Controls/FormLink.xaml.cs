/*
 * Sets up the FormLink's inner template parts once the control has loaded. It turns off the grip
 * of a Resizer child and makes the child TextBox a single-line field with no wrapping and no spell
 * check. Watermark and IsReadOnly reach that TextBox only through the one-way bindings made in the
 * Loaded handler, so they have no effect on the box before it loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using ExtendedTextBox = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.ExtendedTextBox;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;

public partial class FormLink
{
    /// <summary>
    /// Registered without metadata, so Link defaults to null and has no change callback.
    /// </summary>
    public static readonly DependencyProperty LinkProperty = DependencyProperty.Register( nameof( Link ), typeof( string ), typeof( FormLink ) );
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register( nameof( Watermark ), typeof( string ), typeof( FormLink ) );
    /// <summary>
    /// With no metadata the default is false, so the inner TextBox stays editable until a caller
    /// sets this.
    /// </summary>
    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register( nameof( IsReadOnly ), typeof( bool ), typeof( FormLink ) );

    public FormLink()
    {
        this.InitializeComponent();
    }

    public string Link
    {
        get => ( string )this.GetValue( LinkProperty );
        set => this.SetValue( LinkProperty, value );
    }

    public string Watermark
    {
        get => ( string )this.GetValue( WatermarkProperty );
        set => this.SetValue( WatermarkProperty, value );
    }

    public bool IsReadOnly
    {
        get => ( bool )this.GetValue( IsReadOnlyProperty );
        set => this.SetValue( IsReadOnlyProperty, value );
    }

    /// <summary>
    /// Set only by the Loaded handler, and stays null if no TextBox child is found.
    /// </summary>
    private TextBox? _textBox;

#pragma warning disable IDE0060 // Remove unused parameter
#pragma warning disable IDE1006 // Naming Styles
    private void UserControl_Loaded( object sender, RoutedEventArgs e )
#pragma warning restore IDE1006
#pragma warning restore IDE0060
    {
        if ( !( sender is FormLink source ) )
        {
            return;
        }

        Resizer? formLinkResizer = source.FindChild<Resizer>();
        if ( formLinkResizer != null )
        {
            formLinkResizer.IsGripEnabled = false;
            formLinkResizer.IsGripVisible = false;
        }

        // Returning early here keeps the Resizer changes but skips all of the TextBox setup.
        this._textBox = source.FindChild<TextBox>();
        if ( this._textBox == null )
        {
            return;
        }

        this._textBox.SpellCheck.IsEnabled = false;
        this._textBox.TextWrapping = TextWrapping.NoWrap;
        this._textBox.VerticalContentAlignment = VerticalAlignment.Center;
        // Keeps Enter from inserting line breaks, which matches the NoWrap single-line layout set
        // just above.
        this._textBox.AcceptsReturn = false;
        // One-way from this control to the TextBox, so typing in the box never writes back to
        // Watermark, while later changes to Watermark still reach the box.
        this._textBox.SetBinding( ExtendedTextBox.WatermarkProperty,
                                  nameof( this.Watermark ),
                                  mode: BindingMode.OneWay,
                                  source: this );
        this._textBox.SetBinding( System.Windows.Controls.Primitives.TextBoxBase.IsReadOnlyProperty,
                                  nameof( this.IsReadOnly ),
                                  mode: BindingMode.OneWay,
                                  source: this );
    }
}
