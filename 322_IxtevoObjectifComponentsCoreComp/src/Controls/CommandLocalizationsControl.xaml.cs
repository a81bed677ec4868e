/*
 * A user control whose code-behind only loads its markup and exposes five dependency properties:
 * English and German text, a read-only flag, and a missing-localization hint with a switch to show
 * it. No change callbacks or coercion are registered, so a new value reaches only whatever binds
 * to these properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaction logic for CommandLocalizationsControl.xaml
    /// </summary>
    public partial class CommandLocalizationsControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null until a value is set or bound. The
        /// German property below behaves the same way.
        /// </summary>
        public static readonly DependencyProperty EnglishLocalizationProperty =
            DependencyProperty.Register
            (
                nameof(EnglishLocalization),
                typeof(string),
                typeof(CommandLocalizationsControl)
            );

        public static readonly DependencyProperty GermanLocalizationProperty =
                    DependencyProperty.Register
                    (
                        nameof(GermanLocalization),
                        typeof(string),
                        typeof(CommandLocalizationsControl)
                    );

        /// <summary>
        /// Without metadata a bool dependency property defaults to false, so the control starts out
        /// editable.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
                    DependencyProperty.Register
                    (
                        nameof(IsReadOnly),
                        typeof(bool),
                        typeof(CommandLocalizationsControl)
                    );

        /// <summary>
        /// The only registration here with explicit metadata: the hint is shown by default and must
        /// be switched off with false.
        /// </summary>
        public static readonly DependencyProperty ShowMissingLocalizationHintProperty =
                    DependencyProperty.Register
                    (
                        nameof(ShowMissingLocalizationHint),
                        typeof(bool),
                        typeof(CommandLocalizationsControl),
                        new PropertyMetadata(true)
                    );

        /// <summary>
        /// Hint text has no default and stays null unless supplied.
        /// </summary>
        public static readonly DependencyProperty MissingLocalizationHintProperty =
                    DependencyProperty.Register
                    (
                        nameof(MissingLocalizationHint),
                        typeof(string),
                        typeof(CommandLocalizationsControl)
                    );

        public CommandLocalizationsControl()
        {
            // Loads the companion markup; the properties above are usable before this call because
            // they live in the dependency property system, not in fields set here.
            InitializeComponent();
        }

        public string EnglishLocalization
        {
            get => (string)GetValue(EnglishLocalizationProperty);
            set => SetValue(EnglishLocalizationProperty, value);
        }

        public string GermanLocalization
        {
            get => (string)GetValue(GermanLocalizationProperty);
            set => SetValue(GermanLocalizationProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool ShowMissingLocalizationHint
        {
            get => (bool)GetValue(ShowMissingLocalizationHintProperty);
            set => SetValue(ShowMissingLocalizationHintProperty, value);
        }

        public string MissingLocalizationHint
        {
            get => (string)GetValue(MissingLocalizationHintProperty);
            set => SetValue(MissingLocalizationHintProperty, value);
        }
    }
}
