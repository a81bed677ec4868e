/*
 * Backs a dialog for editing a value stream: identifier, name, description, stereotype, an
 * optional project, element state, a create-project sub-dialog and a list of time-bounded budgets.
 * CopyFromViewData loads ValueStreamDialogData and CopyToViewData writes it back, with the single
 * child view models obtained through ViewModelFactory. Observers registered in the constructor
 * handle budget edits: date changes and any list change other than Move re-check the ranges and
 * set one combined validation error, and amount changes recompute BudgetSum. Validate runs from
 * most setters, but every per-property check it calls clears its own key, so the budget error is
 * the only error this class sets. ContainerCurrencyUnit is pushed into each budget.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Pairs this view model with ValueStreamDialogData; both copy methods cast to that type.
    /// </summary>
    [ViewModel(typeof(ValueStreamDialogData))]
    public class ValueStreamDialogModel : ValidatingViewModel
    {
        #region private fields

        private string _identifier;
        private string _description;
        private string _name;

        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        private ValueStreamDialogProjectViewModel _valueStreamProject;
        private ElementStateViewModel _element;
        private ValueStreamDialogCreateProjectDialogModel _createProjectDialog;

        /// <summary>
        /// Set by HandleBudgetChange; false when budgets overlap or any budget reports itself
        /// invalid.
        /// </summary>
        private bool _budgetsAreValid;
        /// <summary>
        /// Total of each budget's Budget amount, kept current by the observer in the constructor.
        /// </summary>
        private double _budgetSum;

        private bool _isReadOnly;

        private bool _isProjectCreated;
        private bool _isProjectNewAssigendCreated;

        private string _containerCurrencyUnit;
        private EntityId _containerId;

        /// <summary>
        /// The budget the dialog focuses on; BudgetsCollectionChanged sets it to the newest added
        /// budget.
        /// </summary>
        private ValueStreamBudgetViewModel _selectedBudget;

        private List<string> _filePathsToUploadedXmiFiles;

        #endregion

        #region public properties

        #region public Identifier

        public string Identifier
        {
            get { return _identifier; }
            set
            {
                if (_identifier != value)
                {
                    var oldValue = _identifier;
                    _identifier = value;
                    // Validate runs before the change event, so listeners of Identifier already
                    // see the refreshed validation state; the other validating setters follow the
                    // same order.
                    Validate();
                    FirePropertyChanged("Identifier");
                }
            }
        }

        #endregion public Identifier

        #region public Description

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        #endregion public Description

        #region public Name

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion public Name

        #region public StereoTypeName

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #endregion public StereoTypeName

        #region public StereoTypeId

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Unlike the string setters, this assigns and validates even for an equal value;
                // the event fires only for a real change, treating ids that differ just by version
                // as equal.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion public StereoTypeId

        #region public ValueStreamProject

        public ValueStreamDialogProjectViewModel ValueStreamProject
        {
            get { return _valueStreamProject; }
            set
            {
                // Compares by reference. A new child gets this model as parent before validation
                // and notification, and null is accepted to clear the child.
                if (!ReferenceEquals(_valueStreamProject, value))
                {
                    _valueStreamProject = value;
                    if (_valueStreamProject != null) { _valueStreamProject.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged("ValueStreamProject");
                }
            }
        }

        #endregion public ValueStreamProject

        #region public Element

        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    if (_element != null) { _element.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        #endregion public Element

        #region public CreateProjectDialog

        public ValueStreamDialogCreateProjectDialogModel CreateProjectDialog
        {
            get { return _createProjectDialog; }
            set
            {
                if (!ReferenceEquals(_createProjectDialog, value))
                {
                    _createProjectDialog = value;
                    if (_createProjectDialog != null) { _createProjectDialog.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged("CreateProjectDialog");
                }
            }
        }

        #endregion public CreateProjectDialog

        #region public Budgets

        private readonly ViewModelCollection<ValueStreamBudgetViewModel> _budgets = new ViewModelCollection<ValueStreamBudgetViewModel>();

        /// <summary>
        /// The handlers are attached here, before any CopyFromViewData call fills the list, so
        /// loaded budgets go through the same currency and validation handling as added ones.
        /// </summary>
        public ValueStreamDialogModel()
            : base()
        {
            Budgets = new ReadOnlyObservableCollection<ValueStreamBudgetViewModel>(_budgets);
            _budgets.CollectionChanged += BudgetsCollectionChanged;
            // A date edit on any budget re-checks all budgets and raises Budgets, because overlap
            // depends on the other budgets too.
            _budgets.Observe(this, (sender, e) =>
            {
                HandleBudgetChange(true);
            }, "ValidFrom", "ValidTo");
            _budgets.Observe(this, (sender, e) =>
            {
                // The sum is refreshed when a Budget amount changes and, through Observe, when a
                // budget is added or removed.
                BudgetSum = _budgets.Sum(c => c.Budget);
            }, nameof(ValueStreamBudgetViewModel.Budget));

            // Starts as an empty list, so it is not null until someone replaces it.
            FilePathsToUploadedXmiFiles = new List<string>();


            ObserveChildren(_budgets);
        }

        /// <summary>
        /// On Add, only the last new item gets the currency unit and becomes SelectedBudget. With a
        /// single add, as in CreateItemInBudgets, that item is the added budget; adding three at
        /// once would select only the third.
        /// </summary>
        private void BudgetsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                var valueStreamBudget = e.NewItems[e.NewItems.Count - 1] as ValueStreamBudgetViewModel;
                if (valueStreamBudget != null)
                {
                    valueStreamBudget.ProjectCurrencyUnit = ProjectCurrencyUnit;
                    SelectedBudget = valueStreamBudget;
                }
            }

            // Move keeps the same budgets, so it is skipped. Every other action re-checks the
            // budgets without raising Budgets, because the collection has already notified.
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                HandleBudgetChange(false);
            }
        }

        /// <summary>
        /// Combines range validation, overlap and per-budget validity into BudgetsAreValid and a
        /// single message. Overlap wins when both problems occur. For example, if two budgets share
        /// a month and a third has an invalid range, the message is the localized invalid-budget
        /// text, a space, the overlap text and a period.
        /// </summary>
        private void HandleBudgetChange(bool firePropertyChanged = true)
        {
            if (firePropertyChanged)
            {
                FirePropertyChanged("Budgets");
            }

            // The widest DateTime bounds are passed, so no outer window narrower than the full
            // range is imposed here.
            BudgetService.ValidateTimeRanges(_budgets, DateTime.MinValue, DateTime.MaxValue);

            var budgetsOverlap = BudgetService.AreBudgetIntervalsOverlapping(_budgets);
            var anyBudgetInvalid = _budgets.Any(b => !b.IsValid);
            BudgetsAreValid = !budgetsOverlap && !anyBudgetInvalid;

            string validationError = null;
            if (!BudgetsAreValid)
            {
                var errorDetails = budgetsOverlap ? LocalizationService.Localize("BudgetEditor_Overlap_Error") : LocalizationService.Localize("Budget_Date_Validation_Error");
                validationError = $"{LocalizationService.Localize("BudgetEditor_InValid_Error")} {errorDetails}.";
            }

            // A null message clears the error under this key. Validate never touches this key, so
            // a budget error stays until the budgets change again.
            SetValidationError("HandleBudgetChange", validationError);
        }

        public bool BudgetsAreValid
        {
            get { return _budgetsAreValid; }
            set
            {
                if (_budgetsAreValid != value)
                {
                    _budgetsAreValid = value;
                    FirePropertyChanged("BudgetsAreValid");
                }
            }
        }

        public double BudgetSum
        {
            get { return _budgetSum; }
            set
            {
                if (_budgetSum != value)
                {
                    _budgetSum = value;
                    FirePropertyChanged("BudgetSum");
                }
            }
        }

        #endregion public Budgets

        #endregion public properties

        #region private methods

        /// <summary>
        /// Each check below sets a null message for its own key, so Validate clears those errors
        /// and does not re-check the budgets.
        /// </summary>
        protected override void Validate()
        {
            ValidateIdentifier();
            ValidateDescription();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateValueStreamProject();
            ValidateElement();
            ValidateCreateProjectDialog();
            ValidateIsReadOnly();
            ValidateIsProjectCreated();
            ValidateIsProjectNewAssignedCreated();
            ValidateBudgets();
            ValidateContainerCurrencyUnit();
            ValidateContainerId();
            ValidateBudgetsAreValid();
            ValidateBudgetSum();
            ValidateSelectedBudget();
            ValidateFilePathsToUploadedXmiFiles();
        }

        #region private ValidateIdentifier

        private void ValidateIdentifier()
        {
            string message = null;
            SetValidationError("Identifier", message);
        }

        #endregion private ValidateIdentifier

        #region private ValidateDescription

        private void ValidateDescription()
        {
            string message = null;
            SetValidationError("Description", message);
        }

        #endregion private ValidateDescription

        #region private ValidateName

        private void ValidateName()
        {
            string message = null;
            SetValidationError("Name", message);
        }

        #endregion private ValidateName

        #region private ValidateStereoTypeName

        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError("StereoTypeName", message);
        }

        #endregion private ValidateStereoTypeName

        #region private ValidateStereoTypeId

        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError("StereoTypeId", message);
        }

        #endregion private ValidateStereoTypeId

        #region private ValidateValueStreamProject

        private void ValidateValueStreamProject()
        {
            string message = null;
            SetValidationError("ValueStreamProject", message);
        }

        #endregion private ValidateValueStreamProject

        #region private ValidateElement

        private void ValidateElement()
        {
            string message = null;
            SetValidationError("Element", message);
        }

        #endregion private ValidateElement

        #region private ValidateCreateProjectDialog

        private void ValidateCreateProjectDialog()
        {
            string message = null;
            SetValidationError("CreateProjectDialog", message);
        }

        #endregion private ValidateCreateProjectDialog

        #endregion private methods

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public bool IsProjectCreated
        {
            get { return _isProjectCreated; }
            set
            {
                if (_isProjectCreated != value)
                {
                    _isProjectCreated = value;
                    // Raises no event itself; RefreshCreateProjectInfo raises IsProjectCreated
                    // together with the two computed selections.
                    RefreshCreateProjectInfo();
                }
            }
        }

        public bool IsProjectNewAssignedCreated
        {
            get { return _isProjectNewAssigendCreated; }
            set
            {
                if (_isProjectNewAssigendCreated != value)
                {
                    _isProjectNewAssigendCreated = value;
                    FirePropertyChanged("IsProjectNewAssignedCreated");
                }
            }
        }

        /// <summary>
        /// Computed on each read from the create-project view: the selected organization, else the
        /// first listed one, else null. It is null when there is no CreateProjectDialog, and it has
        /// no setter, so only RefreshCreateProjectInfo announces changes.
        /// </summary>
        public OrganizationViewModel SelectedOrganization
        {
            get
            {
                if (CreateProjectDialog == null)
                {
                    return null;
                }

                var view = CreateProjectDialog.CreateProjectView;
                var organization = view.GetSelectedOrganization();
                if (organization != null)
                {
                    return organization;
                }

                return view.Organizations.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the template matching the view's SelectedTemplateId, or null when none is chosen
        /// or there is no dialog. A chosen id must exist in ProjectTemplates, because First throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public ProjectTemplateViewModel SelectedTemplate
        {
            get
            {
                if (CreateProjectDialog == null)
                {
                    return null;
                }
                var view = CreateProjectDialog.CreateProjectView;
                if (view.SelectedTemplateId != null)
                {
                    return view.ProjectTemplates.First(t => t.EntityId == view.SelectedTemplateId);
                }
                return null;
            }
        }

        /// <summary>
        /// Adds the three single children and then every budget after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_valueStreamProject);
            children.Add(_element);
            children.Add(_createProjectDialog);
            children.AddRange(_budgets);
            return children;
        }

        /// <summary>
        /// Single children are stored straight into their fields, bypassing the setters, so no
        /// Validate call or change event happens. Budgets go into the list, which does run
        /// BudgetsCollectionChanged, and the parent link is set for every key.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case ("ValueStreamProject"):
                    _valueStreamProject = (ValueStreamDialogProjectViewModel)childViewModel;
                    break;
                case ("Element"):
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                case ("CreateProjectDialog"):
                    _createProjectDialog = (ValueStreamDialogCreateProjectDialogModel)childViewModel;
                    break;
                case ("Budgets"):
                    _budgets.Add((ValueStreamBudgetViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// ContainerCurrencyUnit is set before the budget list is synced. The loop afterwards gives
        /// every budget, newly created ones included, the container unit and clears IsDirty, so
        /// loading alone does not count as an edit.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var modelData = (ValueStreamDialogData)viewData;

            Identifier = modelData.Identifier;
            Description = modelData.Description;
            Name = modelData.Name;
            StereoTypeName = modelData.StereoTypeName;
            StereoTypeId = modelData.StereoTypeId;
            ContainerCurrencyUnit = modelData.ContainerCurrencyUnit;
            ContainerId = modelData.ContainerId;
            ValueStreamProject = modelData.ValueStreamProject == null ? null : ViewModelFactory.GetOrCreate<ValueStreamDialogProjectViewModel>(this, modelData.ValueStreamProject);
            Element = modelData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, modelData.Element);
            CreateProjectDialog = modelData.CreateProjectDialog == null ? null : ViewModelFactory.GetOrCreate<ValueStreamDialogCreateProjectDialogModel>(this, modelData.CreateProjectDialog);
            _budgets.CopyFromViewDataCollection(this, modelData.Budgets);
            foreach (var budget in _budgets)
            {
                budget.ProjectCurrencyUnit = ContainerCurrencyUnit;
                budget.IsDirty = false;
            }
        }

        /// <summary>
        /// Writes back each editable value; StereoTypeName is read on load but not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var modelData = (ValueStreamDialogData)viewData;

            modelData.Identifier = Identifier;
            modelData.Description = Description;
            modelData.Name = Name;
            modelData.StereoTypeId = StereoTypeId;
            modelData.ContainerCurrencyUnit = ContainerCurrencyUnit;
            modelData.ContainerId = ContainerId;
            modelData.ValueStreamProject = ValueStreamProject == null ? null : ValueStreamProject.GetViewData<ValueStreamDialogProjectViewData>();
            modelData.Element = Element == null ? null : Element.GetViewData<CoreComponent.CoreViewDatas.ElementStateViewData>();
            modelData.CreateProjectDialog = CreateProjectDialog == null ? null : CreateProjectDialog.GetViewData<ValueStreamDialogCreateProjectDialogData>();
            modelData.Budgets = _budgets.GetViewDataCollection<ValueStreamBudgetViewData>();
        }

        /// <summary>
        /// Yields at most three ids and skips nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ContainerId != null)
            {
                yield return ContainerId;
            }
        }

        #region private ValidateIsReadOnly

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError("IsReadOnly", message);
        }

        #endregion private ValidateIsReadOnly

        #region private ValidateIsProjectCreated

        private void ValidateIsProjectCreated()
        {
            string message = null;
            SetValidationError("IsProjectCreated", message);
        }

        #endregion private ValidateIsProjectCreated

        #region private ValidateIsProjectNewAssignedCreated

        private void ValidateIsProjectNewAssignedCreated()
        {
            string message = null;
            SetValidationError("IsProjectNewAssignedCreated", message);
        }

        #endregion private ValidateIsProjectNewAssignedCreated

        public ReadOnlyObservableCollection<ValueStreamBudgetViewModel> Budgets { get; private set; }

        /// <summary>
        /// With localInitialization the budget is built here and initialized with this model's
        /// EntityId; otherwise ViewModelService creates it. Adding it raises CollectionChanged, so
        /// it gets the currency unit, becomes SelectedBudget and the budgets are re-checked before
        /// it is returned.
        /// </summary>
        public ValueStreamBudgetViewModel CreateItemInBudgets(bool localInitialization)
        {
            ValueStreamBudgetViewModel result;
            if (localInitialization)
            {
                result = new ValueStreamBudgetViewModel();
                result.InitNew(this.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ValueStreamBudgetViewModel>(this);
            }
            _budgets.Add(this, result);
            return result;
        }
        public void RemoveItemFromBudgets(ValueStreamBudgetViewModel item)
        {
            // Raises CollectionChanged with Remove, which re-checks the remaining budgets through
            // HandleBudgetChange.
            _budgets.Remove(item);
        }

        private void ValidateBudgets()
        {
            string message = null;
            SetValidationError("Budgets", message);
        }

        public string ContainerCurrencyUnit
        {
            get { return _containerCurrencyUnit; }
            set
            {
                if (_containerCurrencyUnit != value)
                {
                    var oldValue = _containerCurrencyUnit;
                    _containerCurrencyUnit = value;

                    // Pushes the new unit into each existing budget. ProjectCurrencyUnit is
                    // notified as well, because its getter reads the same field.
                    foreach (var budget in _budgets)
                    {
                        budget.ProjectCurrencyUnit = ContainerCurrencyUnit;
                    }

                    FirePropertyChanged("ProjectCurrencyUnit");
                    Validate();
                    FirePropertyChanged("ContainerCurrencyUnit");
                }
            }
        }

        public string ProjectCurrencyUnit
        {
            // same value as ContainerCurrencyUnit as there is currently no way to set a project local currency unit in the dialog
            get { return _containerCurrencyUnit; }
        }

        public ValueStreamBudgetViewModel SelectedBudget
        {
            get
            {
                return _selectedBudget;
            }
            set
            {
                if (SelectedBudget != value)
                {
                    _selectedBudget = value;
                    FirePropertyChanged(nameof(SelectedBudget));
                }
            }
        }

        public EntityId ContainerId
        {
            get { return _containerId; }
            set
            {
                var oldValue = _containerId;
                _containerId = value;
                Validate();
                // Same rule as StereoTypeId: it always assigns and validates, and notifies only on
                // a change that ignores version.
                if ((oldValue == null && _containerId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_containerId)))
                {
                    FirePropertyChanged("ContainerId");
                }
            }
        }


        private void ValidateContainerCurrencyUnit()
        {
            string message = null;
            SetValidationError("ContainerCurrencyUnit", message);
        }

        private void ValidateContainerId()
        {
            string message = null;
            SetValidationError("ContainerId", message);
        }

        private void ValidateBudgetsAreValid()
        {
            string message = null;
            SetValidationError("BudgetsAreValid", message);
        }

        private void ValidateBudgetSum()
        {
            string message = null;
            SetValidationError("BudgetSum", message);

        }

        private void ValidateSelectedBudget()
        {
            string message = null;
            SetValidationError(nameof(SelectedBudget), message);
        }

        /// <summary>
        /// Raises change events for the two computed selections, which have no setters to do it,
        /// plus IsProjectCreated.
        /// </summary>
        public void RefreshCreateProjectInfo()
        {
            FirePropertyChanged(nameof(SelectedOrganization));
            FirePropertyChanged(nameof(SelectedTemplate));
            FirePropertyChanged(nameof(IsProjectCreated));
        }

        /// <summary>
        /// Raises no change event and is not part of CopyToViewData; the constructor gives it an
        /// empty list.
        /// </summary>
        public List<string> FilePathsToUploadedXmiFiles
        {
            get
            {
                return _filePathsToUploadedXmiFiles;
            }
            set
            {
                if (_filePathsToUploadedXmiFiles != value)
                {
                    var oldValue = _filePathsToUploadedXmiFiles;
                    _filePathsToUploadedXmiFiles = value;
                }
            }
        }

        private void ValidateFilePathsToUploadedXmiFiles()
        {
            string message = null;
            SetValidationError(nameof(FilePathsToUploadedXmiFiles), message);
        }
    }
}
