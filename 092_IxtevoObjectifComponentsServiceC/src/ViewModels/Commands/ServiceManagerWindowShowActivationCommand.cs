/*
 * Opens the activation dialog modally with a fresh ActivationViewModel as its DataContext. The
 * given window becomes its owner only when one is supplied, and the method returns true whatever
 * the dialog result.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	public class ServiceManagerWindowShowActivationCommand
	{
		public bool Execute(Window owner, ServiceManagerWindowModel contextViewModel)
		{
			var activationDialog = new ActivationDialog();
			var activationDialogViewModel = new ActivationViewModel();
			activationDialog.DataContext = activationDialogViewModel;

			if (owner != null)
				activationDialog.Owner = owner;
			activationDialog.ShowDialog();

			return true;
		}
	}
}
