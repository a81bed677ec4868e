/*
 * Supplies drag-and-drop parameters for an Infragistics XamDataGrid. On mouse move it gathers the
 * distinct view models behind the selected data records as the dragged items. On drop it finds the
 * target view model by trying, in turn, the originating element's data context, a DataRecord
 * context, and the enclosing record cell area.
 */
using Infragistics.Windows.DataPresenter;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class XamDataGridDragDropAdapter : ExtendableDragDropAdapter
    {
        protected override BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            var evtArgs = (ViewMouseMoveEventParams)base.CreateMouseMoveParams(sender, e);
            DataPresenterBase dataPresenter = null;
            // OriginalSource is checked first; Source is used only when the original source is not
            // itself a DataPresenterBase.
            if (e.OriginalSource is DataPresenterBase)
                dataPresenter = (DataPresenterBase)e.OriginalSource;
            else if (e.Source is DataPresenterBase)
                dataPresenter = (DataPresenterBase)e.Source;
            if (dataPresenter != null)
            {
                var selectedRecords = dataPresenter.SelectedItems.Records.OfType<DataRecord>();
                var viewModels = new List<ViewModel>();
                // A view model reached through several records is added only once.
                foreach (var node in selectedRecords.Select(record => record.DataItem).OfType<ViewModel>())
                {
                    if (!viewModels.Contains(node))
                        viewModels.Add(node);
                }
                evtArgs.DragViewModels = viewModels;
            }
            return evtArgs;
        }
        protected override ViewModel GetTargetViewModel(RoutedEventArgs e)
        {
            // OriginalSource is the innermost element that raised the event, e.g. something inside
            // a cell, rather than the grid.
            var fw = e.OriginalSource as FrameworkElement;
            if (fw == null)
                return null;
            ViewModel res = fw.DataContext as ViewModel;
            if (res != null)
                return res;
            // A cell element's context can be the DataRecord instead of the item, so the record's
            // DataItem is unwrapped.
            var recordContext = fw.DataContext as DataRecord;
            if (recordContext == null)
            {
                // When the context is neither, the nearest DataRecordCellArea ancestor supplies
                // the record; no such ancestor, or no record on it, gives null.
                var treeNode = fw.TryFindParent<DataRecordCellArea>();
                if (treeNode != null)
                    recordContext = treeNode.DataContext as DataRecord;
                if (recordContext == null)
                    return null;
            }
            return recordContext.DataItem as ViewModel;
        }
    }
}
