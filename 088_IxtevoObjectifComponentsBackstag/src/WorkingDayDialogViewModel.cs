/*
 * Holds the state of a dialog for one working day: a single WorkingDayViewModel child, a list of
 * available working types, read-only and creating-mode flags, and a fixed list of working kinds
 * with display text. Data comes in through CopyFromViewData, which sets creating mode, obtains the
 * working-day child from ViewModelFactory and fills the type list; CopyToViewData writes the child
 * and the list back. Children join through the WorkingDayView setter,
 * CreateItemInAllAvailableWorkingTypes or AddChild, and each path makes this dialog their parent.
 * SelfAndChildrenAreValid combines the base result with the working day's own, guarded against
 * re-entry.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The attribute pairs this view model with WorkingDayDialogViewData, the type both copy
    /// methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(WorkingDayDialogViewData))]
    public class WorkingDayDialogViewModel : ValidatingViewModel
    {
        private WorkingDayViewModel _workingDayView;
        /// <summary>
        /// Only exposed through the read-only wrapper, so items are added solely by the create
        /// method, AddChild or CopyFromViewDataCollection.
        /// </summary>
        private readonly ViewModelCollection<WorkingTypeViewModel> _allAvailableWorkingTypes = new ViewModelCollection<WorkingTypeViewModel>();
        /// <summary>
        /// Set while SelfAndChildrenAreValid is running, so a nested call back into it can be
        /// detected.
        /// </summary>
        private bool _isPropagatingValid;
        private bool _isReadOnly;
        private bool _isInCreatingMode;

        public WorkingDayDialogViewModel()
        {
            // The wrapper is a live view of the backing list, so later additions and removals show
            // up through AllAvailableWorkingTypes.
            this.AllAvailableWorkingTypes = new ReadOnlyObservableCollection<WorkingTypeViewModel>(this._allAvailableWorkingTypes);
        }

        public WorkingDayViewModel WorkingDayView
        {
            get
            {
                return this._workingDayView;
            }
            set
            {
                // Assigning the same instance again does nothing: no parent update, validation or
                // change notification.
                if (this._workingDayView != value)
                {
                    _workingDayView = value;
                    if (_workingDayView != null)
                    {
                        // Null is accepted and simply skips the parent link.
                        _workingDayView.SetParentViewModel(this);
                    }
                    // Validation runs before the notification, so listeners already see updated
                    // errors.
                    Validate();
                    FirePropertyChanged("WorkingDayView");
                }
            }
        }

        public ReadOnlyObservableCollection<WorkingTypeViewModel> AllAvailableWorkingTypes { get; private set; }

        public WorkingTypeViewModel CreateItemInAllAvailableWorkingTypes(bool localInitialization)
        {
            WorkingTypeViewModel workingType;
            // True builds the item locally and initialises it with this dialog's EntityId; false
            // lets ViewModelService build it with 0 and null.
            if (localInitialization)
            {
                workingType = new WorkingTypeViewModel();
                workingType.InitNew(this.EntityId, this);
            }
            else
            {
                workingType = ViewModelService.InitViewModel<WorkingTypeViewModel>(this, 0, null);
            }

            // This overload of Add also receives the dialog as owner.
            this._allAvailableWorkingTypes.Add(this, workingType);
            return workingType;
        }

        public void RemoveItemFromAllAvailableWorkingTypes(WorkingTypeViewModel item)
        {
            this._allAvailableWorkingTypes.Remove(item);
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                // A child whose validity check calls back here gets false instead of recursing
                // without end.
                if (this._isPropagatingValid)
                    return false; // end circular propagation
                try
                {
                    this._isPropagatingValid = true; // begin circular propagation
                    // A null WorkingDayView contributes no child errors, so only the base result
                    // counts then.
                    return base.IsValid && (this.WorkingDayView == null || this.WorkingDayView.SelfAndChildrenAreValid);
                }
                finally
                {
                    // Reset in finally so an exception from a child does not leave every later
                    // call returning false.
                    this._isPropagatingValid = false; // end circular propagation
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs first on every read, so the base result reflects
                // whatever it updates.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Runs the four per-property checks in a fixed order; each passes a null message for its
        /// property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateWorkingDayView();
            this.ValidateAllAvailableWorkingTypes();
            this.ValidateIsReadOnly();
            this.ValidateIsInCreatingMode();
        }

        private void ValidateWorkingDayView()
        {
            string errorMessage = null;
            this.SetValidationError("WorkingDayView", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The working day goes first, followed by every working type in list order.
            children.Add(_workingDayView);
            children.AddRange(this._allAvailableWorkingTypes.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "WorkingDayView":
                    // Writes the field directly, so the setter's Validate and change notification
                    // are skipped here.
                    this._workingDayView = (WorkingDayViewModel)childViewModel;
                    break;
                case "AllAvailableWorkingTypes":
                    this._allAvailableWorkingTypes.Add((WorkingTypeViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Reached for every property name, including the default branch.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            WorkingDayDialogViewData workingDayDialogViewData = (WorkingDayDialogViewData)viewData;
            this.IsInCreatingMode = workingDayDialogViewData.IsInCreatingMode;
            // Creating mode is set before the working day; each setter reruns Validate only when
            // its value actually changes.
            this.WorkingDayView = workingDayDialogViewData.WorkingDayView != null ? ViewModelFactory.GetOrCreate<WorkingDayViewModel>(this, workingDayDialogViewData.WorkingDayView) : null;
            this._allAvailableWorkingTypes.CopyFromViewDataCollection(this, workingDayDialogViewData.AllAvailableWorkingTypes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            WorkingDayDialogViewData workingDayDialogViewData = (WorkingDayDialogViewData)viewData;
            // A null working day maps to a null view data, mirroring CopyFromViewData.
            workingDayDialogViewData.WorkingDayView = this.WorkingDayView != null ? this.WorkingDayView.GetViewData<WorkingDayViewData>() : null;
            workingDayDialogViewData.AllAvailableWorkingTypes = this._allAvailableWorkingTypes.GetViewDataCollection<WorkingTypeViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when EntityId is null, so nothing is observed.
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        /// <summary>
        /// An instance field, so each dialog owns its own two-entry list, NonWorking first, then
        /// Working.
        /// </summary>
        private readonly ObservableCollection<KeyValuePair<WorkingKind, string>> _workingKinds = new ObservableCollection<KeyValuePair<WorkingKind, string>>
            {
                new KeyValuePair<WorkingKind, string>(WorkingKind.NonWorking, "@Arbeitsfreie Zeit"),
                new KeyValuePair<WorkingKind, string>(WorkingKind.Working, "@Arbeitszeit")
            };

        public ObservableCollection<KeyValuePair<WorkingKind, string>> WorkingKinds => this._workingKinds;

        private void ValidateAllAvailableWorkingTypes()
        {
            string errorMessage = null;
            this.SetValidationError("AllAvailableWorkingTypes", errorMessage);
        }

        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            set
            {
                if (this._isReadOnly != value)
                {
                    // Unlike IsInCreatingMode, this setter only notifies and does not rerun
                    // Validate.
                    this._isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            this.SetValidationError("IsReadOnly", errorMessage);
        }

        public bool IsInCreatingMode
        {
            get
            {
                return this._isInCreatingMode;
            }
            set
            {
                if (this._isInCreatingMode != value)
                {
                    this._isInCreatingMode = value;
                    // Validation reruns before the notification, matching the WorkingDayView
                    // setter.
                    Validate();
                    FirePropertyChanged("IsInCreatingMode");
                }
            }
        }

        private void ValidateIsInCreatingMode()
        {
            string errorMessage = null;
            this.SetValidationError("IsInCreatingMode", errorMessage);
        }
    }
}
