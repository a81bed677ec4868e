/*
 * Provides the code-behind for a budget editor variant that exposes a read-only flag and the
 * placeholder and tool tip strings as dependency properties for binding. Unlike the general budget
 * editor, it registers no add or remove command properties.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ValueStreamBudgetEditor.xaml
    /// </summary>
    public partial class ValueStreamBudgetEditor : UserControl
    {
        /// <summary>
        /// Registered under the same name as the other editor's property but owned by this type, so
        /// the two controls keep separate values; the false default keeps the bool cast in the
        /// getter from ever meeting null.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ValueStreamBudgetEditor), new UIPropertyMetadata(false));
        /// <summary>
        /// The text properties default to null and are read back as plain strings through the
        /// wrappers below.
        /// </summary>
        public static readonly DependencyProperty UndefinedStartDateTextProperty = DependencyProperty.Register("UndefinedStartDateText", typeof(string), typeof(ValueStreamBudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty UndefinedEndDateTextProperty = DependencyProperty.Register("UndefinedEndDateText", typeof(string), typeof(ValueStreamBudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SetDateToStartToolTipProperty = DependencyProperty.Register("SetDateToStartToolTip", typeof(string), typeof(ValueStreamBudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SetDateToEndToolTipProperty = DependencyProperty.Register("SetDateToEndToolTip", typeof(string), typeof(ValueStreamBudgetEditor), new PropertyMetadata(null));

        /// <summary>
        /// The XAML holds a single always-enabled list box of the budgets, each with its amount,
        /// dates and remove button.
        /// </summary>
        public ValueStreamBudgetEditor()
        {
            // Only loads the XAML; property values come later from the host through the registered
            // dependency properties.
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through GetValue and SetValue, so a binding or style that sets
        /// ReadOnly is seen by this wrapper too.
        /// </summary>
        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public string UndefinedStartDateText
        {
            get { return (string)GetValue(UndefinedStartDateTextProperty); }
            set { SetValue(UndefinedStartDateTextProperty, value); }
        }

        public string UndefinedEndDateText
        {
            get { return (string)GetValue(UndefinedEndDateTextProperty); }
            set { SetValue(UndefinedEndDateTextProperty, value); }
        }

        public string SetDateToStartToolTip
        {
            get { return (string)GetValue(SetDateToStartToolTipProperty); }
            set { SetValue(SetDateToStartToolTipProperty, value); }
        }

        public string SetDateToEndToolTip
        {
            get { return (string)GetValue(SetDateToEndToolTipProperty); }
            set { SetValue(SetDateToEndToolTipProperty, value); }
        }

        private void ValueStreamSetToProjectStartClick(object sender, RoutedEventArgs e)
        {
          
        }

        private void ValueStreamSetToProjectEndClick(object sender, RoutedEventArgs e)
        {
         
        }
    }
}
