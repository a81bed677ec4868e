using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectDropOperationDialog.xaml
    /// </summary>
    public partial class SelectDropOperationDialog : Window
    {
        #region fields

        /// <summary>
        /// Last pointer position relative to the window; it is read in OnMouseDown to detect clicks
        /// outside the window.
        /// </summary>
        private Point _mousePositionRelativeToDialog;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDropOperationDialog"/> class.
        /// </summary>
        public SelectDropOperationDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Determines what should happen, when a list box item has been selected. 
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/>.</param>
        private void SelectionListBox_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any left button release inside the list closes with true, even if the click did not
            // change or make a selection.
            DialogResult = true;
        }

        #endregion

        #region helpers

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Keys are handled at window level, so Up and Down move the list selection even when
            // the list itself lacks focus.
            ListBox targetListBox = SelectionListBox;
            switch (e.Key)
            {
                case Key.Escape:
                    this.DialogResult = false;
                    break;
                case Key.Down:
                    // From no selection (index -1), Down gives 0, the first item.
                    SetListBoxSelectedIndex(targetListBox, targetListBox.SelectedIndex + 1);
                    break;
                case Key.Up:
                    // From no selection, Up gives -2, which is clamped to 0.
                    SetListBoxSelectedIndex(targetListBox, targetListBox.SelectedIndex - 1);
                    break;
                case Key.Return:
                    // Return closes only when the model has a drop operation selected; otherwise
                    // it does nothing.
                    if (this.DataContext is SelectDropOperationDialogModel model)
                    {
                        var selectedDropOperation = model.SelectedDropOperation;
                        if (selectedDropOperation != null)
                        {
                            DialogResult = true;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Set the selected index of a given <see cref="ListBox"/>.
        /// </summary>
        /// <param name="targetListBox">The target list box.</param>
        /// <param name="targetIndex">The target selected index.</param>
        private void SetListBoxSelectedIndex(ListBox targetListBox, int targetIndex)
        {
            int index = targetIndex;
            if (targetIndex < 0)
            {
                index = 0;
            }

            // Example: with 3 items, a target of 5 becomes 2. With 0 items the index becomes -1,
            // which clears the selection.
            if (targetIndex > targetListBox.Items.Count - 1)
            {
                index = targetListBox.Items.Count - 1;
            }

            targetListBox.SelectedIndex = index;
            // Layout is updated first so the item container exists before it is looked up for
            // focus.
            targetListBox.UpdateLayout();
            ListBoxItem lbi = (ListBoxItem)targetListBox.ItemContainerGenerator.ContainerFromItem(targetListBox.SelectedItem);
            // ContainerFromItem returns null if no container exists, for example with an empty
            // list, and focus is then skipped.
            lbi?.Focus();
        }

        /// <summary>
        /// Determines what should happen, when the form is focused. 
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/>.</param>
        protected override void OnActivated(EventArgs e)
        {
            // Capturing the subtree routes mouse events from outside the window to this window, so
            // OnMouseDown can see outside clicks.
            base.OnActivated(e);

            // capture mouse input, to determine, if the user has clicked somewhere outside of this window.
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        /// <summary>
        /// Determines what should happen, when the mouse is moved over the form.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/>.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Captured moves outside the window give coordinates below 0 or beyond the actual
            // size.
            this._mousePositionRelativeToDialog = e.GetPosition(this);
        }

        /// <summary>
        /// Determines what should happen, when a mouse button is pressed. 
        /// </summary>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/>.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // A press outside the window bounds cancels the dialog.
            if (this._mousePositionRelativeToDialog.X < 0 ||
                this._mousePositionRelativeToDialog.X > this.ActualWidth ||
                this._mousePositionRelativeToDialog.Y < 0 ||
                this._mousePositionRelativeToDialog.Y > this.ActualHeight)
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Determines what should happen, when the user clicked the <see cref="CloseButton"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/>.</param>
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
