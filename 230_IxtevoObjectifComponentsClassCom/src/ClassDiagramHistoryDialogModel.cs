/*
 * View model for a class diagram history dialog: it holds the dialog name, flags and a status text
 * for an operation, and a list of history entry view models. Entries live in a private
 * ViewModelCollection that the constructor wraps read-only as HistoryEntries, so callers can watch
 * the list but not change it directly. CopyFromViewData fills the name and entries from
 * ClassDiagramHistoryDialogData. CreateItemInHistoryEntries, RemoveItemFromHistoryEntries and
 * AddChild change the list, and GetChildren reports the same entries to the base framework.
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

    [ViewModel(typeof(ClassDiagramHistoryDialogData))]
    public class ClassDiagramHistoryDialogModel : ViewModel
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
            // Calls FirePropertyChanged on every assignment, even when the value is unchanged. The
            // OperationFailed and OperationStatus setters behave the same way, unlike
            // IsRevisionCommandWorking below.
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
                // Guarded so that assigning the same value again raises no notification.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        /// <summary>
        /// Readonly so the wrapper built in the constructor keeps pointing at this same list.
        /// ReadOnlyObservableCollection wraps rather than copies, so additions and removals here
        /// show through HistoryEntries.
        /// </summary>
        private readonly ViewModelCollection<ClassDiagramHistoryEntryModel> _historyEntries = new ViewModelCollection<ClassDiagramHistoryEntryModel>();

        public ClassDiagramHistoryDialogModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<ClassDiagramHistoryEntryModel>(_historyEntries);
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

        public ReadOnlyObservableCollection<ClassDiagramHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// With localInitialization true, the entry is built here and initialised with this
        /// dialog's EntityId and this dialog as parent; otherwise ViewModelService creates it. Both
        /// paths add the entry with this dialog as owner and then return it.
        /// </summary>
        public ClassDiagramHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ClassDiagramHistoryEntryModel vm;
            if (localInitialization)
            {
                vm = new ClassDiagramHistoryEntryModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<ClassDiagramHistoryEntryModel>(this);
            }
            _historyEntries.Add(this, vm);
            return vm;
        }

        public void RemoveItemFromHistoryEntries(ClassDiagramHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var childlist = base.GetChildren();
            // Entries follow the base children, in collection order.
            childlist.AddRange(_historyEntries.Cast<ViewModel>());
            return childlist;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arriving under the HistoryEntries name go into the list through the
            // one-argument Add, and the cast throws for any other child type. Every child, in
            // either branch, gets this dialog as parent.
            if (propertyName == "HistoryEntries")
            {
                _historyEntries.Add((ClassDiagramHistoryEntryModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassDiagramHistoryDialogData)viewData;
            // Name goes through its setter, so a notification fires only if the name changed; the
            // entries are then synchronised from the view data collection.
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

        /// <summary>
        /// Tells, which diagram was last opened by end user.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }
    }
}
