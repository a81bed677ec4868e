/*
 * Drives the zoom of the form designer preview by writing ZoomFactor on the
 * FormDesignerWindowModel found in DataContext. Every entry point returns without change when
 * DataContext is not that model. The mouse handlers reset the zoom to 1:1 or fit the content to
 * the preview pane's scroll viewer. The zoom text box feeds typed percentages back through
 * SetZoomFactorFromTextBox: while typing only values from 20 to 500 apply, but Enter or loss of
 * focus commits any integer, or resets to 1 when the text does not parse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;

/// <summary>
/// Interaction logic for ZoomControls.xaml
/// </summary>
public partial class ZoomControls
{
    public ZoomControls()
    {
        this.InitializeComponent();
    }

    #region Event Handler

    private void ViewportOneOnOne_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
        if ( !( sender is ContentControl ) )
        {
            return;
        }

        this.ResetZoom();
    }

    private void ViewportFitToScreen_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
        if ( !( sender is ContentControl ) )
        {
            return;
        }

        this.FitToScreen( maxRatioIs1: false );
    }

    /// <summary>
    /// Commit path: resetOnError is true, so when focus leaves the box any parsed integer is
    /// applied, or the zoom falls back to 1.
    /// </summary>
    private void ViewportZoomFactorControl_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
    {
        SetZoomFactorFromTextBox( sender, true );
    }

    /// <summary>
    /// Live path while typing: only in-range percentages apply, so partial input such as "5" on the
    /// way to "50" is ignored.
    /// </summary>
    private void ViewportZoomFactorControl_TextChanged( object sender, TextChangedEventArgs e )
    {
        SetZoomFactorFromTextBox( sender );
    }

    private void ViewportZoomFactorControl_KeyDown( object sender, KeyEventArgs e )
    {
        if ( e.Key == Key.Return )
        {
            SetZoomFactorFromTextBox( sender, true );
        }
    }

    #endregion


    #region private members

    /// <summary>
    /// Tells the caller which axis limited a fit; None also covers a fit capped at 1:1 or one that
    /// could not run.
    /// </summary>
    public enum RestrictedBorderKind
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Fits the designer viewport into the available space in preview pane.
    /// </summary>
    /// <param name="maxRatioIs1">if true the viewport is at most resized 1:1</param>
    /// <returns>The resulting restricted border if the zoom is limited by content reaching an edge of available space. If the zoom isn't limited the returned value will be RestrictedBorderKind.None.</returns>
    public RestrictedBorderKind FitToScreen( bool maxRatioIs1 )
    {
        RestrictedBorderKind restrictedBorder = RestrictedBorderKind.None;

        FormDesignerWindowModel? formModel = this.DataContext as FormDesignerWindowModel;
        if ( formModel == null )
        {
            return restrictedBorder;
        }

        FormDesignerPreviewPane? preview = UiHelper.FindAncestor<FormDesignerPreviewPane>( this );
        if ( preview == null )
        {
            return restrictedBorder;
        }

        // Each ratio divides the visible viewport by the content size plus a fixed 70 or 140.
        // Example: a 500-wide viewport over 930-wide content gives 500 / 1000 = 0.5, and a
        // 400-high viewport over 360-high content gives 400 / 500 = 0.8.
        double zoomRatioWidth = preview.FormMainScrollViewer.ViewportWidth / ( preview.FormMainContentScrollViewer.ActualWidth + 70 );
        double zoomRatioHeight = preview.FormMainScrollViewer.ViewportHeight / ( preview.FormMainContentScrollViewer.ActualHeight + 140 );
        double zoomRatioMin = zoomRatioWidth < zoomRatioHeight ? zoomRatioWidth : zoomRatioHeight;

        // With the numbers above the width ratio is smaller, so ZoomFactor becomes 0.5 and
        // Horizontal is returned. Only when maxRatioIs1 is set and both ratios exceed 1 is the
        // zoom capped at 1, with None returned.
        if ( maxRatioIs1
             && zoomRatioMin > 1 )
        {
            formModel.ZoomFactor = 1;
        }
        else if ( zoomRatioWidth < zoomRatioHeight )
        {
            formModel.ZoomFactor = zoomRatioWidth;

            restrictedBorder = RestrictedBorderKind.Horizontal;
        }
        else
        {
            formModel.ZoomFactor = zoomRatioHeight;

            restrictedBorder = RestrictedBorderKind.Vertical;
        }

        return restrictedBorder;
    }

    public void ResetZoom()
    {
        FormDesignerWindowModel? formModel = this.DataContext as FormDesignerWindowModel;
        if ( formModel == null )
        {
            return;
        }

        formModel.ZoomFactor = 1;
    }

    /// <summary>
    /// Adds amount to the current factor with no clamping here; a negative amount zooms out.
    /// </summary>
    public void ChangeZoom( double amount )
    {
        FormDesignerWindowModel? formModel = this.DataContext as FormDesignerWindowModel;
        if ( formModel == null )
        {
            return;
        }

        formModel.ZoomFactor += amount;
    }

    private void SetZoomFactorFromTextBox( object sender, bool resetOnError = false )
    {
        TextBox? textBox = sender as TextBox;
        // The focus check skips TextChanged events raised while the box is not focused, such as
        // when the binding below pushes a new ZoomFactor into the text.
        if ( textBox == null || !textBox.IsFocused )
        {
            return;
        }

        FormDesignerWindowModel? designerModel = this.DataContext as FormDesignerWindowModel;
        if ( designerModel == null )
        {
            return;
        }

        int n;
        // Parses with the current UI culture and integer style only, so "150" is accepted but
        // "150%" or "1.5" are not.
        if ( int.TryParse( textBox.Text, System.Globalization.NumberStyles.Integer, System.Threading.Thread.CurrentThread.CurrentUICulture, out n ) )
        {
            // Example: "150" sets ZoomFactor to 1.5 at once. "10" is ignored while typing but
            // applied as 0.1 on commit, because resetOnError bypasses the 20 to 500 range.
            if ( resetOnError
                 || ( n >= 20 && n <= 500 ) )
            {
                designerModel.ZoomFactor = n / 100.0;
            }
        }
        else
        {
            if ( resetOnError )
            {
                designerModel.ZoomFactor = 1;
            }
        }

        // Recreates the one-way Text binding when none is present, so the box again mirrors
        // ZoomFactor through MultiplyDoubleConverter with parameter "100", formatted by F0 without
        // decimals.
        if ( BindingOperations.GetBinding( textBox, TextBox.TextProperty ) == null )
        {
            var binding = new Binding
                          {
                              Path = new PropertyPath( nameof( FormDesignerWindowModel.ZoomFactor ) ),
                              Mode = BindingMode.OneWay,
                              StringFormat = "{0:F0}",
                              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                              Converter = MultiplyDoubleConverter.Instance,
                              ConverterParameter = "100"
                          };

            BindingOperations.SetBinding( textBox, TextBox.TextProperty, binding );
        }
    }
    #endregion

}
