/*
 * A single routed UI command whose static constructor registers a class-wide binding on
 * FrameworkElement. Executing it refreshes the HierarchicalQueryGridViewModel behind a
 * HierarchicalQueryGridView, including all loaded children.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views;
using System;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	public class RefreshHierarchicalQueryCommand : RoutedUICommand
	{
		public static RoutedUICommand Instance
		{
			get { return _refreshHierarchicalQueryCommand; }
		}

		private static readonly RoutedUICommand _refreshHierarchicalQueryCommand;

		/// <summary>
		/// Runs once, before the first use of the type such as reading Instance, so the class
		/// binding exists by the time the command is used.
		/// </summary>
		static RefreshHierarchicalQueryCommand()
		{
			_refreshHierarchicalQueryCommand = new RoutedUICommand("RefreshHierarchicalQuery", "RefreshHierarchicalQuery",
					typeof(RefreshHierarchicalQueryCommand));

			// Any FrameworkElement can receive the command, but Executed only acts when the sender
			// is a HierarchicalQueryGridView.
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(
				_refreshHierarchicalQueryCommand, Executed, CanExecute));
		}

		public static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var view = sender as HierarchicalQueryGridView;
				if (view == null)
				{
					return;
				}

				var viewModel = view.DataContext as HierarchicalQueryGridViewModel;
				if (viewModel == null)
				{
					return;
				}

                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { viewModel }, true);
			}
			catch (Exception exception)
			{
				// Refresh failures are reported to ErrorProvider and not rethrown.
				ErrorProvider.Instance.AddError(exception);
			}
		}

		public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The command is always enabled, even where Executed will do nothing.
			e.CanExecute = true;
		}
	}
}
