/*
 * Holds the history entries of a form in a private ViewModelCollection, exposed read-only as
 * HistoryEntries. Entries come in three ways: created by callers through
 * CreateItemInHistoryEntries, handed in by the framework through AddChild, or copied in bulk from
 * view data. RemoveItemFromHistoryEntries takes one out, and GetChildren returns them all after
 * the base children.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormHistoryViewData))]
    public class FormHistoryViewModel : ViewModel
    {
        /// <summary>
        /// Readonly, so the wrapper built in the constructor always refers to this same instance.
        /// </summary>
        private readonly ViewModelCollection<FormHistoryEntryViewModel> _historyEntries = new ViewModelCollection<FormHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<FormHistoryEntryViewModel> HistoryEntries { get; private set; }
    
        public FormHistoryViewModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<FormHistoryEntryViewModel>(_historyEntries);
        }

        /// <summary>
        /// With localInitialization the entry is constructed here and initialized with this model's
        /// EntityId and this as parent; otherwise InitViewModel creates it with argument 0. Either
        /// way it is appended and returned so the caller can fill it in.
        /// </summary>
        public FormHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            FormHistoryEntryViewModel newItem;
            if (localInitialization)
            {
                newItem = new FormHistoryEntryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = this.InitViewModel<FormHistoryEntryViewModel>(0);
            }
            // The two-argument Add passes this model along with the item, unlike AddChild's
            // one-argument call.
            _historyEntries.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromHistoryEntries(FormHistoryEntryViewModel item)
        {
            // Only the collection is touched; the entry keeps whatever parent it had.
            _historyEntries.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }
    
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "HistoryEntries")
            {
                // The cast throws InvalidCastException if a child of another type is given under
                // "HistoryEntries".
                _historyEntries.Add((FormHistoryEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
    
        protected override void CopyFromViewData(ViewData viewData)
        {
            FormHistoryViewData typedViewData = (FormHistoryViewData)viewData;
            // The collection is filled from the view data's HistoryEntries with this model passed
            // along.
            _historyEntries.CopyFromViewDataCollection(this, typedViewData.HistoryEntries);
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's EntityId when set and nothing else.
            if (EntityId != null) yield return EntityId;
        }
        }
}
