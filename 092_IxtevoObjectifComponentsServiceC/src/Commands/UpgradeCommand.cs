/*
 * Defines a routed command that launches DatabaseUpgrader.exe from the application's base
 * directory without waiting for it, and shows any start error in a message box.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class UpgradeCommand
	{
		private static readonly RoutedUICommand _upgradeCommand;

		public static RoutedUICommand Instance
		{
			get
			{
				return _upgradeCommand;
			}
		}

		static UpgradeCommand()
		{
			_upgradeCommand = new RoutedUICommand("Upgrade", "Upgrade", typeof (UpgradeCommand));
			// Registered at class level on FrameworkElement and always enabled, so any element can
			// trigger the upgrade.
			CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
			                                           new CommandBinding(_upgradeCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
            try
            {
                // ApplicationBase is the directory the application domain loads from, so the
                // upgrader is looked for next to this executable. A missing file makes
                // Process.Start throw, and the catch shows that error.
                var path = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "DatabaseUpgrader.exe");
                Process.Start(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
		}
	}
}
