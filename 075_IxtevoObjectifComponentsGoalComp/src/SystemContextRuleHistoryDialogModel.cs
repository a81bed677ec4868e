/*
 * Backs a dialog that shows the history of a system rule: its name, success and failure flags,
 * status text for an operation, a flag for a running revision command, and a list of history entry
 * view models. CopyFromViewData fills Name and synchronises the entry list from
 * SystemContextRuleHistoryDialogData, and entries can also be created or removed one at a time.
 * The list is held privately in a ViewModelCollection and exposed only through a read-only
 * observable wrapper. Outside code therefore reads the list but changes it only through the create
 * and remove methods. GetChildren and AddChild keep the entries registered as children of this
 * dialog.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	
    /// <summary>
    ///   Dialog to show details of system rule
    /// </summary>
    [ViewModel(typeof(SystemContextRuleHistoryDialogData))]
    public class SystemContextRuleHistoryDialogModel : ViewModel
    {
        private string _name;
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isRevisionCommandWorking;
        
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Name can only be set within the assembly and is change-checked, so an unchanged
                // name raises no event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            // This setter, like those of OperationFailed and OperationStatus, has no equality
            // check. Every assignment raises a change event, even one that repeats the current
            // value.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        public bool OperationFailed
        {
            get
            {
                return _operationFailed;
            }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        #region HistoryEntries

        /// <summary>
        /// Read-only view over _historyEntries, created in the constructor. Because it wraps that
        /// collection, additions and removals there show up here.
        /// </summary>
        public ReadOnlyObservableCollection<SystemContextRuleHistoryEntryViewModel> HistoryEntries { get; private set; }
        
        /// <summary>
        /// With localInitialization true, the entry is constructed here and initialised with this
        /// dialog's EntityId and this dialog. Otherwise ViewModelService.InitViewModel builds it
        /// with this dialog passed in. In both cases the entry is added to _historyEntries together
        /// with this dialog and then returned.
        /// </summary>
        public SystemContextRuleHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            SystemContextRuleHistoryEntryViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new SystemContextRuleHistoryEntryViewModel();
				createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<SystemContextRuleHistoryEntryViewModel>(this);
            }
            _historyEntries.Add(this, createdViewModel);
            return createdViewModel;
        }

        /// <summary>
        /// Removes the item from the backing collection, and the read-only HistoryEntries view
        /// reflects the removal.
        /// </summary>
        public void RemoveItemFromHistoryEntries(SystemContextRuleHistoryEntryViewModel  item)
        {
            _historyEntries.Remove(item);
        }
        #endregion
        /// <summary>
        /// Field initializers run before the constructor body, so this collection already exists
        /// when the constructor wraps it, even though it is declared after the property.
        /// </summary>
        private readonly ViewModelCollection<SystemContextRuleHistoryEntryViewModel> _historyEntries =
            new ViewModelCollection<SystemContextRuleHistoryEntryViewModel>();

        public SystemContextRuleHistoryDialogModel()
        {
            this.HistoryEntries = new ReadOnlyObservableCollection<SystemContextRuleHistoryEntryViewModel>(this._historyEntries);
        }

        /// <summary>
        /// Appends every history entry to the child list built by the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_historyEntries);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Entries attached under "HistoryEntries" go into the backing collection through the
            // one-argument Add, unlike the two-argument Add used in CreateItemInHistoryEntries.
            if (propertyName == "HistoryEntries")
            {
                _historyEntries.Add((SystemContextRuleHistoryEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Name is set through its setter. The entries are then reconciled against the view data
        /// collection by CopyFromViewDataCollection, with this dialog passed in.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (SystemContextRuleHistoryDialogData)viewData;
            Name = typedViewData.Name;
            _historyEntries.CopyFromViewDataCollection(this, typedViewData.HistoryEntries);
        }

        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            set
            {
				// Change-checked, so assigning the current value raises nothing.
				if (_isRevisionCommandWorking != value)
				{
					var oldValue = _isRevisionCommandWorking;
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
            }
        }
    }
}
