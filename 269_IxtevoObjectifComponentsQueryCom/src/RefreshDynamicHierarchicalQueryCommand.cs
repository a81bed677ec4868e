/*
 * Defines a routed command that reloads a dynamic hierarchical query grid. The static constructor
 * creates the single command instance and registers a class binding for all FrameworkElements.
 * Executed and CanExecute therefore run for any element that raises the command. Executed only
 * acts when the sender is a DynamicHierarchicalQueryGridView whose DataContext is its view model.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
    public class RefreshDynamicHierarchicalQueryCommand : RoutedUICommand
    {
        static readonly RoutedUICommand _refreshDynamicHierarchicalQueryCommand;

        public static RoutedUICommand Instance
        {
            get { return _refreshDynamicHierarchicalQueryCommand; }
        }

        static RefreshDynamicHierarchicalQueryCommand()
        {
            _refreshDynamicHierarchicalQueryCommand = new RoutedUICommand("RefreshDynamicHierarchicalQuery",
                "RefreshDynamicHierarchicalQuery", typeof(RefreshHierarchicalQueryCommand));
            // The binding is registered when the static constructor runs, which happens on first
            // access to a static member of this type, such as reading Instance.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
                new CommandBinding(_refreshDynamicHierarchicalQueryCommand, Executed, CanExecute));
        }

        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (sender is DynamicHierarchicalQueryGridView dynamicgridView &&
                    dynamicgridView.DataContext is DynamicHierarchicalQueryGridViewModel dynamicQueryViewModel)
                {
                    // Refreshes the view model together with its loaded children asynchronously; a
                    // failure here is reported through ErrorProvider.AddError.
                    ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { dynamicQueryViewModel }, executeAsync: true);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
