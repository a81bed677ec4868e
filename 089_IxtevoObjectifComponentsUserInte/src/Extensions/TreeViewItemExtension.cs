using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Provides a boolean attached property to control if a TreeViewItem is in Edit Mode or not.
    /// </summary>
    public class TreeViewItemExtension : DependencyObject
    {
        /// <summary>
        /// Registers the attached property IsInEditMode.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.RegisterAttached(
                "IsInEditMode",
                typeof (bool),
                typeof (TreeViewItemExtension),
                new UIPropertyMetadata(false, OnIsInEditModeChanged));

        /// <summary>
        /// Returns true if TreeViewItem is in edit mode
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <returns>True if obj is in edit mode; otherwise false.</returns>
        public static bool GetIsInEditMode(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsInEditModeProperty);
        }

        /// <summary>
        /// Sets IsInEditMode
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <param name="value">True if IsInEditMode; otherwise false.</param>
        public static void SetIsInEditMode(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInEditModeProperty, value);
        }

        /// <summary>
        /// Subscribes to focus loss while the item is in edit mode and unsubscribes when it leaves
        /// it, so each edit session has exactly one handler.
        /// </summary>
        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as TreeViewItem;
            if (item == null)
            {
                return;
            }

            // Items that are not inside a TreeView are ignored, so no rename handler is ever
            // attached to them.
            if (UiHelper.TryFindParent<TreeView>(item) == null)
            {
                return;
            }

            if (((bool)e.NewValue))
            {
                item.LostKeyboardFocus += OnTreeViewItemLostFocus;
            }
            else
            {
                item.LostKeyboardFocus -= OnTreeViewItemLostFocus;
            }
        }

        private static void OnTreeViewItemLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A parent TreeViewItem is a TreeViewItem
            if (e.Source is TreeViewItem)
            {
                return;
            }

            var item = sender as TreeViewItem;
            if (item == null)
            {
                return;
            }

            var viewModelItem = item.Header as ViewModel;
            if (viewModelItem == null)
            {
                return;
            }

            try
            {
                // Without a TextBox in the item's visual tree there is nothing to rename, and the
                // item simply leaves edit mode.
                var textBox = UiHelper.FindVisualChild<TextBox>(item);

                if (textBox != null)
                {
                    var renameElementViewModel = new RenameElementViewModel();
                    renameElementViewModel.Init(viewModelItem.EntityId, viewModelItem.OwnerEntityId);
                    renameElementViewModel.ElementName = textBox.Text;
                    
                    // An invalid name is reported through the error provider and the rename
                    // service is not called.
                    if (!renameElementViewModel.IsValid)
                    {
                        throw new Exception(LocalizationService.Localize("RenameElement_Exception_EnterValidName"));
                    }

                    // The header view model is passed as the target, with the new name carried by
                    // the rename view model.
                    ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenameElementService",
                        "RenameElement",
                        (ViewModel) item.Header,
                        renameElementViewModel);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // Edit mode always ends, even on failure, which also removes this handler through
                // the change callback.
                item.SetValue(IsInEditModeProperty, false);
            }
        }

        /// <summary>
        /// Registers the attached property IsSelectable.
        /// </summary>
        public static readonly DependencyProperty IsSelectableProperty =
            DependencyProperty.RegisterAttached(
                "IsSelectable",
                typeof (bool),
                typeof (TreeViewItemExtension),
                new UIPropertyMetadata(true, OnIsSelectableChanged));

        /// <summary>
        /// Returns true if the target TreeViewItem is selectable (true is the default value).
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <returns>True if item is selectable; otherwise false.</returns>
        public static bool GetIsSelectable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectableProperty);
        }

        /// <summary>
        /// Sets is selectable.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <param name="value">True if IsSelectable; otherwise false.</param>
        public static void SetIsSelectable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectableProperty, value);
        }

        /// <summary>
        /// If the e.NewValue is false, we deselect the target if it was previously selected.
        /// </summary>
        /// <param name="d"> target object </param>
        /// <param name="e"> new value is true or false (e.NewValue) </param>
        private static void OnIsSelectableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as TreeViewItem;
            if (item == null)
            {
                return;
            }

            // Only a true-to-false change installs the handler; setting false again raises no
            // callback.
            if (!(bool)e.NewValue && (bool)e.OldValue)
            {
                // Remove multiple subscriptions
                item.Selected -= treeViewItem_Selected;
                item.Selected += treeViewItem_Selected;

                // Clear the binding
                BindingOperations.ClearBinding(item, TreeViewItem.IsSelectedProperty);
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                    ((ViewModel)item.DataContext).IsSelected = false;
                }
            }
            else if ((bool)e.NewValue && !(bool)e.OldValue)
            {
                // Remove "Selected" event subscription
                item.Selected -= treeViewItem_Selected;
            }
        }

        /// <summary>
        /// Cancels any selection at once, keeping an unselectable item and its view model
        /// deselected.
        /// </summary>
        private static void treeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            if (item == null)
            {
                return;
            }

            item.IsSelected = false;
            ((ViewModel)item.DataContext).IsSelected = false;
        }
    }
}
