/*
 * Backs a dialog that lists the history of a port, holding a name and an ordered list of port
 * history entry view models. Entries come in bulk from view data through CopyFromViewData, one by
 * one from the framework through AddChild, or on demand through CreateItemInHistoryEntries. The
 * list stays private behind a read-only observable wrapper, so every change passes through these
 * members. The remaining properties are plain bindable operation state: two flags, a status text
 * and a revision-in-progress flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(PortHistoryDialogData))]
    public class PortHistoryDialogModel : ViewModel
    {
        #region fields

        private string _name;
        
        /// <summary>
        /// Only this class mutates the list; HistoryEntries gives readers a read-only view of it.
        /// </summary>
        private readonly ViewModelCollection<PortHistoryEntryViewModel> _historyEntries = new ViewModelCollection<PortHistoryEntryViewModel>();
        
        #endregion


        #region constructors

        public PortHistoryDialogModel()
        {
            // Wraps the same instance once, so the wrapper keeps reflecting every later add and
            // remove.
            HistoryEntries = new ReadOnlyObservableCollection<PortHistoryEntryViewModel>(_historyEntries);
        }
        
        #endregion

        #region properties and found methods

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        
        public ReadOnlyObservableCollection<PortHistoryEntryViewModel> HistoryEntries { get; private set; }
        
        /// <summary>
        /// With localInitialization set, a new entry is constructed and given this dialog's
        /// EntityId and this dialog. Otherwise ViewModelService initializes it from the arguments
        /// this, 0 and null. The entry is then appended and returned, so calling twice leaves two
        /// new entries at the end of the list.
        /// </summary>
        public PortHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            PortHistoryEntryViewModel createdItem;

            if (localInitialization)
            {
                createdItem = new PortHistoryEntryViewModel();
                createdItem.InitNew(this.EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<PortHistoryEntryViewModel>(this, 0, null);
            }
            _historyEntries.Add(this, createdItem);
            return createdItem;
        }

        /// <summary>
        /// Removes the item from the list only, without changing the item's parent.
        /// </summary>
        public void RemoveItemFromHistoryEntries(PortHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion
        
        #region tool methods

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Entries follow the base class's children in their list order.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    // Single-argument Add here, unlike the two-argument call in
                    // CreateItemInHistoryEntries.
                    _historyEntries.Add((PortHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Also set parent in childViewModel. Because child is defined in ViewData and there is no reference to it from parent (missing NOG between PortHistoryDialogModel and PortHistoryEntryViewModel).
            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (PortHistoryDialogData)viewData;
            // The Name setter raises only on a value change. The entry list is then synced by the
            // collection's helper with this dialog passed along.
            Name = data.Name;
            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        #endregion
                        
        #region data members

        private bool _operationSucceeded;
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                // Raises on every assignment, even when the stored value does not change.
                this._operationSucceeded = value;
                this.FirePropertyChanged("OperationSucceeded");
            }
        }

        private bool _operationFailed;
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                // Also raises unconditionally, and is set independently of OperationSucceeded.
                this._operationFailed = value;
                this.FirePropertyChanged("OperationFailed");
            }
        }

        private string _operationStatus;
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                // Raises the change on each assignment, including an assignment of the same text.
                _operationStatus = value;
                this.FirePropertyChanged("OperationStatus");
            }
        }

        private bool _isRevisionCommandWorking;
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // Raises only when the value changes; repeated identical assignments stay silent.
                if (this._isRevisionCommandWorking != value)
                {
                    this._isRevisionCommandWorking = value;
                    this.FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        #endregion
    }
}
