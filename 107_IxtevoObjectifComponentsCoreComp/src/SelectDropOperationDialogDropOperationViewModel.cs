/*
 * Holds the name and description of one drop operation offered in the drop-operation selection
 * dialog, loading them from its view data record and writing them back to it. Each setter acts
 * only when the value really differs: it stores the value, reruns validation and then raises a
 * change notification.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
   /// <summary>
   /// ViewModel for drop operations of SelectDropOperationDialogModel.
   /// </summary>
   [ViewModel(typeof(SelectDropOperationDialogDropOperationViewData))]
   public class SelectDropOperationDialogDropOperationViewModel : ValidatingViewModel
   {
      #region Private Fields
      private string _name;
      private string _description;
      #endregion

      public SelectDropOperationDialogDropOperationViewModel()
      {
      }

      #region Properties
      public string Name
      {
         get { return _name; }
         set
         {
            // String equality compares contents, so assigning an equal string, or null over null,
            // skips validation and notification entirely.
            if (_name != value)
            {
               _name = value;
               // Validation runs before the notification, so a listener reacting to the change
               // already sees the updated error state.
               Validate();
               FirePropertyChanged("Name");
            }
         }
      }

      public string Description
      {
         get { return _description; }
         set
         {
            if (_description != value)
            {
               _description = value;
               Validate();
               FirePropertyChanged("Description");
            }
         }
      }
      #endregion

      #region Protected Methods
      /// <summary>
      /// Both checks pass null to SetValidationError, so this model never records an error for Name
      /// or Description.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateDescription();
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         // The cast throws InvalidCastException when handed any other view data type.
         var data = (SelectDropOperationDialogDropOperationViewData)viewData;
         // Assigning through the properties rather than the fields means loading runs Validate and
         // fires notifications for every value that differs.
         Name = data.Name;
         Description = data.Description;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (SelectDropOperationDialogDropOperationViewData)viewData;
         data.Name = Name;
         data.Description = Description;
      }

      /// <summary>
      /// Yields nothing when EntityId is null, otherwise just that one id.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }
      #endregion

      #region Private Methods
      private void ValidateName()
      {
         SetValidationError("Name", null);
      }

      private void ValidateDescription()
      {
         SetValidationError("Description", null);
      }
      #endregion
   }
}
