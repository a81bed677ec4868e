/*
 * Backs the dialog that lists the available drop operations and tracks which one is chosen. The
 * list sits in a private ViewModelCollection and is exposed only through a read-only observable
 * wrapper, so callers change it through CreateItemInDropOperations and
 * RemoveItemFromDropOperations. Items arrive either by creation here, through AddChild under the
 * property name "DropOperations", or when CopyFromViewData syncs the list with the dialog's view
 * data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
   [ViewModel(typeof(SelectDropOperationDialogData))]
   public class SelectDropOperationDialogModel : ViewModel
   {
      #region Private Fields
      private SelectDropOperationDialogDropOperationViewModel _selectedDropOperation;
      private readonly ViewModelCollection<SelectDropOperationDialogDropOperationViewModel> _dropOperations = new ViewModelCollection<SelectDropOperationDialogDropOperationViewModel>();
      #endregion

      public SelectDropOperationDialogModel()
      {
         // The wrapper is a live view over the private collection, so later adds and removes show
         // up in DropOperations without reassigning it.
         DropOperations = new ReadOnlyObservableCollection<SelectDropOperationDialogDropOperationViewModel>(_dropOperations);
      }

      #region Properties
      public ReadOnlyObservableCollection<SelectDropOperationDialogDropOperationViewModel> DropOperations { get; private set; }

      /// <summary>
      /// With localInitialization true, the default, the item is constructed here and initialised
      /// with this dialog's EntityId and this dialog as parent; with false, ViewModelService
      /// creates and initialises it. Either way it is appended to the list and returned.
      /// </summary>
      public SelectDropOperationDialogDropOperationViewModel CreateItemInDropOperations(bool localInitialization = true)
      {
         SelectDropOperationDialogDropOperationViewModel item;
         if (localInitialization)
         {
            item = new SelectDropOperationDialogDropOperationViewModel();
            item.InitNew(EntityId, this);
         }
         else
         {
            item = ViewModelService.InitViewModel<SelectDropOperationDialogDropOperationViewModel>(this, 0, null);
         }
         _dropOperations.Add(this, item);
         return item;
      }

      public SelectDropOperationDialogDropOperationViewModel SelectedDropOperation
      {
         get { return _selectedDropOperation; }
         set
         {
            // Reference comparison: reselecting the same instance raises nothing. The setter does
            // not check that the value is one of DropOperations.
            if (_selectedDropOperation != value)
            {
               _selectedDropOperation = value;
               FirePropertyChanged("SelectedDropOperation");
            }
         }
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Leaves SelectedDropOperation untouched, even when the removed item is the selected one.
      /// </summary>
      public void RemoveItemFromDropOperations(SelectDropOperationDialogDropOperationViewModel item)
      {
         _dropOperations.Remove(item);
      }
      #endregion

      #region Protected Methods
      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         // Appends the drop operations after whatever children the base class reports.
         children.AddRange(_dropOperations.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // The name must match exactly; any other name is passed to the base class. A child of
         // another type under this name makes the cast throw.
         if (propertyName == "DropOperations")
         {
            _dropOperations.Add((SelectDropOperationDialogDropOperationViewModel)childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         // Runs after both branches, so children handled by the base class get this dialog as
         // parent too.
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (SelectDropOperationDialogData)viewData;
         _dropOperations.CopyFromViewDataCollection<SelectDropOperationDialogDropOperationViewData>(this, data.DropOperations);
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }
      #endregion
   }
}
