/*
 * Data shared between the caller and ClientSelectionDialog. The caller supplies the caption,
 * question, items and product name. After Show returns true, the caller reads the two Open flags
 * and SelectedClientItemViewModel, which the dialog's OnOpen sets.
 */
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.ViewModels
{
	public class ClientSelectionDialogModel
	{

		public ReadOnlyObservableCollection<ClientItemViewModel> ClientItemViewModels { get; set; }
		public ClientItemViewModel SelectedClientItemViewModel { get; set; }

		public string Caption { get; set; }

		public string Question { get; set; }

		public bool OpenNewClient { get; set; }

		public bool OpenInOpendClient { get; set; }

        public string ProductName { get; set; }

		public ClientSelectionDialogModel(string caption, string question, ObservableCollection<ClientItemViewModel> clientItemViewModels, string productName)
		{
            Caption = caption;
            Question = question;
            // Wraps the caller's collection in a read-only view. Later changes to the source still
            // reach the dialog, but the dialog cannot change the list.
            ClientItemViewModels = new ReadOnlyObservableCollection<ClientItemViewModel>(clientItemViewModels);
            ProductName = productName;
		}
	}
}
