/*
 * Holds what a relationship history dialog shows: a name, a list of relationship history entries
 * and operation status flags, on a ValidatingViewModel base. Entries come from
 * CreateItemInHistoryEntries or from CopyFromViewData, and callers read them through
 * HistoryEntries, a read-only wrapper over the private list. Changing Name runs Validate, which
 * calls the six per-property checks, each of which passes a null error for its property.
 * CopyToViewData writes back only Name, so the entries and flags go one way, from view data into
 * this model.
 */
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    [ViewModel(typeof(ArtifactRelationshipHistoryDialogData))]
    public class ArtifactRelationshipHistoryDialogModel : ValidatingViewModel
    {
        public string Name
        {
            get { return _name; }
            // The setter is public. Validate runs before the change event, so listeners already
            // see the refreshed validation state, and neither happens when the same string is
            // assigned again.
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Backing list for HistoryEntries; being readonly, it stays the instance wrapped in the
        /// constructor.
        /// </summary>
        private readonly ViewModelCollection<ArtifactRelationshipHistoryEntryViewModel> _historyEntries = new ViewModelCollection<ArtifactRelationshipHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<ArtifactRelationshipHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// With localInitialization set to true, the entry is constructed here and initialised with
        /// this dialog's EntityId and parent; with false, ViewModelService builds it. Either way it
        /// is added with this dialog as owner and returned.
        /// </summary>
        public ArtifactRelationshipHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ArtifactRelationshipHistoryEntryViewModel item;
            if (localInitialization)
            {
                item = new ArtifactRelationshipHistoryEntryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ArtifactRelationshipHistoryEntryViewModel>(this);
            }
            _historyEntries.Add(this, item);
            return item;
        }

        /// <summary>
        /// The wrapper is built here, so HistoryEntries is null only during construction.
        /// </summary>
        public ArtifactRelationshipHistoryDialogModel()
        {
            HistoryEntries = new ReadOnlyObservableCollection<ArtifactRelationshipHistoryEntryViewModel>(_historyEntries);
        }

        /// <summary>
        /// Runs the checks in a fixed order, one per property. Each check passes a null error, so a
        /// validation pass never marks any of these properties as invalid.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateHistoryEntries();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationStatus();
            ValidateIsRevisionCommandWorking();
        }

        /// <summary>
        /// Passes null as the error under the key "Name".
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateHistoryEntries()
        {
            string validationError = null;
            SetValidationError("HistoryEntries", validationError);
        }

        /// <summary>
        /// Base children first, then every relationship history entry in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var resultChildren = base.GetChildren();
            resultChildren.AddRange(_historyEntries.Cast<ViewModel>());
            return resultChildren;
        }

        /// <summary>
        /// Only "HistoryEntries" adds to the list, and the cast throws for any other child type.
        /// Other names go to the base class, and the parent is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    {
                        _historyEntries.Add((ArtifactRelationshipHistoryEntryViewModel) childViewModel);
                        break;
                    }
                default:
                    {
                        base.AddChild(childViewModel, propertyName);
                        break;
                    }
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigning Name here runs Validate when the name changes. The entry collection is then
        /// rebuilt from the data's entries, while the operation flags are left untouched.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtifactRelationshipHistoryDialogData realViewData = (ArtifactRelationshipHistoryDialogData) viewData;
            Name = realViewData.Name;
            _historyEntries.CopyFromViewDataCollection(this, realViewData.HistoryEntries);
        }

        /// <summary>
        /// Copies back only Name. Entries and operation flags are not written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ArtifactRelationshipHistoryDialogData realViewData = (ArtifactRelationshipHistoryDialogData) viewData;
            realViewData.Name = Name;
        }

        /// <summary>
        /// Yields this dialog's id when set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }

        /// <summary>
        /// This setter, like the other two operation setters, raises its event on every assignment,
        /// even with the same value, and does not call Validate.
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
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
        /// Fires only when the flag actually flips, and it does not trigger validation.
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    bool oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        /// <summary>
        /// The remaining checks each pass a null error under their property name.
        /// </summary>
        private void ValidateOperationSucceeded()
        {
            string validationError = null;
            SetValidationError("OperationSucceeded", validationError);
        }

        private void ValidateOperationFailed()
        {
            string validationError = null;
            SetValidationError("OperationFailed", validationError);
        }

        private void ValidateOperationStatus()
        {
            string validationError = null;
            SetValidationError("OperationStatus", validationError);
        }

        private void ValidateIsRevisionCommandWorking()
        {
            string validationError = null;
            SetValidationError("IsRevisionCommandWorking", validationError);
        }

        /// <summary>
        /// Removes the entry only from the backing list, and HistoryEntries reflects the removal.
        /// </summary>
        public void RemoveItemFromHistoryEntries(ArtifactRelationshipHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        private string _name;
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isRevisionCommandWorking;
    }
}
