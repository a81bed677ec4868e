/*
 * User control for editing one prompt. It exposes seven dependency properties for state, position,
 * prompt text and the two heights the prompt box may take. IsExpanded and IsSelected share one
 * static change callback that resizes PromptTextBox: PromptMaxHeight when expanded, otherwise
 * PromptMinHeight. The height is recomputed only when one of those two properties changes.
 * Changing PromptMaxHeight or PromptMinHeight alone leaves the box at its old height until
 * IsExpanded or IsSelected changes next.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent
{
    namespace CognitiveServicesXaml.Controls
    {
        /// <summary>
        /// Interaction logic for ConfigurableAiDialogPromptControl.xaml
        /// </summary>
        public partial class ConfigurableAiDialogPromptControl : UserControl
        {
            /// <summary>
            /// WPF calls the change callback only when the value actually changes. While IsExpanded
            /// keeps its default of false, the box keeps whatever height the XAML gives it.
            /// </summary>
            public static readonly DependencyProperty IsExpandedProperty =
                DependencyProperty.Register
                ( 
                    "IsExpanded",
                    typeof( bool ), 
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( false, OnDependencyPropertyChanged )
                );

            public static readonly DependencyProperty IsReadOnlyProperty =
                DependencyProperty.Register
                ( 
                    "IsReadOnly",
                    typeof( bool ), 
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( false )
                );

            /// <summary>
            /// IsSelected plays no part in which height is chosen. Changing it only reapplies the
            /// height that follows from IsExpanded.
            /// </summary>
            public static readonly DependencyProperty IsSelectedProperty =
                DependencyProperty.Register
                (
                    "IsSelected",
                    typeof( bool ),
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( false, OnDependencyPropertyChanged )
                );

            /// <summary>
            /// The default must be the long literal 1L. Registering metadata whose default does not
            /// match the property type, such as an int, throws when the type is initialised.
            /// </summary>
            public static readonly DependencyProperty PositionProperty =
                DependencyProperty.Register
                (
                    "Position",
                    typeof( long ),
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( 1L )
                );

            /// <summary>
            /// Defaults are 100 and 21 device-independent pixels, and the D suffix keeps the
            /// defaults typed as double. These values are read only when
            /// ExpandOrCollapsePromptTextBox runs.
            /// </summary>
            public static readonly DependencyProperty PromptMaxHeightProperty =
                DependencyProperty.Register
                (
                    "PromptMaxHeight", 
                    typeof( double ), 
                    typeof( ConfigurableAiDialogPromptControl ), 
                    new PropertyMetadata( 100D )
                );

            public static readonly DependencyProperty PromptMinHeightProperty =
                DependencyProperty.Register
                (
                    "PromptMinHeight",
                    typeof( double ),
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( 21D )
                );

            public static readonly DependencyProperty PromptProperty =
                DependencyProperty.Register
                (
                    "Prompt",
                    typeof( string ), 
                    typeof( ConfigurableAiDialogPromptControl ),
                    new PropertyMetadata( default( string ) )
                );

            public ConfigurableAiDialogPromptControl()
            {
                InitializeComponent();
            }

            #region Public properties

            public bool IsExpanded { get => (bool)GetValue( IsExpandedProperty ); set => SetValue( IsExpandedProperty, value ); }
            public bool IsReadOnly { get => (bool)GetValue( IsReadOnlyProperty ); set => SetValue( IsReadOnlyProperty, value ); }
            public bool IsSelected { get => (bool)GetValue( IsSelectedProperty ); set => SetValue( IsSelectedProperty, value ); }
            public long Position { get => (long)GetValue( PositionProperty ); set => SetValue( PositionProperty, value ); }
            public double PromptMaxHeight { get => (double)GetValue( PromptMaxHeightProperty ); set => SetValue( PromptMaxHeightProperty, value ); }
            public double PromptMinHeight { get => (double)GetValue( PromptMinHeightProperty ); set => SetValue( PromptMinHeightProperty, value ); }
            public string Prompt { get => (string)GetValue( PromptProperty ); set => SetValue( PromptProperty, value ); }

            #endregion

            /// <summary>
            /// Dispatches on the registered property name string, so renaming a registration means
            /// updating these case labels. Only IsExpanded and IsSelected register this callback.
            /// </summary>
            private static void OnDependencyPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
            {
                if ( ! (d is ConfigurableAiDialogPromptControl configurableAiDialogPrompt) )
                {
                    return;
                }

                switch ( e.Property.Name )
                {
                    case "IsExpanded":
                    case "IsSelected":
                        configurableAiDialogPrompt.ExpandOrCollapsePromptTextBox();
                        break;
                }
            }

            /// <summary>
            /// Example with the defaults: IsExpanded true sets the height to 100, false sets it to
            /// 21.
            /// </summary>
            private void ExpandOrCollapsePromptTextBox()
            {
                PromptTextBox.Height = IsExpanded ? PromptMaxHeight : PromptMinHeight;
            }
        }
    }
}
