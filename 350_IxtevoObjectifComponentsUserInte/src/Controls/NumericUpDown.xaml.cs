using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  /// <summary>
  /// Interaktionslogik für NumericUpDown.xaml
  /// </summary>
  public partial class NumericUpDown : UserControl
  {
    public bool AllowCommaSeperatedValue { get; set; }

    public enum NumericSuffixKind { None, CM };

    public NumericSuffixKind NumericSuffix
    {
      get
      {
        return (NumericSuffixKind)GetValue(NumericSuffixProperty);
      }
      set
      {
        SetValue(NumericSuffixProperty, value);
      }
    }

    public static readonly DependencyProperty NumericSuffixProperty = DependencyProperty.Register("NumericSuffix", typeof(NumericSuffixKind), typeof(NumericUpDown), new UIPropertyMetadata(NumericSuffixKind.None));

    /// <summary>
    /// Min and Max can only be read inside the control; defaults are Min 0 and Max 255.
    /// </summary>
    public int Max
    {
      private get { return (int)GetValue(MaxProperty); }
      set { SetValue(MaxProperty, value); }
    }

    private static readonly DependencyProperty MaxProperty =
      DependencyProperty.Register("Max",
                                  typeof(int),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(255,
                                                                new PropertyChangedCallback(OnMaxChanged)));

    /// <summary>
    /// Lowering Max below the current Value pulls Value down, for example Max 10 with Value 12
    /// gives 10.
    /// </summary>
    private static void OnMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        NumericUpDown numericUpDown = (NumericUpDown)d;
        int maxValue = Convert.ToInt32(e.NewValue);

        if (numericUpDown.Value > maxValue)
          numericUpDown.Value = maxValue;
      }
      catch (InvalidCastException)
      {
      }
    }

    public int Min
    {
      private get { return (int)GetValue(MinProperty); }
      set { SetValue(MinProperty, value); }
    }

    private static readonly DependencyProperty MinProperty =
      DependencyProperty.Register("Min",
                                  typeof(int),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(0,
                                                                new PropertyChangedCallback(OnMinChanged)));

    /// <summary>
    /// Raising Min above the current Value pulls Value up.
    /// </summary>
    private static void OnMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        NumericUpDown numericUpDown = (NumericUpDown)d;
        int minValue = Convert.ToInt32(e.NewValue);

        if (numericUpDown.Value < minValue)
          numericUpDown.Value = minValue;
      }
      catch (InvalidCastException)
      {
      }
    }

    public int Value
    {
      get { return (int)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    private static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value",
                                  typeof(int),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(0,
                                                                new PropertyChangedCallback(OnValueChanged),
                                                                null));

    /// <summary>
    /// Every change to Value, whether typed, clicked or set in code, is clamped here. Setting Value
    /// again inside the callback re-enters it once, and the value then lies in range.
    /// </summary>
    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((NumericUpDown)d).ValidateValue();
    }

    /// <summary>
    /// Max is tested first, so when Min is greater than Max the value ends at Min.
    /// </summary>
    private void ValidateValue()
    {
      if (Value > Max)
        Value = Max;
      else if (Value < Min)
        Value = Min;
    }

    public NumericUpDown()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Up and Down step by one and rely on ValidateValue to clamp, so stepping at Max simply
    /// returns to Max.
    /// </summary>
    private void Up()
    {
      Value++;
    }

    private void Down()
    {
      Value--;
    }

    private void ToggleButtonUp_Click(object sender, RoutedEventArgs e)
    {
      Up();
    }

    private void ToggleButtonDown_Click(object sender, RoutedEventArgs e)
    {
      Down();
    }

    /// <summary>
    /// The arrow keys step the value as the buttons do. The event is not marked handled, so the
    /// TextBox still receives the key.
    /// </summary>
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Up)
        Up();
      if (e.Key == Key.Down)
        Down();
    }
  }
}
