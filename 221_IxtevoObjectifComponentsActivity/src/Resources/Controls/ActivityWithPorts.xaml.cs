/*
 * A content control whose two collection-view filter handlers split one port collection into an
 * input view and an output view, using the IsInput flag of ActivityWithPortsActivityPortViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ActivityWithPorts.xaml
	/// </summary>
	public partial class ActivityWithPorts : ContentControl
	{
		public ActivityWithPorts()
		{
			this.InitializeComponent();
		}

		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Passes only port view models whose IsInput is true. A null item or an item of any other
		/// type is rejected.
		/// </summary>
		void ActivityPortsInputFilter(object sender, FilterEventArgs e) {
			ActivityWithPortsActivityPortViewModel port = e.Item as ActivityWithPortsActivityPortViewModel;
			e.Accepted = port != null && port.IsInput;
		}

		/// <summary>
		/// The mirror of the input filter for port items, passing those whose IsInput is false.
		/// Items that are not port view models fail here as well, so they appear in neither view.
		/// </summary>
		void ActivityPortsOutputFilter(object sender, FilterEventArgs e) {
			ActivityWithPortsActivityPortViewModel port = e.Item as ActivityWithPortsActivityPortViewModel;
			e.Accepted = port != null && !port.IsInput;
		}
	}
}
