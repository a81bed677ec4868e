/*
 * Backs a dialog that lists the history of a flow property. It keeps a name and an ordered list of
 * history entry view models, filled from the dialog's view data or added one at a time.
 * CopyFromViewData sets Name and then brings the private list in line with the view data's
 * entries. The list is exposed only as a read-only wrapper, and every change to it goes through
 * this class's create, remove, AddChild and copy methods. A further group of bindable flags and a
 * status text carry the state of an operation; their setters only store the value and raise change
 * notifications.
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
    [ViewModel(typeof(FlowPropertyHistoryDialogData))]
    public class FlowPropertyHistoryDialogModel : ViewModel
    {
        #region fields

        private string _name;
        
        /// <summary>
        /// Private backing list for HistoryEntries. Nothing outside this class can add to it or
        /// remove from it.
        /// </summary>
        private readonly ViewModelCollection<FlowPropertyHistoryEntryViewModel> _historyEntries = new ViewModelCollection<FlowPropertyHistoryEntryViewModel>();
        
        #endregion


        #region constructors

        public FlowPropertyHistoryDialogModel()
        {
            // The wrapper is built once over the same collection instance, so later adds and
            // removes show through HistoryEntries without reassigning the property.
            HistoryEntries = new ReadOnlyObservableCollection<FlowPropertyHistoryEntryViewModel>(_historyEntries);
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
        
        public ReadOnlyObservableCollection<FlowPropertyHistoryEntryViewModel> HistoryEntries { get; private set; }
        
        /// <summary>
        /// When localInitialization is true, the entry is built here and initialized with this
        /// dialog's EntityId and this dialog. When it is false, ViewModelService initializes it
        /// from the arguments this, 0 and null. Either way the entry is appended to the list and
        /// returned, so the caller holds the same instance that HistoryEntries now shows.
        /// </summary>
        public FlowPropertyHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            FlowPropertyHistoryEntryViewModel createdItem;

            if (localInitialization)
            {
                createdItem = new FlowPropertyHistoryEntryViewModel();
                createdItem.InitNew(this.EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<FlowPropertyHistoryEntryViewModel>(this, 0, null);
            }
            _historyEntries.Add(this, createdItem);
            return createdItem;
        }

        /// <summary>
        /// Only takes the item out of the list. Nothing here changes the item's parent.
        /// </summary>
        public void RemoveItemFromHistoryEntries(FlowPropertyHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion
        
        #region tool methods

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Every history entry is added as a child, in list order, after the children the base
            // class reports.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    // Uses the single-argument Add, while CreateItemInHistoryEntries also passes
                    // this dialog. The parent is set after the switch either way.
                    _historyEntries.Add((FlowPropertyHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Also set parent in childViewModel. Because child is defined in ViewData and there is no reference to it from parent (missing NOG between FlowPropertyHistoryDialogModel and FlowPropertyHistoryEntryViewModel).
            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (FlowPropertyHistoryDialogData)viewData;
            // Name goes through its setter, so a change is raised only when the text differs by
            // value. The entries are then synced by the collection's own helper, which receives
            // this dialog.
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
            // Raises the change on every assignment, including one that repeats the current value.
            set
            {
                this._operationSucceeded = value;
                this.FirePropertyChanged("OperationSucceeded");
            }
        }

        private bool _operationFailed;
        public bool OperationFailed
        {
            get { return _operationFailed; }
            // Like OperationSucceeded, this raises on every assignment. Nothing here keeps the two
            // flags from being true at once.
            set
            {
                this._operationFailed = value;
                this.FirePropertyChanged("OperationFailed");
            }
        }

        private string _operationStatus;
        public string OperationStatus
        {
            get { return _operationStatus; }
            // Raises the change on every assignment, even when the text is unchanged.
            set
            {
                _operationStatus = value;
                this.FirePropertyChanged("OperationStatus");
            }
        }

        private bool _isRevisionCommandWorking;
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            // Raises only when the flag actually flips, so setting it to true twice raises once.
            set
            {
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
