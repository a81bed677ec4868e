/*
 * Code-behind for an earned-value tree-map pane that turns mouse presses on chart nodes into
 * selection and project opening. Any press on a node's element makes that node the selected item
 * of its chart pane. A double press then looks up an open-project command by full name among the
 * node's generic commands and runs it. Exceptions in either step are handed to the shared error
 * provider instead of escaping the handler.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
	public partial class EarnedValueTreeMapChartPane : ContentPaneContainer
	{
		public EarnedValueTreeMapChartPane()
		{
			this.InitializeComponent();
		}

	    private void EarnedValueChartNodeBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	    {
	        try
	        {
                var border = sender as FrameworkElement;
	            if (border == null)
	            {
	                return;
	            }

	            // The node comes from the clicked element's data context; a node without a
	            // back-reference to its chart pane cannot be selected, so the press is ignored.
	            var nodeModel = border.DataContext as EarnedValueTreeMapChartNodeViewModel;
	            if (nodeModel ==null || nodeModel.ChartPane == null)
	            {
	                return;
	            }

	            nodeModel.ChartPane.SelectedItem = nodeModel;

                // The first press of a double click has already selected the node, so the second
                // press (ClickCount 2) only needs to open it.
                if (e.ClickCount == 2)
                {
                    ExecuteOpenProjectCommand(nodeModel);
                }
	        }
	        catch (Exception ex)
	        {
	            ErrorProvider.Instance.AddError(ex);
	        }
	    }

	    private void ExecuteOpenProjectCommand(EarnedValueTreeMapChartNodeViewModel nodeModel)
	    {
	        try
	        {
	            var openCommandFullName = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectCommandsOpenProjectCommand";
	            // The match is an exact, case-sensitive string comparison on the command name; if
	            // no command matches, the double click does nothing beyond selecting the node.
	            var command = nodeModel.GenericCommands.FirstOrDefault(viewModelCommand => viewModelCommand.Name.Equals(openCommandFullName));
	            if (command == null)
	            {
	                return;
	            }

	            // Commands that implement IAsyncViewModelCommand are started with BeginExecute;
	            // all others run synchronously through Execute.
	            var asyncCommand = command as IAsyncViewModelCommand;
	            if (asyncCommand != null)
	            {
	                asyncCommand.BeginExecute(nodeModel, this);
	            }
	            else
	            {
	                command.Execute(nodeModel, this, false);
	            }
	        }
	        catch (Exception ex)
	        {
	            ErrorProvider.Instance.AddError(ex);
	        }
        }
	}
}
