/*
 * Backs a user control with an Initials string dependency property that starts as an empty string.
 * Its change callback writes the new value back into Initials. WPF does not call a change callback
 * when the value set equals the current one, so the write-back ends there instead of recursing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  public partial class InitialsGridControl : UserControl
  {
    public InitialsGridControl()
    {
      InitializeComponent();
    }

    public string Initials
    {
      get { return (string)GetValue(InitialsProperty); }
      set { SetValue(InitialsProperty, value); }
    }

    public static readonly DependencyProperty InitialsProperty =
      DependencyProperty.Register("Initials", typeof(string), typeof(InitialsGridControl),
                                  new FrameworkPropertyMetadata(string.Empty, OnInitialsPropertyChanged));

    private static void OnInitialsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var initialsGridControl = (InitialsGridControl)sender;

      if (initialsGridControl == null)
        return;

      if (e.NewValue != e.OldValue)
      {
        string val = (string)e.NewValue;
        initialsGridControl.Initials = val;
      }
    }
  }
}
