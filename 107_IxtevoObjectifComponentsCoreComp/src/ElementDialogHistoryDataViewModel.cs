/*
 * Keeps a list of history-entry child view models and shows it to callers only as a read-only
 * wrapper. Entries get into the list through CreateItemInHistoryEntries, AddChild or
 * CopyFromViewData, and leave it through RemoveItemFromHistoryEntries. CopyFromViewData rebuilds
 * the list from the HistoryEntries of the matching view data. GetChildren reports every entry to
 * the base tree walk. The only entity observed is this model's own EntityId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A NullAppModelView for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.ElementDialogHistoryData"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryDataViewData))]
    
    public partial class ElementDialogHistoryDataViewModel : ViewModel 
    {
        #region HistoryEntries

        /// <summary>
        /// Private backing list for HistoryEntries. The constructor wraps this one instance, so the
        /// field must not be replaced or the wrapper would stop showing changes.
        /// </summary>
        private readonly ViewModelCollection<ElementDialogHistoryEntryViewModel> _historyEntries = new ViewModelCollection<ElementDialogHistoryEntryViewModel>();

        /// <summary>
        /// Provides a collection containing viewmodels referenced by <see cref="ElementDialogHistoryData.HistoryEntries"/>.
        /// </summary>
        public ReadOnlyObservableCollection<ElementDialogHistoryEntryViewModel> HistoryEntries { get; private set;}

        /// <summary>
        /// Initializes a new <see cref="ElementDialogHistoryEntryViewModel"/> and adds it to the bounded collection.
        /// </summary>
        public ElementDialogHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            // If localInitialization is true, the entry is built here and then set up by InitNew.
            // Otherwise ViewModelService creates it with this model as context, and InitNew is not
            // called.
            var itemViewModel = localInitialization ? new ElementDialogHistoryEntryViewModel() : ViewModelService.InitViewModel<ElementDialogHistoryEntryViewModel>(this);

            if (localInitialization)
            {
                // The new entry gets this model's EntityId and this model as its parent. If
                // EntityId is still null, null is what it gets.
                itemViewModel.InitNew(EntityId, this);
            }

             
            // Adds the entry with this model passed as owner. AddChild, by contrast, uses the
            // single-argument Add.
            _historyEntries.Add(this, itemViewModel);

            return itemViewModel;
        }

        /// <summary>
        /// Removes <paramref name="item"/> from the collection referenced by <see cref="HistoryEntries"/>.
        /// </summary>
        public void RemoveItemFromHistoryEntries(ElementDialogHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }
        #endregion HistoryEntries

        /// <summary>
        /// Initializes a new instance of <see cref="ElementDialogHistoryDataViewModel"/>.
        /// </summary>
        public ElementDialogHistoryDataViewModel() 
        {
            // Built once, here, over _historyEntries. From then on every add or remove on the
            // field shows through HistoryEntries.
            HistoryEntries = new ReadOnlyObservableCollection<ElementDialogHistoryEntryViewModel>(_historyEntries);
        }

        protected override List<ViewModel> GetChildren()
        {
            var ret = base.GetChildren();
            // Every history entry counts as a child, in addition to whatever the base class
            // already returned.
            ret.AddRange(_historyEntries.Cast<ViewModel>());
            return ret;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(HistoryEntries):
                    // Children that arrive under the HistoryEntries name go into the same list
                    // that CreateItemInHistoryEntries fills.
                    _historyEntries.Add((ElementDialogHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This runs for every property name, including names the base class handles, so each
            // added child ends up parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryDataViewData)viewData;
            // The list is filled from the view data's HistoryEntries, with this model passed in as
            // owner.
            _historyEntries.CopyFromViewDataCollection(this, castedData.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A model with no EntityId yet observes nothing, and the sequence is empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
