/*
 * Implements a drop-down color chooser. Ten standard swatches and ten palettes (each a main color
 * plus five shades) are built once in the static constructor and serve as dependency-property
 * defaults. Choosing a swatch, accepting the custom-color dialog or choosing the automatic option
 * writes SelectedBrush and then raises SelectedBrushChanged. Colors<T> holds ten named slots and
 * raises PropertyChanged only when a slot's value really changes. ColorSlider sets its Value from
 * the mouse: mouse down captures, each move maps the pointer through the template's track, and
 * mouse up releases. CustomColors holds ten ColorInfo slots and notifies on every assignment.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
    public partial class ColorPicker : UserControl
    {
        //### Class internal static readonly fields

        private static readonly Colors<ColorInfo> DefaultCustomColors = new Colors<ColorInfo>();
        /// <summary>
        /// Both default collections are single static objects. The metadata below stores these
        /// exact instances as defaults, so every picker that never sets its own value reads the
        /// same objects, and a slot changed on one of them is seen by all such pickers.
        /// </summary>
        private static readonly Colors<DesignColorPalette> DefaultDesignColors = new Colors<DesignColorPalette>();
        /// <summary>
        /// Static field initializers run in textual order, so DefaultCustomColors must stay
        /// declared above this line; declared later, it would still be null when the metadata
        /// captures it. The property is registered under the name CustomColors, not DefaultColors,
        /// and the registered name is what the property system uses to identify it.
        /// </summary>
        private static readonly DependencyProperty DefaultColorsProperty = DependencyProperty.Register(nameof(CustomColors), typeof(Colors<ColorInfo>), typeof(ColorPicker), new FrameworkPropertyMetadata(DefaultCustomColors));
        /// <summary>
        /// The default is the DefaultDesignColors instance. It is empty when captured here, and its
        /// ten slots are assigned later in the static constructor, which runs after all static
        /// field initializers.
        /// </summary>
        private static readonly DependencyProperty DesignColorsProperty = DependencyProperty.Register(nameof(DesignColors), typeof(Colors<DesignColorPalette>), typeof(ColorPicker), new UIPropertyMetadata(DefaultDesignColors));

        //### Class public static readonly fields

        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(nameof(SelectedBrush), typeof(Brush), typeof(ColorPicker), new FrameworkPropertyMetadata(Brushes.Black));

        //### Class internal static constructor

        static ColorPicker()
        {
            // The metadata defaults already point at these objects, so filling their slots here
            // gives every default picker its content. BrushConverter parses either a hex ARGB
            // string or a named color, and the result is cast with as Brush. Standard swatches
            // pass a localization key as their second argument, while palette shades pass text
            // already built by GetDarkColorDescription or GetLightColorDescription.
            DefaultCustomColors.One = new ColorInfo(new BrushConverter().ConvertFrom("#FFC00000") as Brush, "ColorPickerStandardColor1");
            DefaultCustomColors.Two = new ColorInfo(new BrushConverter().ConvertFrom("Red") as Brush, "ColorPickerStandardColor2");
            DefaultCustomColors.Three = new ColorInfo(new BrushConverter().ConvertFrom("#FFFFC000") as Brush, "ColorPickerStandardColor3");
            DefaultCustomColors.Four = new ColorInfo(new BrushConverter().ConvertFrom("Yellow") as Brush, "ColorPickerStandardColor4");
            DefaultCustomColors.Five = new ColorInfo(new BrushConverter().ConvertFrom("#FF92D050") as Brush, "ColorPickerStandardColor5");
            DefaultCustomColors.Six = new ColorInfo(new BrushConverter().ConvertFrom("#FF00B050") as Brush, "ColorPickerStandardColor6");
            DefaultCustomColors.Seven = new ColorInfo(new BrushConverter().ConvertFrom("#FF00B0F0") as Brush, "ColorPickerStandardColor7");
            DefaultCustomColors.Eight = new ColorInfo(new BrushConverter().ConvertFrom("#FF0070C0") as Brush, "ColorPickerStandardColor8");
            DefaultCustomColors.Nine = new ColorInfo(new BrushConverter().ConvertFrom("#FF002060") as Brush, "ColorPickerStandardColor9");
            DefaultCustomColors.Ten = new ColorInfo(new BrushConverter().ConvertFrom("#FF7030A0") as Brush, "ColorPickerStandardColor10");

            // Each palette pairs a main color with five shades whose text names the main color
            // plus a darker or lighter percentage. In this first palette every shade uses the Dark
            // text, with percentages rising 5, 15, 25, 35, 50 from SubColor1 to SubColor5.
            DefaultDesignColors.One = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("White") as Brush, "ColorPickerColor1"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFF2F2F2") as Brush, GetDarkColorDescription("ColorPickerColor1", 5)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFD8D8D8") as Brush, GetDarkColorDescription("ColorPickerColor1", 15)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FFBFBFBF") as Brush, GetDarkColorDescription("ColorPickerColor1", 25)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FFA5A5A5") as Brush, GetDarkColorDescription("ColorPickerColor1", 35)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF7F7F7F") as Brush, GetDarkColorDescription("ColorPickerColor1", 50))
            };

            // This is the mirror of the first palette: every shade uses the Light text, and the
            // percentages fall from 50 to 5 from SubColor1 to SubColor5.
            DefaultDesignColors.Two = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("Black") as Brush, "ColorPickerColor2"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FF7F7F7F") as Brush, GetLightColorDescription("ColorPickerColor2", 50)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FF595959") as Brush, GetLightColorDescription("ColorPickerColor2", 35)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF3F3F3F") as Brush, GetLightColorDescription("ColorPickerColor2", 25)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF262626") as Brush, GetLightColorDescription("ColorPickerColor2", 15)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF0C0C0C") as Brush, GetLightColorDescription("ColorPickerColor2", 5))
            };

            // Here all five shades use the Dark text, with percentages 10, 25, 50, 75 and 90.
            DefaultDesignColors.Three = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FFEEECE1") as Brush, "ColorPickerColor3"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFDDD9C3") as Brush, GetDarkColorDescription("ColorPickerColor3", 10)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFC4BD97") as Brush, GetDarkColorDescription("ColorPickerColor3", 25)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF938953") as Brush, GetDarkColorDescription("ColorPickerColor3", 50)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF494429") as Brush, GetDarkColorDescription("ColorPickerColor3", 75)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF1D1B10") as Brush, GetDarkColorDescription("ColorPickerColor3", 90))
            };

            // From this palette through the tenth, the shades follow one pattern: SubColor1 to
            // SubColor3 use Light at 80, 60 and 40 percent, and SubColor4 and SubColor5 use Dark
            // at 25 and 50 percent.
            DefaultDesignColors.Four = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FF1F497D") as Brush, "ColorPickerColor4"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFC6D9F0") as Brush, GetLightColorDescription("ColorPickerColor4", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FF8DB3E2") as Brush, GetLightColorDescription("ColorPickerColor4", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF548DD4") as Brush, GetLightColorDescription("ColorPickerColor4", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF17365D") as Brush, GetDarkColorDescription("ColorPickerColor4", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF0F243E") as Brush, GetDarkColorDescription("ColorPickerColor4", 50))
            };

            DefaultDesignColors.Five = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FF4F81BD") as Brush, "ColorPickerColor5"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFDBE5F1") as Brush, GetLightColorDescription("ColorPickerColor5", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFB8CCE4") as Brush, GetLightColorDescription("ColorPickerColor5", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF95B3D7") as Brush, GetLightColorDescription("ColorPickerColor5", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF366092") as Brush, GetDarkColorDescription("ColorPickerColor5", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF244061") as Brush, GetDarkColorDescription("ColorPickerColor5", 50))
            };

            DefaultDesignColors.Six = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FFC0504D") as Brush, "ColorPickerColor6"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFF2DCDB") as Brush, GetLightColorDescription("ColorPickerColor6", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFE5B9B7") as Brush, GetLightColorDescription("ColorPickerColor6", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FFD99694") as Brush, GetLightColorDescription("ColorPickerColor6", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF953734") as Brush, GetDarkColorDescription("ColorPickerColor6", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF632423") as Brush, GetDarkColorDescription("ColorPickerColor6", 50))
            };

            DefaultDesignColors.Seven = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FF9BBB59") as Brush, "ColorPickerColor7"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFDBE5F1") as Brush, GetLightColorDescription("ColorPickerColor7", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFB8CCE4") as Brush, GetLightColorDescription("ColorPickerColor7", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF95B3D7") as Brush, GetLightColorDescription("ColorPickerColor7", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF366092") as Brush, GetDarkColorDescription("ColorPickerColor7", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF244061") as Brush, GetDarkColorDescription("ColorPickerColor7", 50))
            };

            DefaultDesignColors.Eight = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FF8064A2") as Brush, "ColorPickerColor8"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFE5E0EC") as Brush, GetLightColorDescription("ColorPickerColor8", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFCCC1D9") as Brush, GetLightColorDescription("ColorPickerColor8", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FFB2A2C7") as Brush, GetLightColorDescription("ColorPickerColor8", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF5F497A") as Brush, GetDarkColorDescription("ColorPickerColor8", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF3F3151") as Brush, GetDarkColorDescription("ColorPickerColor8", 50))
            };

            DefaultDesignColors.Nine = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FF4BACC6") as Brush, "ColorPickerColor9"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFDBEEF3") as Brush, GetLightColorDescription("ColorPickerColor9", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFB7DDE8") as Brush, GetLightColorDescription("ColorPickerColor9", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FF92CDDC") as Brush, GetLightColorDescription("ColorPickerColor9", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FF31859B") as Brush, GetDarkColorDescription("ColorPickerColor9", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF205867") as Brush, GetDarkColorDescription("ColorPickerColor9", 50))
            };

            DefaultDesignColors.Ten = new DesignColorPalette()
            {
                MainColor = new ColorInfo(new BrushConverter().ConvertFrom("#FFF79646") as Brush, "ColorPickerColor10"),
                SubColor1 = new ColorInfo(new BrushConverter().ConvertFrom("#FFFDEADA") as Brush, GetLightColorDescription("ColorPickerColor10", 80)),
                SubColor2 = new ColorInfo(new BrushConverter().ConvertFrom("#FFFBD5B5") as Brush, GetLightColorDescription("ColorPickerColor10", 60)),
                SubColor3 = new ColorInfo(new BrushConverter().ConvertFrom("#FFFAC08F") as Brush, GetLightColorDescription("ColorPickerColor10", 40)),
                SubColor4 = new ColorInfo(new BrushConverter().ConvertFrom("#FFE36C09") as Brush, GetDarkColorDescription("ColorPickerColor10", 25)),
                SubColor5 = new ColorInfo(new BrushConverter().ConvertFrom("#FF974806") as Brush, GetDarkColorDescription("ColorPickerColor10", 50))
            };
        }

        //### Private static methods

        private static string GetDarkColorDescription(string colorName, int percentage)
        {
            // Builds a shade label from two localization lookups and the percentage. For example,
            // ("ColorPickerColor1", 15) yields "<localized color name>, <localized dark word>
            // 15%". Each lookup is cast with as string, so a non-string result leaves that part
            // empty while the comma and percentage stay. The labels are built only in the static
            // constructor, so they reflect the localization state at the moment the ColorPicker
            // type is first initialized.
            return $"{LocalizationManager.Instance.Localize(colorName, logNotFound: true) as string}, {LocalizationManager.Instance.Localize("ColorPickerColor_Dark", logNotFound: true) as string} {percentage}%";
        }


        /// <summary>
        /// Works like GetDarkColorDescription but looks up the ColorPickerColor_Light key, so
        /// ("ColorPickerColor4", 80) yields "&lt;localized color name&gt;, &lt;localized light
        /// word&gt; 80%".
        /// </summary>
        private static string GetLightColorDescription(string colorName, int percentage)
        {
            return $"{LocalizationManager.Instance.Localize(colorName, logNotFound: true) as string}, {LocalizationManager.Instance.Localize("ColorPickerColor_Light", logNotFound: true) as string} {percentage}%";
        }

        //### Private properties

        private Colors<ColorInfo> CustomColors
        {
            // Reads through DefaultColorsProperty. Until a local or bound value is set on this
            // picker, this returns the shared static DefaultCustomColors object.
            get => (Colors<ColorInfo>)GetValue(DefaultColorsProperty);
            set => SetValue(DefaultColorsProperty, value);
        }

        /// <summary>
        /// Like CustomColors, this returns the shared DefaultDesignColors object until a value is
        /// set on this picker.
        /// </summary>
        private Colors<DesignColorPalette> DesignColors
        {
            get => (Colors<DesignColorPalette>)GetValue(DesignColorsProperty);
            set => SetValue(DesignColorsProperty, value);
        }

        //### Public events

        public event SelectedBrushChangedEventHandler SelectedBrushChanged;

        //### Instance public properties

        public Brush SelectedBrush
        {
            // SelectedBrush is backed by SelectedBrushProperty, whose default is Brushes.Black.
            // Setting it from outside does not raise SelectedBrushChanged; only the click handlers
            // below call NotifySelectedBrushChanged after they assign it.
            get => (Brush)GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        //### Cons- and destructors

        public ColorPicker()
        {
            // Loads the control's markup and creates its named elements, such as cbColorPicker,
            // which AutomaticColor_Click uses; those fields are unset before this call.
            InitializeComponent();
        }

        //### Instance private methods

        private void NotifySelectedBrushChanged(Brush newBrush)
        {
            // Raises SelectedBrushChanged with this picker as the sender. When there are no
            // subscribers, the null-conditional call does nothing.
            SelectedBrushChanged?.Invoke(this, newBrush);
        }

        /// <summary>
        /// Handles the swatch buttons: the color a button offers is its own Background, and that
        /// brush becomes the selection.
        /// </summary>
        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is wired to anything
            // other than a Button.
            var button = (Button)sender;
            SelectedBrush = button.Background;
            // The notification comes after the assignment, so a subscriber that reads
            // SelectedBrush sees the new value.
            NotifySelectedBrushChanged(SelectedBrush);
        }

        private void CustomColor_Click(object sender, RoutedEventArgs e)
        {
            // The owner is the window that contains this picker; Window.GetWindow returns null
            // when the picker is not inside a window.
            var dialog = new ColorDialog
            {
                Owner = Window.GetWindow(this)
            };
            // Only a SolidColorBrush has a single color to seed the dialog with. For any other
            // brush, such as a gradient, StartColor keeps the dialog's own default.
            if (SelectedBrush is SolidColorBrush solidColorBrush)
            {
                dialog.StartColor = solidColorBrush.Color;
            }

            // ShowDialog returns bool?, and a null result counts as false. Only an explicit true
            // changes the selection and raises the event; a cancelled dialog leaves both
            // untouched.
            if (dialog.ShowDialog() ?? false)
            {
                // A new SolidColorBrush is built from the returned Color, so after this path the
                // selection is always a solid brush, whatever brush type was selected before.
                SelectedBrush = new SolidColorBrush(dialog.SelectedColor);
                NotifySelectedBrushChanged(SelectedBrush);
            }
        }

        /// <summary>
        /// Resets the selection to Brushes.Black, the same value as the SelectedBrushProperty
        /// default. It closes the cbColorPicker drop-down and only then notifies subscribers.
        /// </summary>
        private void AutomaticColor_Click(object sender, RoutedEventArgs e)
        {
            SelectedBrush = Brushes.Black;
            cbColorPicker.IsDropDownOpen = false;
            NotifySelectedBrushChanged(SelectedBrush);
        }
    }

    /// <summary>
    /// Holds ten fixed slots named One to Ten rather than a collection, so each slot can be bound
    /// by name. The class constraint keeps T a reference type, and a slot that was never set is
    /// null.
    /// </summary>
    public class Colors<T> : INotifyPropertyChanged where T : class
    {
        //### Instance private fields

        private T _one;
        private T _two;
        private T _three;
        private T _four;
        private T _five;
        private T _six;
        private T _seven;
        private T _eight;
        private T _nine;
        private T _ten;

        //### Instance public events

        public event PropertyChangedEventHandler PropertyChanged;

        //### Instance private methods

        private void NotifyPropertyChanged(string property)
        {
            // The sender is the collection itself, and the argument carries the slot name passed
            // in by the setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Every slot setter goes through this method. It assigns through the ref parameter and
        /// notifies only when object.Equals reports a difference. For a type that does not override
        /// Equals, a new instance counts as a change, but assigning the same instance again does
        /// nothing. Two nulls compare equal, so clearing an empty slot is silent.
        /// </summary>
        private void SetPropertyValue<TValue>(string propertyName, ref TValue backingField, TValue value)
        {
            if (!object.Equals(backingField, value))
            {
                backingField = value;
                NotifyPropertyChanged(propertyName);
            }
        }

        //### Instance public properties

        public T One
        {
            // Every slot has this shape. nameof keeps the notified name equal to the property
            // name, which is what bindings match against, even if the property is renamed.
            get => _one;
            set => SetPropertyValue(nameof(One), ref _one, value);
        }

        public T Two
        {
            get => _two;
            set => SetPropertyValue(nameof(Two), ref _two, value);
        }

        public T Three
        {
            get => _three;
            set => SetPropertyValue(nameof(Three), ref _three, value);
        }

        public T Four
        {
            get => _four;
            set => SetPropertyValue(nameof(Four), ref _four, value);
        }

        public T Five
        {
            get => _five;
            set => SetPropertyValue(nameof(Five), ref _five, value);
        }

        public T Six
        {
            get => _six;
            set => SetPropertyValue(nameof(Six), ref _six, value);
        }

        public T Seven
        {
            get => _seven;
            set => SetPropertyValue(nameof(Seven), ref _seven, value);
        }

        public T Eight
        {
            get => _eight;
            set => SetPropertyValue(nameof(Eight), ref _eight, value);
        }

        public T Nine
        {
            get => _nine;
            set => SetPropertyValue(nameof(Nine), ref _nine, value);
        }

        public T Ten
        {
            get => _ten;
            set => SetPropertyValue(nameof(Ten), ref _ten, value);
        }
    }

    /// <summary>
    /// Uses its own default style key and requires a template that contains a Track named
    /// PART_Track. StartColor, CenterColor and EndColor are plain dependency properties with no
    /// change callbacks, and no code in this class reads them.
    /// </summary>
    public class ColorSlider : System.Windows.Controls.Slider
    {
        //### Class public static readonly fields

        static ColorSlider()
        {
            // Makes WPF look for a default style keyed by typeof(ColorSlider) instead of using the
            // Slider style. Without such a style, no ColorSlider template is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSlider), new FrameworkPropertyMetadata(typeof(ColorSlider)));
        }

        /// <summary>
        /// The three default colors are white, gray and black.
        /// </summary>
        public static readonly DependencyProperty StartColorProperty = DependencyProperty.Register("StartColor", typeof(Color), typeof(ColorSlider), new UIPropertyMetadata(Colors.White));
        public static readonly DependencyProperty CenterColorProperty = DependencyProperty.Register("CenterColor", typeof(Color), typeof(ColorSlider), new FrameworkPropertyMetadata(Colors.Gray));
        public static readonly DependencyProperty EndColorProperty = DependencyProperty.Register("EndColor", typeof(Color), typeof(ColorSlider), new FrameworkPropertyMetadata(Colors.Black));

        //### Instance private fields

        private System.Windows.Controls.Primitives.Track _trackPart;

        //### Instance public properties

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color CenterColor
        {
            get => (Color)GetValue(CenterColorProperty);
            set => SetValue(CenterColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        //### Cons- and destructors

        public ColorSlider()
        {
            // These three handlers together implement dragging: PreviewMouseDown captures the
            // mouse, MouseMove updates Value only while captured, and MouseUp releases capture.
            // Because the press is handled in the tunneling preview event, the slider sees it
            // before child elements such as its thumb do.
            PreviewMouseDown += ColorSlider_PreviewMouseDown;
            MouseMove += ColorSlider_MouseMove;
            MouseUp += ColorSlider_MouseUp;
        }

        //### Instance private methods

        private static void ColorSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Passing null releases mouse capture, and the bool result is discarded. This runs on
            // release of any mouse button.
            _ = Mouse.Capture(null);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Caches the track so that MouseMove can turn pointer positions into values. A
            // template without a Track named PART_Track makes the control throw here instead of
            // failing later on the first drag.
            _trackPart = (System.Windows.Controls.Primitives.Track)GetTemplateChild("PART_Track");
            if (null == _trackPart)
            {
                throw new ArgumentException("PART_Track was not found.");
            }
        }

        private void ColorSlider_MouseMove(object sender, MouseEventArgs e)
        {
            // Value changes only while this slider holds mouse capture, that is, between a press
            // on it and the next mouse up. Moves made while merely hovering leave Value unchanged.
            if (sender is ColorSlider colorSlider && colorSlider.IsMouseCaptured)
            {
                // The position is taken relative to _trackPart, not to the slider, because
                // ValueFromPoint expects track coordinates. For example, on a track from 0 to 100,
                // a point near the middle of the track gives a value of roughly 50.
                Value = _trackPart.ValueFromPoint(e.GetPosition(_trackPart));
            }

            // The event is marked handled even when no drag is in progress, so bubbling MouseMove
            // handlers above this slider never receive it.
            e.Handled = true;
        }

        private static void ColorSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Captures the mouse to the slider on any button press, so MouseMove keeps arriving
            // even after the pointer leaves the control. If sender is not an IInputElement, the as
            // cast gives null, and that call releases capture instead.
            _ = Mouse.Capture(sender as IInputElement);
            // Handling the tunneling event also marks the paired bubbling MouseDown as handled, so
            // the base Slider and its Thumb do not process the press themselves.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Has the same ten-slot shape as Colors&lt;ColorInfo&gt;, but each setter raises
    /// PropertyChanged on every assignment, even when the new value equals the old one.
    /// </summary>
    public class CustomColors : INotifyPropertyChanged
    {
        //### Instance private fields

        private ColorInfo _one;
        private ColorInfo _two;
        private ColorInfo _three;
        private ColorInfo _four;
        private ColorInfo _five;
        private ColorInfo _six;
        private ColorInfo _seven;
        private ColorInfo _eight;
        private ColorInfo _nine;
        private ColorInfo _ten;

        //### Instance public events

        public event PropertyChangedEventHandler PropertyChanged;

        //### Instance private methods

        private void NotifyPropertyChanged(string property)
        {
            // Property names reach this method as string literals, so renaming a property also
            // requires changing its string for bindings to keep refreshing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        //### Instance public properties

        public ColorInfo One
        {
            get => _one;
            // Each setter assigns first and then notifies, so a PropertyChanged handler that reads
            // the property sees the new value.
            set
            {
                _one = value;
                NotifyPropertyChanged("One");
            }
        }

        public ColorInfo Two
        {
            get => _two;
            set
            {
                _two = value;
                NotifyPropertyChanged("Two");
            }
        }

        public ColorInfo Three
        {
            get => _three;
            set
            {
                _three = value;
                NotifyPropertyChanged("Three");
            }
        }

        public ColorInfo Four
        {
            get => _four;
            set
            {
                _four = value;
                NotifyPropertyChanged("Four");
            }
        }

        public ColorInfo Five
        {
            get => _five;
            set
            {
                _five = value;
                NotifyPropertyChanged("Five");
            }
        }

        public ColorInfo Six
        {
            get => _six;
            set
            {
                _six = value;
                NotifyPropertyChanged("Six");
            }
        }

        public ColorInfo Seven
        {
            get => _seven;
            set
            {
                _seven = value;
                NotifyPropertyChanged("Seven");
            }
        }

        public ColorInfo Eight
        {
            get => _eight;
            set
            {
                _eight = value;
                NotifyPropertyChanged("Eight");
            }
        }

        public ColorInfo Nine
        {
            get => _nine;
            set
            {
                _nine = value;
                NotifyPropertyChanged("Nine");
            }
        }

        public ColorInfo Ten
        {
            get => _ten;
            set
            {
                _ten = value;
                NotifyPropertyChanged("Ten");
            }
        }
    }
}
