/*
 * Code-behind for a hierarchy-selection dialog shown in a tree grid. OK closes it with
 * DialogResult true. A button in an entity row jumps to that entity's referenced parent: it goes
 * from the button's DataContext record to its view model, looks up the parent's record, then
 * selects it and scrolls it into view. Every item is given the grid's default field layout, so all
 * nesting levels share one layout.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    ///   Interaction logic for SelectQueryHierarchyDialog.xaml
    /// </summary>
    public partial class SelectQueryHierarchyDialog
    {
        public SelectQueryHierarchyDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ReferencedParentEntityLevelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Each guard returns silently, so a click in a row that is not an entity, or has no
            // referenced parent, does nothing.
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            if (!(element.DataContext is DataRecord record))
            {
                return;
            }

            if (!(record.DataItem is SelectQueryHierarchyEntityViewModel hierarchyEntity))
            {
                return;
            }

            if (hierarchyEntity.ReferencedParentEntity == null)
            {
                return;
            }

            DataRecord parentRecord = record.DataPresenter.GetRecordFromDataItem(hierarchyEntity.ReferencedParentEntity, true);
            if (parentRecord != null)
            {
                parentRecord.IsSelected = true;
                record.DataPresenter.BringRecordIntoView(parentRecord);
            }
        }

        private void ElementTreeGrid_AssigningFieldLayoutToItem(object sender, AssigningFieldLayoutToItemEventArgs e)
        {
            if (!(sender is ElementTreeGrid treeGrid))
            {
                return;
            }

            // With no default layout, the grid's own choice stays in place.
            if (treeGrid.DefaultFieldLayout == null)
            {
                return;
            }

            e.FieldLayout = treeGrid.DefaultFieldLayout;
        }
    }
}
