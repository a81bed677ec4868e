/*
 * When the panel loads, works out its use case dialog model and runs the accumulated planned
 * workload query for it in a background task, logging any failure.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    public partial class UseCaseContent
    {
        public UseCaseContent()
        {
            InitializeComponent();
        }

        private void DockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as DockPanel;
            if (element is null)
            {
                return;
            }

            // A node dialog model stands in for its SemanticElement; any other DataContext must be
            // a UseCaseDialogModel, or the cast throws.
            var dialog = element.DataContext is UseCaseNodeDialogModel elementModel
                                 ? elementModel.SemanticElement
                                 : (UseCaseDialogModel)element.DataContext;
            var queryCmd = new UseCaseDialogQueryAccumulatedPlannedWorkloadCommand();
            // The task is started but never awaited, so the Loaded handler returns at once while
            // the query runs.
            var task = new Task(() =>
                                {
                                    try
                                    {
                                        queryCmd.Execute(dialog, null);
                                    }
                                    catch (Exception exception)
                                    {
                                        // The error is recorded before the rethrow; the rethrow
                                        // only faults the task, because nothing here observes it.
                                        ErrorProvider.Instance.AddError(exception);
                                        throw;
                                    }
                                });
            task.Start();
        }
    }
}
