/*
 * Dialog window code-behind that closes with a true result when OK is pressed. It also exposes a
 * ContentTemplate dependency property, so callers can supply the DataTemplate used to render the
 * dialog's data.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for InputParameterDialog.xaml
    /// </summary>
    public partial class InputParameterDialog
    {
        public InputParameterDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

        public DataTemplate ContentTemplate
        {
            get 
            { 
                return (DataTemplate)this.GetValue(ContentTemplateProperty); 
            }
            set 
            { 
                this.SetValue(ContentTemplateProperty, value); 
            }
        }

        // Contains the factory to use for the Data
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register(
            "ContentTemplate", typeof(DataTemplate), typeof(InputParameterDialog), new FrameworkPropertyMetadata(null));
    }
}
