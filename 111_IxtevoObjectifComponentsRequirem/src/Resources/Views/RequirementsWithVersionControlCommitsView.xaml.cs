/*
 * Code-behind for a grid view that shows requirements together with their version control commit
 * files. The constructor binds a grid administrator to the grid so that each added column is
 * configured. It also hooks row initialization so that commit file rows are styled by their status
 * through named resources. When the user resizes columns, the new widths are copied to the
 * matching column view models on the grid's data context.
 */
using System;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    public partial class RequirementsWithVersionControlCommitsView
    {
        #region -----  Private Fields ----
        private XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;
        #endregion -----  Private Fields ----

        #region -----  Constructors  ----
        public RequirementsWithVersionControlCommitsView()
        {
            InitializeComponent();
            // InitializeComponent must run first so that the grid field is already set when the
            // administrator and the row handler are attached.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(RequirementsWithVersionControlCommitsGridView, false);
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
            RequirementsWithVersionControlCommitsGridView.InitializeRow += SetCommitFileRowColor;
        }
        #endregion -----  Constructors  ----

        #region -----  Private Method  ----
        private void SetCommitFileRowColor(object sender, Infragistics.Controls.Grids.InitializeRowEventArgs e)
        {
            // Rows whose data is not a commit file keep the grid's default cell style.
            var commitFile = (e.Row.Data as VersionControlCommitFileViewModel);
            if (commitFile == null)
            {
                return;
            }

            // A status with no matching case leaves the row style unchanged. FindResource throws
            // if the key is missing, and a resource that is not a Style is set as null.
            switch (commitFile.Status)
            {
                case CommitFileStatus.Added:
                    var addedCommitFileStyle = FindResource("FileAddedStyle") as Style;
                    e.Row.CellStyle = addedCommitFileStyle;
                    break;
                case CommitFileStatus.Modified:
                    var modifiedCommitFileStyle = FindResource("FileModifiedStyle") as Style;
                    e.Row.CellStyle = modifiedCommitFileStyle;
                    break;
                case CommitFileStatus.Removed:
                    var removedCommitFileStyle = FindResource("FileRemovedStyle") as Style;
                    e.Row.CellStyle = removedCommitFileStyle;
                    break;
                default:
                    break;
            }
        }
        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // The key is compared case-insensitively. For example, "Name" at level 0 gets a
            // minimum width of 210, while "Name" at level 1 gets 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }
        #endregion -----  Private Method  ----

        private void RequirementsWithVersionControlCommitsGridView_OnColumnResized(object sender, Infragistics.Controls.Grids.ColumnResizedEventArgs e)
        {
            // Any exception, including a null WidthResolved, is discarded, so the grid keeps its
            // resized width even when saving the width fails.
            try
            {              
                var grid = sender as Infragistics.Controls.Grids.XamGrid;
                if (grid == null)
                {
                    return;
                }

                var viewModel = grid.DataContext as RequirementsWithVersionControlCommitsViewModel;
                if (viewModel == null)
                {
                    return;
                }

                foreach (var column in e.Columns)
                {
                    // The loop returns at the first column without a matching key, so any later
                    // columns in the same resize are not saved.
                    var columnViewModel = viewModel.GridColumns.FirstOrDefault(c => c.Key == column.Key);

                    if (columnViewModel == null)
                    {
                        return;
                    }                    
                    columnViewModel.SetColumnWidth(column.WidthResolved.Value);

                }
            }
            catch (System.Exception) { }
        }
    }
}
