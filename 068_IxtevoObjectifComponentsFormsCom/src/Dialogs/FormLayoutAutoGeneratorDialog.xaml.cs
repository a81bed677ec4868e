/*
 * Code-behind for a dialog bound to a FormLayoutAutoGeneratorDialogModel, where the user ticks
 * joins, properties and pseudo properties in a tree. On OK it walks the model's join tree and
 * writes the ticked items into the model's SelectedJoins, SelectedProperties and
 * SelectedPseudoProperties, then closes with a true result. Tree selection changes and the filter
 * toggle both end with ForceValidityCheck, so the model re-evaluates after its selection state
 * changes. In the generate-controls context, tree records for properties that have no suggested
 * control type are disabled as they are initialized. Each handler does nothing when the
 * DataContext is not this model type.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
   using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows;
   using Infragistics.Windows.DataPresenter.Events;
   using Ixtevo.RiaFramework.RiaViewModel;

   /// <summary>
   /// Interaction logic for FormLayoutAutoGeneratorDialog.xaml
   /// </summary>
   public partial class FormLayoutAutoGeneratorDialog
   {
      public FormLayoutAutoGeneratorDialog ()
      {
         InitializeComponent ();
      }

      /// <summary>
      /// When the DataContext is not the expected model, this returns without setting DialogResult,
      /// so the dialog stays open.
      /// </summary>
      private void OnOk ( object sender , RoutedEventArgs e )
      {
         FormLayoutAutoGeneratorDialogModel dialogModel = this.DataContext as FormLayoutAutoGeneratorDialogModel;
         if ( dialogModel == null )
         {
            return;
         }

         dialogModel.SelectedJoins = this.GetSelectedJoins ( dialogModel ).ToList ();
         dialogModel.SelectedProperties = this.GetSelectedProperties ( dialogModel );
         // ToList runs the lazy iterator now, so the model keeps a snapshot of the current
         // IsSelected values instead of a query that is re-evaluated later.
         dialogModel.SelectedPseudoProperties = this.GetSelectedPseudoProperties ( dialogModel ).ToList ();

         this.DialogResult = true;
      }

      /// <summary>
      /// Returns the selected root properties first, then the selected properties of every join,
      /// depth first. For example, with root P1 selected and join J1 holding selected P2 plus a
      /// nested join J2 holding selected P3, the result is [P1, P2, P3]. A join's own IsSelected
      /// does not gate this, so properties under an unselected join are still collected.
      /// </summary>
      private List<FormPropertyViewModel> GetSelectedProperties ( FormLayoutAutoGeneratorDialogModel dialogModel )
      {
         List<FormPropertyViewModel> selectedProperties = new List<FormPropertyViewModel> ();

         foreach ( FormPropertyViewModel property in dialogModel.FormProperties.Where ( p => p.IsSelected ) )
         {
            selectedProperties.Add ( property );
         }

         foreach ( FormJoinViewModel join in dialogModel.FormJoins )
         {
            this.AddSelectedProperties ( join , selectedProperties );
         }

         return selectedProperties;
      }

      /// <summary>
      /// Recursion depth follows the nesting of joins. Each join's own properties are added before
      /// those of its child joins.
      /// </summary>
      private void AddSelectedProperties ( FormJoinViewModel join , List<FormPropertyViewModel> selectedProperties )
      {
         foreach ( FormPropertyViewModel property in join.FormProperties.Where ( p => p.IsSelected ) )
         {
            selectedProperties.Add ( property );
         }

         foreach ( FormJoinViewModel join2 in join.FormJoins )
         {
            this.AddSelectedProperties ( join2 , selectedProperties );
         }
      }

      /// <summary>
      /// Lazy iterator over the top-level PseudoProperties only. Unlike properties, pseudo
      /// properties are not gathered from inside joins.
      /// </summary>
      private IEnumerable<FormPropertyViewModel> GetSelectedPseudoProperties ( FormLayoutAutoGeneratorDialogModel dialogModel )
      {
         foreach ( FormPropertyViewModel property in dialogModel.PseudoProperties )
         {
            if ( property.IsSelected == true )
            {
               yield return property;
            }
         }
      }

      /// <summary>
      /// Pre-order walk: a selected join is added before any selected joins beneath it. Child joins
      /// are visited whether or not their parent is selected.
      /// </summary>
      private List<FormJoinViewModel> GetSelectedJoins ( FormLayoutAutoGeneratorDialogModel dialogModel )
      {
         List<FormJoinViewModel> selectedJoins = new List<FormJoinViewModel> ();

         foreach ( FormJoinViewModel join in dialogModel.FormJoins )
         {
            this.AddSelectedJoins ( join , selectedJoins );
         }

         return selectedJoins;
      }

      private void AddSelectedJoins ( FormJoinViewModel join , List<FormJoinViewModel> selectedJoins )
      {
         if ( join.IsSelected == true )
         {
            selectedJoins.Add ( join );
         }

         foreach ( FormJoinViewModel join2 in join.FormJoins )
         {
            this.AddSelectedJoins ( join2 , selectedJoins );
         }
      }

      private void PropertyTree_SelectedItemsChanged ( object sender , SelectedItemsChangedEventArgs e )
      {
         FormLayoutAutoGeneratorDialogModel dialogModel = this.DataContext as FormLayoutAutoGeneratorDialogModel;
         if ( dialogModel == null )
         {
            return;
         }

         dialogModel.ForceValidityCheck ();
      }

      /// <summary>
      /// Clicks from senders other than a TransparentToggleButton are ignored. The button's checked
      /// state is not read, so both checking and unchecking clear every selection in the tree.
      /// </summary>
      private void FilterToggleButton_Click ( object sender , RoutedEventArgs e )
      {
         if ( ( sender is TransparentToggleButton ) == false )
         {
            return;
         }

         FormLayoutAutoGeneratorDialogModel model = this.DataContext as FormLayoutAutoGeneratorDialogModel;
         if ( ( model == null ) == true )
         {
            return;
         }

         foreach ( ViewModel viewModel in model.GetAllChildren ( true ) )
         {
            viewModel.IsSelected = false;
         }

         model.ForceValidityCheck ();
      }

      /// <summary>
      /// In the generate-controls context, a property record whose SuggestedControlTypeFullName is
      /// null or empty is disabled. Other records are left as they are, because this handler never
      /// re-enables a record.
      /// </summary>
      private void PropertyTree_InitializeRecord ( object sender , InitializeRecordEventArgs e )
      {
         FormLayoutAutoGeneratorDialogModel model = this.DataContext as FormLayoutAutoGeneratorDialogModel;
         if ( model == null || !model.IsGenerateControlsContext )
         {
            return;
         }

         Infragistics.Windows.DataPresenter.DataRecord record = e.Record as Infragistics.Windows.DataPresenter.DataRecord;
         if ( record == null )
         {
            return;
         }

         if ( record.DataItem is FormPropertyViewModel && string.IsNullOrEmpty ( ((FormPropertyViewModel)record.DataItem).SuggestedControlTypeFullName ) )
         {
            record.IsEnabled = false;
         }
      }
   }
}
