/*
 * Tracks drag-and-drop feedback through attached properties set on the drop target controls.
 * Setting InsertionContext to a DragInsertionParams runs OnInsertionContextChanged. That handler
 * first removes the adorners that belong to the previous context, chosen by its drop location. It
 * then finds a container around the new target element and creates either an insertion adorner or
 * a drop-into adorner. All controls share one lazily created instance, which holds the current
 * adorners and target container, so only one piece of drag feedback exists at a time. Changing
 * IsDragHelperEnabled on an ItemsControl clears that control's context, which removes its
 * adorners.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Adorners;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;
using Infragistics.Windows.DataPresenter;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers
{
    /// <summary>
    /// Helps inserting action indicators (adorners) and position elements to be inserted using drag and drop.
    /// </summary>
    public class DragDropHelper : UIElement
    {
        /// <summary>
        /// Detached and cleared every time a non-null insertion context is replaced.
        /// </summary>
        private ViewDragAdorner _draggedAdorner;

        /// <summary>
        /// Set to true before every adorner creation; it is never set to anything else here.
        /// </summary>
        private bool _hasVerticalOrientation;
        /// <summary>
        /// True only for TreeViewDropLocation.Over. Under and OnItem leave it false.
        /// </summary>
        private bool _isInFirstHalf;
        private ViewInsertionAdorner _insertionAdorner;
        private ViewDropIntoAdorner _dropIntoAdorner;
        /// <summary>
        /// Chosen on each new context. Removal runs before this field is replaced, so
        /// RemoveInsertionAdorner still resets IsDragDrop on the previous container.
        /// </summary>
        private FrameworkElement _targetItemContainer;

        private static DragDropHelper _instance;
        /// <summary>
        /// Lazily created on first use and then reused by every static handler.
        /// </summary>
        private static DragDropHelper Instance
        {
            get { return _instance ?? (_instance = new DragDropHelper()); }
        }

        #region IsDragHelperEnabled Property
        public static readonly DependencyProperty IsDragHelperEnabledProperty =
            DependencyProperty.RegisterAttached("IsDragHelperEnabled", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, OnIsDragHelperEnabledChanged));

        public static bool GetIsDragHelperEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragHelperEnabledProperty);
        }

        public static void SetIsDragHelperEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragHelperEnabledProperty, value);
        }

        private static void OnIsDragHelperEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ItemsControl instances react; on any other element, setting the property has no
            // effect.
            if (!(d is ItemsControl dragHelperEnabledControl))
            {
                return;
            }

            if (e.NewValue != e.OldValue)
            {
                // Clearing the context triggers OnInsertionContextChanged with a null new value,
                // which removes any adorners still present.
                SetInsertionContext(dragHelperEnabledControl, null);
            }
        }

        #endregion

        #region InsertionContext Property
        public static readonly DependencyProperty InsertionContextProperty =
            DependencyProperty.RegisterAttached("InsertionContext", typeof(DragInsertionParams), typeof(DragDropHelper), new UIPropertyMetadata(null, OnInsertionContextChanged));

        public static DragInsertionParams GetInsertionContext(DependencyObject obj)
        {
            return (DragInsertionParams)obj.GetValue(InsertionContextProperty);
        }

        public static void SetInsertionContext(DependencyObject obj, DragInsertionParams value)
        {
            obj.SetValue(InsertionContextProperty, value); 
        }
        #endregion
        #region DraggedItemTemplateProperty
        /// <summary>
        /// Plain attached storage with no change callback; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty DraggedItemTemplateProperty =
            DependencyProperty.RegisterAttached("DraggedItemTemplate", typeof(DataTemplate), typeof(DragDropHelper), new UIPropertyMetadata(null));

        public static DataTemplate GetDraggedItemTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DraggedItemTemplateProperty);
        }

        public static void SetDraggedItemTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DraggedItemTemplateProperty, value);
        }
        #endregion
        #region IsDragDropProperty
        /// <summary>
        /// Set to true on the target container while an insertion adorner exists, and back to false
        /// when that adorner is removed.
        /// </summary>
        public static readonly DependencyProperty IsDragDropProperty =
                   DependencyProperty.RegisterAttached("IsDragDrop", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false));

        public static bool GetIsDragDrop(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragDropProperty);
        }

        public static void SetIsDragDrop(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragDropProperty, value);
        }
        #endregion


        /// <summary>
        /// Takes a tear-down-then-build approach: the old value's adorners go first, then the new
        /// value's adorners are created. If both values are non-null, the second step overwrites
        /// the old container.
        /// </summary>
        private static void OnInsertionContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;

            //Remove old adorner
            if (e.OldValue != null)
            {
                Instance.RemoveDraggedAdorner();

                // The old location decides which adorner to detach. Over, Under and OnItem share
                // the insertion adorner, and On uses the drop-into adorner.
                if (e.OldValue is DragInsertionParams dragInsertionParams)
                {
                    switch ((TreeViewDropLocation)dragInsertionParams.PotentialDropLocation)
                    {
                        case TreeViewDropLocation.Over:
                        case TreeViewDropLocation.Under:
                            Instance.RemoveInsertionAdorner();
                            break;
                        case TreeViewDropLocation.On:
                            Instance.RemoveDropIntoAdorner();
                            break;
                        case TreeViewDropLocation.OnItem: // Use before or after adorner for now                             
                            Instance.RemoveInsertionAdorner();                       
                            break;
                        default:
                            break;
                    }
                }
            }

            if (e.NewValue != null)
            {
                DragInsertionParams dragInsertionParams = e.NewValue as DragInsertionParams;

                //if target is a cell, then set targetElement to surrounding DataGridRow
                if ((d.GetType().FullName == "DlhSoft.Windows.Controls.DataTreeGrid") && (dragInsertionParams != null))
                {
                    // A cell inside that grid is swapped for its enclosing DataGridRow, so the
                    // whole row becomes the target. The grid is matched by its full type name as a
                    // string rather than by a type check.
                    var datagridRow = UiHelper.TryFindParent<DataGridRow>(dragInsertionParams.TargetElement as FrameworkElement);
                    if (datagridRow != null)
                    {
                        dragInsertionParams.TargetElement = datagridRow;
                    }

                }



                // Direct cast: the target element must be a FrameworkElement.
                var targetElement = (FrameworkElement)dragInsertionParams.TargetElement;

                //Search for a possible parent
                Instance._targetItemContainer = UiHelper.TryFindParent<TreeViewItem>(targetElement);

                // Ancestors are searched in a fixed order and the first match wins: TreeViewItem,
                // ListBoxItem, CellsPanel, ListView, ListBox, DataRecordPresenter, then TextBox
                // and ContentPresenter, and finally the target element itself.
                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<ListBoxItem>(targetElement);
                }

                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<CellsPanel>(targetElement);
                }

                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<ListView>(targetElement);
                }

                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<ListBox>(targetElement);
                }
                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<DataRecordPresenter>(targetElement);
                }
                // A DataGridRow target skips the TextBox and ContentPresenter lookups. If none of
                // the earlier containers is found, the row itself becomes the container.
                if (Instance._targetItemContainer == null && !(targetElement is DataGridRow))
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<TextBox>(targetElement);
                }
                if (Instance._targetItemContainer == null && !(targetElement is DataGridRow))
                {
                    Instance._targetItemContainer = UiHelper.TryFindParent<ContentPresenter>(targetElement);
                }
                if (Instance._targetItemContainer == null)
                {
                    Instance._targetItemContainer = targetElement;
                }

                Instance._hasVerticalOrientation = true;
                // For example, a context with location Under gives false, and the insertion
                // adorner receives isInFirstHalf = false.
                Instance._isInFirstHalf = (TreeViewDropLocation)dragInsertionParams.PotentialDropLocation == TreeViewDropLocation.Over;

                // Locations outside the four handled cases create no adorner.
                switch ((TreeViewDropLocation)dragInsertionParams.PotentialDropLocation)
                {
                    case TreeViewDropLocation.Over:
                    case TreeViewDropLocation.Under:
                        Instance.CreateInsertionAdorner();
                        break;
                    case TreeViewDropLocation.On:
                        Instance.CreateDropIntoAdorner();
                        break;
                    case TreeViewDropLocation.OnItem:  // Use before or after adorner for now                       
                        Instance.CreateInsertionAdorner();
                        break;
                    default:
                        break;
                }
            }
        }



        /// <summary>
        /// Safe to call repeatedly because the field is nulled after Detach.
        /// </summary>
        private void RemoveDraggedAdorner()
        {
            if (_draggedAdorner != null)
            {
                _draggedAdorner.Detach();
                _draggedAdorner = null;
            }
        }

        /// <summary>
        /// Does nothing when there is no container. Otherwise it marks the container with
        /// IsDragDrop = true and builds the adorner on the container's adorner layer, using the
        /// current orientation and half flags.
        /// </summary>
        private void CreateInsertionAdorner()
        {
            if (_targetItemContainer != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(_targetItemContainer);
                SetIsDragDrop(_targetItemContainer, true);
                _insertionAdorner = new ViewInsertionAdorner(_hasVerticalOrientation, _isInFirstHalf, _targetItemContainer, layer);
            }
        }

        /// <summary>
        /// Resets IsDragDrop only if an insertion adorner exists, then detaches it and clears the
        /// field.
        /// </summary>
        private void RemoveInsertionAdorner()
        {
            if (_insertionAdorner != null)
            {
                if (_targetItemContainer != null)
                {
                    SetIsDragDrop(_targetItemContainer, false);
                }
                _insertionAdorner.Detach();
                _insertionAdorner = null;
            }
        }
        
        /// <summary>
        /// Unlike CreateInsertionAdorner, this does not set IsDragDrop on the container.
        /// </summary>
        private void CreateDropIntoAdorner()
        {
            if (_targetItemContainer != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(_targetItemContainer);
                _dropIntoAdorner = new ViewDropIntoAdorner(_targetItemContainer, layer);
            }
        }

        /// <summary>
        /// Nulling the field after Detach makes a repeated removal a no-op.
        /// </summary>
        private void RemoveDropIntoAdorner()
        {
            if (_dropIntoAdorner != null)
            {
                _dropIntoAdorner.Detach();
                _dropIntoAdorner = null;
            }
        }

    }
}
