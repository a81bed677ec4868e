/*
 * Holds the state of a pattern history dialog, filled from PatternHistoryDialogData.
 * CopyFromViewData sets the name and syncs the history entry list. Entries can also arrive through
 * AddChild or CreateItemInHistoryEntries, and all of them end up in one private collection that
 * bindings see only through the read-only HistoryEntries wrapper. GetChildren hands the same
 * entries to the framework's walk of the view-model tree. The status flags and the busy flag are
 * bindable state with public setters.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternHistoryDialogData))]
    public class PatternHistoryDialogModel : ViewModel
    {
        string _name;
        bool _operationSucceeded;
        bool _operationFailed;
        string _operationStatus;
        bool _isRevisionCommandWorking;

        public string Name
        {
            get { return _name; }
            // The setter is internal, so only this assembly renames the dialog; the event fires
            // only when the text really changes.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // Unlike Name, this setter and the next two raise PropertyChanged on every assignment,
            // even when the value is unchanged.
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

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        /// <summary>
        /// Backing list for HistoryEntries. It is never replaced, so the read-only wrapper built in
        /// the constructor stays bound to it.
        /// </summary>
        readonly ViewModelCollection<PatternHistoryEntryViewModel> _historyEntries =
            new ViewModelCollection<PatternHistoryEntryViewModel>();

        public PatternHistoryDialogModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<PatternHistoryEntryViewModel>(_historyEntries);
        }

        public ReadOnlyObservableCollection<PatternHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// With localInitialization the entry is built here and initialized against this dialog's
        /// EntityId; otherwise ViewModelService creates it. Either way it is added with this model
        /// passed as owner and then returned.
        /// </summary>
        public PatternHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            PatternHistoryEntryViewModel result;
            if (localInitialization)
            {
                result = new PatternHistoryEntryViewModel();
                result.InitNew(EntityId, this);
            }
            else
                result = ViewModelService.InitViewModel<PatternHistoryEntryViewModel>(this);
            _historyEntries.Add(this, result);
            return result;
        }

        public void RemoveItemFromHistoryEntries(PatternHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_historyEntries.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes children announced for the HistoryEntries property into the private list and
        /// everything else to the base; in both cases the child's parent is set to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "HistoryEntries")
                _historyEntries.Add((PatternHistoryEntryViewModel) childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var patternHistoryDialogViewData = (PatternHistoryDialogData) viewData;

            Name = patternHistoryDialogViewData.Name;

            _historyEntries.CopyFromViewDataCollection(this,
                patternHistoryDialogViewData.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            set
            {
                // Guarded like Name, so bindings hear about the busy flag only when it flips.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
    }
}
