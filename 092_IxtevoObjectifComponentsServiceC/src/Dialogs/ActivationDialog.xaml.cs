/*
 * Each button handler builds a fresh licence command and hands it to Run, which passes in the
 * ActivationViewModel taken from DataContext. Run shows the wait cursor for the whole call and
 * restores the previous override cursor in a finally block, so the cursor comes back even when a
 * command throws. The bool the command returns is ignored.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs
{
	/// <summary>
	/// Interaction logic for ActivationDialog.xaml: each button runs its licence command against the
	/// ActivationViewModel set as DataContext, which shows the outcome.
	/// </summary>
	public partial class ActivationDialog
	{
		public ActivationDialog()
		{
			InitializeComponent();
		}

		private void OnActivateLicense(object sender, RoutedEventArgs e)
		{
			Run(viewModel => new ActivationViewModelActivateLicenseCommand().Execute(viewModel));
		}

		private void OnActivateTrialLicense(object sender, RoutedEventArgs e)
		{
			Run(viewModel => new ActivationViewModelActivateTrialLicenseCommand().Execute(viewModel));
		}

		private void OnUpdateLicenseContainer(object sender, RoutedEventArgs e)
		{
			Run(viewModel => new ActivationViewModelUpdateLicenseContainerCommand().Execute(viewModel));
		}

		private void OnDeactivateLicense(object sender, RoutedEventArgs e)
		{
			Run(viewModel => new ActivationViewModelDeactivateLicenseCommand().Execute(viewModel));
		}

		private void Run(Func<ActivationViewModel, bool> command)
		{
			var cursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// The cast throws when DataContext is not an ActivationViewModel. The cursor is
				// still restored.
				command((ActivationViewModel)DataContext);
			}
			finally
			{
				Mouse.OverrideCursor = cursor;
			}
		}
	}
}
