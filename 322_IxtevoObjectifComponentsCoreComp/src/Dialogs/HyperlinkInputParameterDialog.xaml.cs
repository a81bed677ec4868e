using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for HyperlinkInputParameterDialog.xaml: hosts the content template of a
    /// hyperlink with dialog over its data context; OK closes it with a true result.
    /// </summary>
    public partial class HyperlinkInputParameterDialog : Window
    {
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register(
            nameof(ContentTemplate), typeof(DataTemplate), typeof(HyperlinkInputParameterDialog), new FrameworkPropertyMetadata(null));

        public HyperlinkInputParameterDialog()
        {
            InitializeComponent();
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
