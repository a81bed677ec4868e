/*
 * Code-behind for a dialog that picks a single property or join from a tree bound to a
 * FormSelectPropertyDialogModel. On OK it searches the tree for the first selected item and stores
 * it through two `as` casts, so at most one of SelectedJoin and SelectedProperty is non-null. The
 * set-back button clears both fields and also closes with a true result, so callers tell the two
 * outcomes apart by these null values. Changes in tree selection trigger the model's
 * ForceValidityCheck.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
   using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
   using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
   using Ixtevo.RiaFramework.RiaViewModel;
   using System.Windows;
   using Infragistics.Windows.DataPresenter.Events;

   /// <summary>
   /// Interaction logic for FormSelectPropertyDialog.xaml
   /// </summary>
   public partial class FormSelectPropertyDialog
   {
      public FormSelectPropertyDialog ()
      {
         InitializeComponent ();
      }

      /// <summary>
      /// Focus goes to the tree on load, so keyboard navigation starts there.
      /// </summary>
      private void Window_Loaded ( object sender , RoutedEventArgs e )
      {
         this.PropertyTree.Focus ();
      }

      private void OnOk ( object sender , RoutedEventArgs e )
      {
         FormSelectPropertyDialogModel model = this.DataContext as FormSelectPropertyDialogModel;
         if ( model == null )
         {
            return;
         }

         // The same object is cast twice. The cast that does not match yields null, and when
         // nothing is found both fields become null.
         ViewModel selected = this.GetSelectedItem ( model );
         model.SelectedJoin = selected as FormJoinViewModel;
         model.SelectedProperty = selected as FormPropertyViewModel;

         this.DialogResult = true;
      }

      private void SetBackButton_Click ( object sender , RoutedEventArgs e )
      {
         FormSelectPropertyDialogModel model = this.DataContext as FormSelectPropertyDialogModel;
         if ( model == null )
         {
            return;
         }

         model.SelectedJoin = null;
         model.SelectedProperty = null;

         this.DialogResult = true;
      }

      /// <summary>
      /// The search stops at the first match. Selected top-level properties are checked before any
      /// join. Each join is then tested with IsValidSelectedJoin before its subtree is searched.
      /// Root joins pass true to that check, while nested joins pass false in the overload below.
      /// </summary>
      private ViewModel GetSelectedItem ( FormSelectPropertyDialogModel dialogModel )
      {
         foreach ( FormPropertyViewModel property in dialogModel.FormProperties )
         {
            if ( property.IsSelected == true )
            {
               return property;
            }
         }

         foreach ( FormJoinViewModel join in dialogModel.FormJoins )
         {
            if ( dialogModel.IsValidSelectedJoin ( join , true ) )
            {
               return join;
            }

            ViewModel selected = this.GetSelectedItem ( dialogModel , join );
            if ( selected != null )
            {
               return selected;
            }
         }

         return null;
      }

      /// <summary>
      /// Applies the same order one level down: this join's selected properties first, then each
      /// child join, which is either accepted or searched recursively. Returns null when nothing in
      /// this subtree qualifies.
      /// </summary>
      private ViewModel GetSelectedItem ( FormSelectPropertyDialogModel dialogModel , FormJoinViewModel joinModel )
      {
         foreach ( FormPropertyViewModel property in joinModel.FormProperties )
         {
            if ( property.IsSelected == true )
            {
               return property;
            }
         }

         foreach ( FormJoinViewModel join in joinModel.FormJoins )
         {
            if ( dialogModel.IsValidSelectedJoin ( join , false ) )
            {
               return join;
            }

            ViewModel selected = this.GetSelectedItem ( dialogModel , join );
            if ( selected != null )
            {
               return selected;
            }
         }

         return null;
      }

      private void PropertyTree_SelectedItemsChanged ( object sender , SelectedItemsChangedEventArgs e )
      {
         FormSelectPropertyDialogModel dialogModel = this.DataContext as FormSelectPropertyDialogModel;
         if ( dialogModel == null )
         {
            return;
         }

         dialogModel.ForceValidityCheck ();
      }
   }
}
