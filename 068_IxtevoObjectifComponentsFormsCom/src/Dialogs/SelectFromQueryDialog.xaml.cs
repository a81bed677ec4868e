/*
 * Code-behind for a dialog that lists query results in a XamDataGrid and lets the user pick one or
 * more rows. Row selection is kept in step with each row view model's IsSelected in both
 * directions: records take the model's value when they are initialized, and the models take the
 * grid's value whenever the grid selection changes. OK closes the dialog only when the model
 * reports at least one selected child. Set-back clears the selection and also closes. Cells are
 * read-only except for the filter row, and Ctrl+A selects every row through the view models.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
   using Infragistics.Windows.Controls;
   using Infragistics.Windows.DataPresenter;
   using Infragistics.Windows.DataPresenter.Events;
   using Infragistics.Windows.Editors;
   using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
   using Ixtevo.RiaFramework.RiaViewModel;
   using System.Linq;
   using System.Windows;
   using System.Windows.Input;
   using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
   using Ixtevo.Objectif.Components.QueryComponent.QueryXaml;

   /// <summary>
   /// Interaction logic for SelectFromQueryDialog.xaml
   /// </summary>
   public partial class SelectFromQueryDialog
   {
      /// <summary>
      /// This is a direct cast, so a DataContext of another type throws InvalidCastException. Only
      /// Window_KeyDown checks the result for null.
      /// </summary>
      private SelectFromQueryDialogModel DialogModel
      {
         get
         {
            return (SelectFromQueryDialogModel)this.DataContext;
         }
      }

      public SelectFromQueryDialog ()
      {
         this.InitializeComponent ();
      }

      private void QueryDataGrid_Loaded ( object sender , RoutedEventArgs e )
      {
         XamDataGrid dataGrid = sender as XamDataGrid;
         if ( dataGrid == null )
         {
            return;
         }

         // Extended selection is used only when IsMultiSelection is true; in every other case the
         // grid allows a single record.
         dataGrid.FieldLayoutSettings.SelectionTypeRecord = this.DialogModel.IsMultiSelection == true ? SelectionType.Extended : SelectionType.Single;

         // Field layouts are built from the model's query grid view columns, and the filter bar is
         // turned on so rows can be narrowed down.
         QueryGridViewLoader.SetAttachedFieldLayouts ( dataGrid , DialogModel.QueryGridView.Columns );
         dataGrid.SetIsFilterBarVisible ( true );
      }

      private void OnOk ( object sender , RoutedEventArgs e )
      {
         var selectedChildren = DialogModel.GetSelectedChildren ( true );
         if ( selectedChildren != null && selectedChildren.Any () == true )
         {
            this.DialogResult = true;
         }
         else
         {
            // A localized text that starts with "@" is replaced by the English default. When
            // nothing is selected, the message box appears and the dialog stays open.
            string noSelectedElementMessage = LocalizationService.Localize ( "SelectElementDialog_NoSelectedElement" );
            if ( noSelectedElementMessage.StartsWith ( "@" ) == true )
            {
               noSelectedElementMessage = "Please select an element.";
            }
            MessageBox.Show ( noSelectedElementMessage );
         }
      }

      private void SetBackButton_Click ( object sender , RoutedEventArgs e )
      {
         // The selection is reset before closing, so the caller receives a true result with
         // nothing selected.
         this.DialogModel.ResetSelection ();
         this.DialogResult = true;
      }

      private void QueryDataGrid_SelectedItemsChanged ( object sender , SelectedItemsChangedEventArgs e )
      {
         this.DialogModel.ForceValidityCheck ();
      }

      private void QueryDataGrid_InitializeRecord ( object sender , InitializeRecordEventArgs e )
      {
         DataRecord record = e.Record as DataRecord;
         if ( record == null )
         {
            return;
         }

         ViewModel rowViewModel = record.DataItem as ViewModel;
         if ( rowViewModel == null )
         {
            return;
         }

         // The record takes its selection from the view model, and the active record follows that
         // state.
         record.IsSelected = rowViewModel.IsSelected;
         record.IsActive = record.IsSelected;
      }

      /// <summary>
      /// First clears IsSelected on the records currently selected, then sets it on the incoming
      /// selection. Because of this order, a record that is in both sets ends up selected. Records
      /// that are not data records, or whose item is not a ViewModel, are skipped.
      /// </summary>
      private void QueryDataGrid_SelectedItemsChanging ( object sender , SelectedItemsChangingEventArgs e )
      {
         XamDataGrid xamDataGrid = sender as XamDataGrid;
         if ( xamDataGrid == null )
         {
            return;
         }

         foreach ( Record r in xamDataGrid.SelectedItems.Records )
         {
            if ( r.IsDataRecord == true )
            {
               ViewModel viewModel = ( ( DataRecord )r ).DataItem as ViewModel;
               if ( viewModel != null )
               {
                  viewModel.IsSelected = false;
               }
            }
         }

         foreach ( Record r in e.NewSelection.Records )
         {
            if ( r.IsDataRecord == true )
            {
               ViewModel viewModel = ( ( DataRecord )r ).DataItem as ViewModel;
               if ( viewModel != null )
               {
                  viewModel.IsSelected = true;
               }
            }
         }
      }

      private void QueryDataGrid_EditModeStarting ( object sender , EditModeStartingEventArgs e )
      {
         if ( e.Cell is FilterCell )
         {
            return;
         }

         // Cancel edit mode, except when in the filter row.
         e.Cancel = true;
         e.Handled = true;
      }

      /// <summary>
      /// Only Ctrl+A with no other modifier is handled, so Ctrl+Shift+A is ignored.
      /// </summary>
      private void Window_KeyDown ( object sender , KeyEventArgs e )
      {
         if ( this.QueryDataGrid == null || this.DialogModel == null || this.DialogModel.QueryGridView == null )
         {
            return;
         }

         if ( Keyboard.Modifiers != ModifierKeys.Control || e.Key != Key.A )
         {
            return;
         }

         // Selection is set on the row view models rather than on grid records. Each row is cast
         // to RowViewModel by the foreach.
         foreach ( RowViewModel rowViewModel in this.DialogModel.QueryGridView.Rows )
         {
            rowViewModel.IsSelected = true;
         }

         // Marking the key event handled keeps later handlers from processing Ctrl+A again.
         e.Handled = true;
      }
   }
}
