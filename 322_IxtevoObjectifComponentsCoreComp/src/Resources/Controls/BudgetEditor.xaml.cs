/*
 * Provides the code-behind for a budget editing control, whose settings (read-only state, add and
 * remove action, placeholder texts and tool tips) are dependency properties that the XAML and
 * hosting views can bind to. Two click handlers reset the start or end date editor to null when a
 * button in the control is pressed. The editors named xdteStartDate and xdteEndDate come from the
 * generated part of the class, so InitializeComponent must have run before either handler fires.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Infragistics.Windows.Editors;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

    /// <summary>
    /// Interaction logic for BudgetEditor.xaml
    /// </summary>
    public partial class BudgetEditor : UserControl
    {
        /// <summary>
        /// Defaults to false, so the cast in the ReadOnly getter never meets null; each registered
        /// name matches its wrapper property, so a binding set from XAML and the wrapper read the
        /// same value.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(BudgetEditor), new UIPropertyMetadata(false));
        /// <summary>
        /// Holds a routed command object with a null default, unlike the remove action below, which
        /// is given only as a string name.
        /// </summary>
        public static readonly DependencyProperty AddBudgetCommandProperty = DependencyProperty.Register("AddBudgetCommand", typeof(RoutedUICommand), typeof(BudgetEditor), new UIPropertyMetadata(null));
        public static readonly DependencyProperty RemoveBudgetCommandNameProperty = DependencyProperty.Register("RemoveBudgetCommandName", typeof(string), typeof(BudgetEditor), new UIPropertyMetadata(null));
        /// <summary>
        /// The four text properties default to null until a host sets them, and until then their
        /// getters return null.
        /// </summary>
        public static readonly DependencyProperty UndefinedStartDateTextProperty = DependencyProperty.Register("UndefinedStartDateText", typeof(string), typeof(BudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty UndefinedEndDateTextProperty = DependencyProperty.Register("UndefinedEndDateText", typeof(string), typeof(BudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SetDateToStartToolTipProperty = DependencyProperty.Register("SetDateToStartToolTip", typeof(string), typeof(BudgetEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty SetDateToEndToolTipProperty = DependencyProperty.Register("SetDateToEndToolTip", typeof(string), typeof(BudgetEditor), new PropertyMetadata(null));

        public BudgetEditor()
        {
            InitializeComponent();
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public RoutedUICommand AddBudgetCommand
        {
            get { return (RoutedUICommand)GetValue(AddBudgetCommandProperty); }
            set { SetValue(AddBudgetCommandProperty, value); }
        }

        public string RemoveBudgetCommandName
        {
            get { return (string)GetValue(RemoveBudgetCommandNameProperty); }
            set { SetValue(RemoveBudgetCommandNameProperty, value); }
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

        private void SetToProjectStartClick(object sender, RoutedEventArgs e)
        {
            // Returns without change unless the sender is a Button, so the handler raised from any
            // other element leaves the date as it was.
            if (!(sender is Button b))
            {
                return;
            }

            // Setting null clears the chosen start date instead of putting a concrete date into
            // the editor.
            xdteStartDate.Value = null;
        }

        private void SetToProjectEndClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button b))
            {
                return;
            }

            // Mirrors the start handler for the end date editor, with the same Button check before
            // the value is cleared.
            xdteEndDate.Value = null;
        }
    }
}
