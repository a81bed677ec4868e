/*
 * Backs a dialog listing system stereotypes for selection. The stereotypes sit in a private
 * collection, exposed read-only as StereoTypes and again through SubElements, a composite list
 * holding just that one collection. Selection is not kept in a field: SelectedElements reads and
 * writes the IsSelected flags of the child models, and ForceValidityCheck raises a notification
 * for SelectionIsValid so listeners bound to that name read it again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
   [ViewModel(typeof(SelectStereoTypesDialogData))]
   public class SelectStereoTypesDialogModel : ViewModel
   {
      #region Private Fields
      private ObservableCompositeList _subElements;
      private readonly ViewModelCollection<SystemStereoTypeSimpleViewModel> _stereoTypes = new ViewModelCollection<SystemStereoTypeSimpleViewModel>();
      private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
      #endregion

      public SelectStereoTypesDialogModel()
      {
         StereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel>(_stereoTypes);
         // Must run after StereoTypes is assigned, since InitSubElements adds that wrapper to the
         // composite list.
         InitSubElements();
      }

      #region Properties
      public ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel> StereoTypes { get; private set; }

      /// <summary>
      /// With localInitialization true the item is built here and initialised with this dialog's
      /// EntityId and this dialog as parent; with false ViewModelService creates it. The item is
      /// then appended and returned.
      /// </summary>
      public SystemStereoTypeSimpleViewModel CreateItemInStereoTypes(bool localInitialization)
      {
         SystemStereoTypeSimpleViewModel item;
         if (localInitialization)
         {
            item = new SystemStereoTypeSimpleViewModel();
            item.InitNew(EntityId, this);
         }
         else
         {
            item = ViewModelService.InitViewModel<SystemStereoTypeSimpleViewModel>(this, 0, null);
         }
         _stereoTypes.Add(this, item);
         return item;
      }

      public ObservableCompositeList SubElements
      {
         get { return _subElements; }
      }

      public IEnumerable<ViewModel> SelectedElements
      {
         // Computed on every read from the children's IsSelected flags, so it also reflects
         // selection changed directly on a child.
         get { return GetSelectedChildren(true); }
         set
         {
            // Clears every currently selected child first, so the new selection is exactly the
            // given set rather than a union with the old one.
            foreach (ViewModel component in GetSelectedChildren(true))
            {
               component.IsSelected = false;
            }
            // A null value throws NullReferenceException here, after the old selection has already
            // been cleared.
            foreach (ViewModel selectable in value)
            {
               selectable.IsSelected = true;
            }
            // One notification for the whole batch, not one per item.
            FirePropertyChanged("SelectedElements");
         }
      }

      /// <summary>
      /// Plain auto-property without change notification, so bindings are not told when it is
      /// reassigned.
      /// </summary>
      public ViewModel DisplayedChildViewModel { get; set; }

      public TreeViewSortCriteria SubElementsSortCriteria
      {
         get { return _subElementsSortCriteria; }
         set
         {
            if (_subElementsSortCriteria != value)
            {
               _subElementsSortCriteria = value;
               FirePropertyChanged("SubElementsSortCriteria");
            }
         }
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Removes the item from the list; its IsSelected flag is left as it was.
      /// </summary>
      public void RemoveItemFromStereoTypes(SystemStereoTypeSimpleViewModel item)
      {
         _stereoTypes.Remove(item);
      }

      public void ForceValidityCheck()
      {
         // Raises only the notification; the value listeners read comes from whatever binds to
         // SelectionIsValid.
         FirePropertyChanged("SelectionIsValid");
      }
      #endregion

      #region Protected Methods
      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         children.AddRange(_stereoTypes.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Exact name match routes the child into the stereotype list; any other name goes to the
         // base class, and the parent is set in both cases.
         if (propertyName == "StereoTypes")
         {
            _stereoTypes.Add((SystemStereoTypeSimpleViewModel)childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (SelectStereoTypesDialogData)viewData;
         // Syncs the stereotype list with the view data's StereoTypes collection.
         _stereoTypes.CopyFromViewDataCollection<SystemStereoTypeSimpleViewData>(this, data.StereoTypes);
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }
      #endregion

      #region Private Methods
      private void InitSubElements()
      {
         var subElements = new ObservableCompositeList();
         subElements.AddList(StereoTypes);
         _subElements = subElements;
      }
      #endregion
   }
}
