/*
 * View model for a process state machine history dialog, holding a name and a list of history
 * entry models. The entries live in a private ViewModelCollection behind a read-only wrapper and
 * change only through CreateItemInHistoryEntries, RemoveItemFromHistoryEntries, AddChild or
 * CopyFromViewData. CopyFromViewData fills only Name and the entries. The operation status
 * properties and IsRevisionCommandWorking are set by the code that uses the dialog, not from view
 * data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateMachineHistoryDialogData))]
	public class ProcessStateMachineHistoryDialogModel : ViewModel
	{
	    /// <summary>
	    /// OperationSucceeded and OperationFailed are independent flags; nothing in this class
	    /// stops both from being true or both from being false.
	    /// </summary>
	    private bool _operationSucceeded;

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // With no equality check here, every assignment raises a notification, even one that
            // repeats the current value.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        private bool _operationFailed;

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        private string _operationStatus;

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        private bool _isRevisionCommandWorking;

        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // Unlike the three operation properties, this setter skips the notification when
                // the value has not changed.
                if (_isRevisionCommandWorking == value) return;
                _isRevisionCommandWorking = value;
                FirePropertyChanged("IsRevisionCommandWorking");
            }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            // The internal setter means only code in this assembly, such as CopyFromViewData, can
            // set the name.
            internal set
            {
				if (_name == value) return;
				_name = value;           
                FirePropertyChanged("Name");
            }
        }
        
        private readonly ViewModelCollection<ProcessStateMachineHistoryEntryModel> _historyEntries = new ViewModelCollection<ProcessStateMachineHistoryEntryModel>();

        public ProcessStateMachineHistoryDialogModel()
        {
            // The wrapper forwards the backing collection's change events while keeping callers
            // from adding or removing entries directly.
            HistoryEntries = new ReadOnlyObservableCollection<ProcessStateMachineHistoryEntryModel>(_historyEntries);
        }      

        public ReadOnlyObservableCollection<ProcessStateMachineHistoryEntryModel> HistoryEntries { get; private set; }


        /// <summary>
        /// Creates and adds new ProcessStateMachineHistoryEntryModel-instance and adds it to collection HistoryEntries.
        /// </summary>
        /// <param name="localInitialization">Defines whether or not new instance is initialized new, i.e. whether it will be created in the content service.</param>
        /// <returns>New instance of ProcessStateMachineHistoryEntryModel-class.</returns>
        public ProcessStateMachineHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ProcessStateMachineHistoryEntryModel item;
            // With true, the entry is built here and given this dialog's EntityId and the dialog
            // through InitNew; with false, ViewModelService creates it, passing the dialog, 0 and
            // null.
            if (localInitialization)
            {
                item = new ProcessStateMachineHistoryEntryModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProcessStateMachineHistoryEntryModel>(this, 0, null);
            }
            _historyEntries.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromHistoryEntries(ProcessStateMachineHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }        
        
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Entries are added straight after the base children; no Cast is needed because a list
            // of ViewModel accepts the derived entry type through covariance.
            children.AddRange(_historyEntries);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the exact name "HistoryEntries" routes a child into the entry list; any other
            // name goes to the base class, and the parent is set in both cases.
            if (propertyName == "HistoryEntries")
            {
                _historyEntries.Add((ProcessStateMachineHistoryEntryModel)childViewModel);
            }
			else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not
            // ProcessStateMachineHistoryDialogData.
            var typedViewData = (ProcessStateMachineHistoryDialogData)viewData;
            Name = typedViewData.Name;
            _historyEntries.CopyFromViewDataCollection(this, typedViewData.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A null EntityId gives an empty sequence, so the dialog then observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }       
    }
}
