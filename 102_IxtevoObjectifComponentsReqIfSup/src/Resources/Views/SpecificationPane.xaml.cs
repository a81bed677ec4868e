/*
 * Code-behind for a specification pane. It hands its grid to a XamGridAdministrator and styles
 * each column the administrator reports as added.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views
{
    /// <summary>
    /// Interaktionslogik fuer SpecificationPane.xaml
    /// </summary>
    public partial class SpecificationPane : ContentControl
    {
        private XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public SpecificationPane()
        {
            InitializeComponent();
            // The administrator is told that SpecHierarchies is the attribute holding each row's
            // children.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(specificationGridView, false)
                                 {
                                     ChildrenCollectionAttributeNames = new[] { "SpecHierarchies" }
                                 };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // Only the top-level column keyed "name", matched case-insensitively through ToLower,
            // gets a minimum width of 210. For example, a "Name" column at level 1 gets 40 like
            // every other column.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            // Every column is made read-only and resizable, and none can be sorted or summed.
            column.IsReadOnly = true;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }
    }
}
