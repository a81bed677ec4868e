/*
 * Modal window that lists client items from a ClientSelectionDialogModel and records the user's
 * choice back into that same model. Show presets Result to Cancel, so closing the window any other
 * way reports false. OnOpen sets the model flags and Result to OK, and only then closes.
 */
using System.CodeDom.Compiler;
using System.Windows;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.ViewModels;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.Dialogs
{
	public partial class ClientSelectionDialog : Window
	{
		public MessageBoxResult Result
		{
			get;
			set;
		}
		
		public ClientSelectionDialog()
		{
            InitializeComponent();
			// Brings the new window to the foreground right after construction.
			Activate();
		}

        public static bool Show(ClientSelectionDialogModel clientSelectionDialogModel)
		{
			ClientSelectionDialog dlg = new ClientSelectionDialog {DataContext = clientSelectionDialogModel, Result = MessageBoxResult.Cancel};
			dlg.ShowDialog();
			return (dlg.Result != MessageBoxResult.Cancel);
		}

		private void OnOpen(object sender, RoutedEventArgs e)
		{
            // The sender's DataContext is the clicked list item, and the dialog's DataContext is
            // the model.
            FrameworkElement selectedItem = sender as FrameworkElement;
            if (selectedItem == null)
                return;

            ClientItemViewModel ci = selectedItem.DataContext as ClientItemViewModel;
            if (ci == null)
            {
                return;
            }

            ClientSelectionDialogModel clientSelectionDialogModelModel = DataContext as ClientSelectionDialogModel;

            // An item with no channel means a new client should be started. Otherwise the chosen
            // item is stored so the caller can reuse its open channel.
            if (ci.LinkConnectorChannel == null)
            {
                clientSelectionDialogModelModel.OpenNewClient = true;
            }
            else
            {
                clientSelectionDialogModelModel.SelectedClientItemViewModel = ci;
                clientSelectionDialogModelModel.OpenInOpendClient = true;
            }

            Result = MessageBoxResult.OK;
            Close();
		}
	}
}
