namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs
{
	/// <summary>
	/// Interaction logic for TestMailConfigurationDialog.xaml: sends a test mail with the settings of
	/// the ServiceConfigurationDialogModel set as DataContext to the receiver entered, and shows the
	/// result.
	/// </summary>
	public partial class TestMailConfigurationDialog
	{
		public TestMailConfigurationDialog()
		{
			InitializeComponent();
		}
	}
}
