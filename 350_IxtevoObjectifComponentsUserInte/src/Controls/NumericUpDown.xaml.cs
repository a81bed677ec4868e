/*
 * Implements the code-behind of a numeric spin box whose Value is kept between Min and Max and
 * rounded to Numbers decimals. Every change to Value or Numbers runs ValidateValue, which writes a
 * corrected value back and so runs again until the value is stable. Lowering Max or raising Min
 * pushes Value inside the new bound. The buttons and the arrow keys step Value by Increment unless
 * IsReadOnly is set, and ForceUpdate decides whether the text is refreshed from its binding on
 * losing focus.
 */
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
    /// Max and Min have private getters and private registrations, so only this class reads the
    /// bounds; Max defaults to 255 and Min to 0.
    /// </summary>
    public double Max
    {
      private get { return (double)GetValue(MaxProperty); }
      set { SetValue(MaxProperty, value); }
    }

    private static readonly DependencyProperty MaxProperty =
      DependencyProperty.Register("Max",
                                  typeof(double),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(255d,
                                                                new PropertyChangedCallback(OnMaxChanged)));

    private static void OnMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        NumericUpDown numericUpDown = (NumericUpDown)d;
        double maxValue = Convert.ToDouble(e.NewValue);

        // Only lowering Max below the current Value moves it, and raising Max later does not
        // restore the earlier value. Example: with Value 200, setting Max to 150 makes Value 150.
        if (numericUpDown.Value > maxValue)
          numericUpDown.Value = maxValue;
      }
      catch (InvalidCastException)
      {
      }
    }

    public double Min
    {
      private get { return (double)GetValue(MinProperty); }
      set { SetValue(MinProperty, value); }
    }

    private static readonly DependencyProperty MinProperty =
      DependencyProperty.Register("Min",
                                  typeof(double),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(0d,
                                                                new PropertyChangedCallback(OnMinChanged)));

    private static void OnMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        NumericUpDown numericUpDown = (NumericUpDown)d;
        double minValue = Convert.ToDouble(e.NewValue);

        // Mirrors the Max case: raising Min above Value lifts Value to Min.
        if (numericUpDown.Value < minValue)
          numericUpDown.Value = minValue;
      }
      catch (InvalidCastException)
      {
      }
    }

    public double Value
    {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    private static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value",
                                  typeof(double),
                                  typeof(NumericUpDown),
                                  new FrameworkPropertyMetadata(0d,
                                                                new PropertyChangedCallback(OnValueChanged),
                                                                null));

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((NumericUpDown)d).ValidateValue();
    }

    /// <summary>
    /// When Min is greater than Max the value ends at Min.
    /// </summary>
    private void ValidateValue()
    {
      // Example with Min 0, Max 255 and Numbers 0: setting 300.6 clamps to 255, which re-enters
      // through OnValueChanged and then passes both tests. Setting 12.6 is within range, so it
      // becomes 13 on the rounding branch.
      double clamped = Math.Max(Min, Math.Min(Value, Max));
      // Rounding runs only when no clamp was needed; after a clamp, the write-back re-enters and
      // rounds on that pass. Math.Round rounds halves to the even digit by default, so 2.5 becomes
      // 2, and it throws for Numbers outside 0 to 15.
      if (Value != clamped)
        Value = clamped;
      else if (Value != Math.Round(Value, Numbers))
        Value = Math.Round(Value, Numbers);
    }

    /// <summary>
    /// The number of decimals Value keeps (0, the default, keeps whole numbers).
    /// </summary>
    public int Numbers
    {
      get { return (int)GetValue(NumbersProperty); }
      set { SetValue(NumbersProperty, value); }
    }

    /// <summary>
    /// Because OnValueChanged is this property's callback, Value is re-rounded as soon as Numbers
    /// changes; for example, 3.14 becomes 3.1 when Numbers goes from 2 to 1.
    /// </summary>
    public static readonly DependencyProperty NumbersProperty =
      DependencyProperty.Register("Numbers", typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(0, OnValueChanged));

    /// <summary>
    /// The step of the buttons and arrow keys.
    /// </summary>
    public double Increment
    {
      get { return (double)GetValue(IncrementProperty); }
      set { SetValue(IncrementProperty, value); }
    }

    public static readonly DependencyProperty IncrementProperty =
      DependencyProperty.Register("Increment", typeof(double), typeof(NumericUpDown), new FrameworkPropertyMetadata(1d));

    /// <summary>
    /// A read-only control shows its value but neither takes typing nor steps.
    /// </summary>
    public bool IsReadOnly
    {
      get { return (bool)GetValue(IsReadOnlyProperty); }
      set { SetValue(IsReadOnlyProperty, value); }
    }

    public static readonly DependencyProperty IsReadOnlyProperty =
      DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericUpDown), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// True shows the value as kept (clamped, rounded to Numbers) again in the box when it loses
    /// the focus; false (the default) leaves the typed text.
    /// </summary>
    public bool ForceUpdate
    {
      get { return (bool)GetValue(ForceUpdateProperty); }
      set { SetValue(ForceUpdateProperty, value); }
    }

    public static readonly DependencyProperty ForceUpdateProperty =
      DependencyProperty.Register("ForceUpdate", typeof(bool), typeof(NumericUpDown), new FrameworkPropertyMetadata(false));

    public NumericUpDown()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Up and Down step by Increment and rely on ValidateValue to clamp, so stepping at Max simply
    /// returns to Max.
    /// </summary>
    private void Up()
    {
      if (!IsReadOnly)
        Value += Increment;
    }

    private void Down()
    {
      if (!IsReadOnly)
        Value -= Increment;
    }

    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      // The null-conditional call skips the refresh when the text is not bound. UpdateTarget
      // copies the bound source value over whatever was typed.
      if (ForceUpdate)
        ((TextBox)sender).GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
    }

    /// <summary>
    /// Each click steps once through Up, so IsReadOnly and the clamping apply just as they do for
    /// the arrow key.
    /// </summary>
    private void ToggleButtonUp_Click(object sender, RoutedEventArgs e)
    {
      Up();
    }

    private void ToggleButtonDown_Click(object sender, RoutedEventArgs e)
    {
      Down();
    }

    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // The key event is not marked handled, so Up and Down still reach the text box after
      // stepping, and every other key passes through untouched.
      if (e.Key == Key.Up)
        Up();
      if (e.Key == Key.Down)
        Down();
    }
  }
}
