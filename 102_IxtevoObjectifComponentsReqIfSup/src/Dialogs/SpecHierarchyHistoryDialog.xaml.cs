/*
 * Keeps the history window open while the model's revision command is working.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
   public partial class SpecHierarchyHistoryDialog : Window
   {
      public SpecHierarchyHistoryDialog()
      {
         InitializeComponent();

         this.Closing += new CancelEventHandler(this.Window_Closing);
      }

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         // Closing is blocked only when the DataContext is a SpecHierarchyHistoryDialogModel that
         // reports IsRevisionCommandWorking.
         if (this.DataContext is SpecHierarchyHistoryDialogModel model && model.IsRevisionCommandWorking)
         {
            e.Cancel = true;
         }
      }
   }
}
