/*
 * View model for a class history dialog: a dialog name, flags and a status text for an operation
 * in progress, and a list of class history entry view models. The entries sit in a private
 * ViewModelCollection that is exposed only through the read-only HistoryEntries wrapper made in
 * the constructor. CopyFromViewData loads the name and entries from ClassHistoryDialogData.
 * CreateItemInHistoryEntries, RemoveItemFromHistoryEntries and AddChild edit the list, and
 * GetChildren hands the same entries to the base framework.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassHistoryDialogData))]
    public class ClassHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// Tells whether the operation has been executed successfully.
        /// </summary>
        private bool _operationSucceeded;
        /// <summary>
        /// Tells whether the operation failed.
        /// </summary>
        private bool _operationFailed;
        /// <summary>
        /// It is set, when it is necessary to submit an operation status, so, that end user knows that what is going on or why operation failed.
        /// </summary>
        private string _operationStatus;
        private bool _isRevisionCommandWorking;

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // No equality check: assigning the same value still calls FirePropertyChanged, and the
            // OperationFailed and OperationStatus setters do the same.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        /// <summary>
        /// Holds status string. It is set, when it is necessary to submit an operation status, so, that end user knows that what is going on or why operation failed.
        /// </summary>
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // Checked, so only a real change notifies.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        /// <summary>
        /// Must stay the same instance, since HistoryEntries wraps it without copying; list changes
        /// made here become visible through that wrapper.
        /// </summary>
        private readonly ViewModelCollection<ClassHistoryEntryModel> _historyEntries = new ViewModelCollection<ClassHistoryEntryModel>();

        public ClassHistoryDialogModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<ClassHistoryEntryModel>(_historyEntries);
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<ClassHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// The flag decides who builds the entry. True creates it here and calls InitNew with this
        /// dialog's EntityId and this dialog; false asks ViewModelService. Either way the entry is
        /// added with this dialog passed as owner and then returned to the caller.
        /// </summary>
        public ClassHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ClassHistoryEntryModel vm;
            if (localInitialization)
            {
                vm = new ClassHistoryEntryModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<ClassHistoryEntryModel>(this);
            }
            _historyEntries.Add(this, vm);
            return vm;
        }

        public void RemoveItemFromHistoryEntries(ClassHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var childlist = base.GetChildren();
            // Each entry is cast to ViewModel and appended after the base children.
            childlist.AddRange(_historyEntries.Cast<ViewModel>());
            return childlist;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the HistoryEntries name routes a child into the list, via the one-argument Add,
            // and the cast throws for other types; all other names go to the base. Both branches
            // end by setting this dialog as the parent.
            if (propertyName == "HistoryEntries")
            {
                _historyEntries.Add((ClassHistoryEntryModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassHistoryDialogData)viewData;
            // Name notifies only when it differs; the entry list is then brought in line with
            // data.HistoryEntries.
            Name = data.Name;
            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
