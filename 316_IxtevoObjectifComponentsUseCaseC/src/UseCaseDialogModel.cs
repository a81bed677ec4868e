/*
 * Holds the editable state of a use-case dialog: scalar fields, single child view models and
 * several child collections, loaded from and written back to a UseCaseDialogData. CopyFromViewData
 * pushes incoming values through the property setters and collection copiers. It then removes
 * blank extension points and appends a fresh one when every remaining point has a name.
 * CopyToViewData does the reverse, dropping nameless extension points and a basic flow that has
 * neither steps nor alternatives. Most data setters re-run Validate, which runs the per-property
 * checks, and only the name and the element's stereotype can yield an error message. Switching to
 * the flows tab lazily builds start and end step markers and a basic flow with one initial step.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    #region Using Statements
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    #endregion

    #region Ria generated code

    /// <summary>
    /// Ties this model to UseCaseDialogData. CopyFromViewData and CopyToViewData cast their
    /// argument to that type, so passing any other view data type throws an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(UseCaseDialogData))]
    public class UseCaseDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        /// <summary>
        /// Callback stored for whoever hosts the dialog. Nothing in this class invokes it, it is
        /// neither loaded from nor saved to the view data, and its validator always clears the
        /// error.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// properties that only set the dirty flag in case of distinct value set.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => _ignoredProperties;
        /// <summary>
        /// Both named properties are populated on load, AccumulatedPlannedWorkload from the view
        /// data, and neither is written back by CopyToViewData. The array is allocated once per
        /// instance and returned by the override above.
        /// </summary>
        private readonly string[] _ignoredProperties = new[]
        {
            nameof(AccumulatedPlannedWorkload),
            nameof(IsAccumulatedPlannedWorkloadLoaded)
        };

        #region Properties defined in the metamodel

        #region SelectedFileProduct

        private UseCaseAttachRshipViewModel _selectedFileProduct;
        /// <summary>
        /// Selection setters like this one pass false as the second argument of FirePropertyChanged
        /// and skip Validate, unlike the data setters further down. The selection is neither loaded
        /// from nor written to the view data.
        /// </summary>
        public UseCaseAttachRshipViewModel SelectedFileProduct
        {
            get { return _selectedFileProduct; }
            set
            {
                if (_selectedFileProduct != value)
                {
                    _selectedFileProduct = value;
                    FirePropertyChanged(nameof(SelectedFileProduct), false);
                }
            }
        }

        #endregion

        #region SelectedUseCaseStoryItemText

        private string _SelectedUseCaseStoryItemText;
        public string SelectedUseCaseStoryItemText
        {
            get { return _SelectedUseCaseStoryItemText; }
            set
            {
                if (_SelectedUseCaseStoryItemText != value)
                {
                    _SelectedUseCaseStoryItemText = value;
                    FirePropertyChanged(nameof(SelectedUseCaseStoryItemText), false);
                }
            }
        }

        #endregion

        #region SelectedUseCaseStory

        private UseCaseStoryViewModel _SelectedUseCaseStory;
        public UseCaseStoryViewModel SelectedUseCaseStory
        {
            get { return _SelectedUseCaseStory; }
            set
            {
                if (_SelectedUseCaseStory != value)
                {
                    _SelectedUseCaseStory = value;
                    FirePropertyChanged(nameof(SelectedUseCaseStory), false);
                }
            }
        }

        #endregion

        #region EndFlowStep

        private UseCaseFlowStepViewModel _EndFlowStep;
        /// <summary>
        /// The setter is private, and only InitStartEndStep assigns it. The step is not part of
        /// GetChildren or of the saved view data.
        /// </summary>
        public UseCaseFlowStepViewModel EndFlowStep
        {
            get { return _EndFlowStep; }
            private set
            {
                if (_EndFlowStep != value)
                {
                    _EndFlowStep = value;
                    FirePropertyChanged(nameof(EndFlowStep), false);
                }
            }
        }

        #endregion

        #region StartFlowStep

        private UseCaseFlowStepViewModel _startFlowStep;
        /// <summary>
        /// Counterpart of EndFlowStep with FlowStepKind.Start; it has the same private setter and
        /// is likewise created only by InitStartEndStep.
        /// </summary>
        public UseCaseFlowStepViewModel StartFlowStep
        {
            get { return _startFlowStep; }
            private set
            {
                if (_startFlowStep != value)
                {
                    _startFlowStep = value;
                    FirePropertyChanged(nameof(StartFlowStep), false);
                }
            }
        }

        #endregion

        #region ExtensionPoints

        /// <summary>
        /// Backing list behind the ExtensionPoints wrapper built in the constructor. All mutation
        /// goes through the create and remove methods, ExtendExtensionPointCollection, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<UseCaseExtensionPointViewModel> _extensionPoints = new ViewModelCollection<UseCaseExtensionPointViewModel>();
        public ReadOnlyObservableCollection<UseCaseExtensionPointViewModel> ExtensionPoints { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and InitNew gives it this model's
        /// EntityId and this model as parent. With false, ViewModelService.InitViewModel builds it.
        /// Either way the item is appended to the collection and returned so the caller can fill it
        /// in.
        /// </summary>
        public UseCaseExtensionPointViewModel CreateItemInExtensionPoints(bool localInitialization)
        {
            UseCaseExtensionPointViewModel result;

            if (localInitialization)
            {
                result = new UseCaseExtensionPointViewModel();
                result.InitNew(this.EntityId, parent: this);
            }
            else
            {
                result = ViewModelService.InitViewModel<UseCaseExtensionPointViewModel>(this);
            }

            _extensionPoints.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from the backing list, and the read-only ExtensionPoints view reflects
        /// the change.
        /// </summary>
        public void RemoveItemFromExtensionPoints(UseCaseExtensionPointViewModel item)
        {
            _extensionPoints.Remove(item);
        }

        /// <summary>
        /// Adds a new empty UseCaseExtensionPoint if all Extension Points are filled
        /// Does nothing if we have an empty Extension Point
        /// </summary>
        internal void ExtendExtensionPointCollection()
        {
            ExtendExtensionPointCollection(false);
        }

        /// <summary>
        /// A point counts as blank when its Name is null or empty. Without the flag, all blank
        /// points but the last are removed unless they carry a Condition; for example, A named with
        /// B and C blank and conditionless gives A, C. With the flag, every blank point without a
        /// Condition is removed. A fresh blank point is then appended when every remaining point
        /// has a name, so the same input becomes A plus one new point.
        /// </summary>
        private void ExtendExtensionPointCollection(bool removeExtensionPointsWithEmptyName)
        {
            List<UseCaseExtensionPointViewModel> emptyExtensionPoints = new List<UseCaseExtensionPointViewModel>();
            // Blank points are copied into a separate list first, so the removals below do not
            // change the sequence being enumerated.
            foreach (UseCaseExtensionPointViewModel extensionPoint in _extensionPoints.Where(p => string.IsNullOrEmpty(p.Name)))
            {
                emptyExtensionPoints.Add(extensionPoint);
            }

            // Remove extension points created via backend.
            if (removeExtensionPointsWithEmptyName)
            {
                // Blank points that have a Condition survive this pass, and their presence later
                // stops a new blank from being appended.
                foreach (var extensionPoint in emptyExtensionPoints.Where(p => string.IsNullOrEmpty(p.Condition)))
                {
                    _extensionPoints.Remove(extensionPoint);
                }

                // Clearing forces the Count == 0 branch, so the decision to append rests only on
                // whether every remaining point has a name.
                emptyExtensionPoints.Clear();
            }

            if (emptyExtensionPoints.Count == 0)
            {
                // create a new empty if no empty (and not yet filled) exist
                if (_extensionPoints.All(ext => !string.IsNullOrEmpty(ext.Name)))
                {
                    CreateItemInExtensionPoints(true);
                }

                return;
            }

            // The Count - 1 bound leaves the last blank entry untouched. With a single blank
            // entry, the loop body never runs.
            for (int i = 0; i < emptyExtensionPoints.Count - 1; i++)
            {
                // delete exceeded empties - intentionally we leave one
                var emptyExtensionPoint = emptyExtensionPoints.ElementAt(i);
                // A blank entry whose Condition is filled in is kept, even when it is not the last
                // one.
                if (String.IsNullOrEmpty(emptyExtensionPoint.Condition))
                {
                    _extensionPoints.Remove(emptyExtensionPoint);
                }
            }
        }

        #endregion ExtensionPoints

        #region AdditionalChildren

        /// <summary>
        /// Holds children of any ViewModel type. It is filled only by AddChild and
        /// CopyFromViewData, observed from the constructor, and not written back in CopyToViewData.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        #endregion

        #region ChildGoalDerivedUseCaseRshps

        private readonly ViewModelCollection<DerivingGoalViewModel> _childGoalDerivedUseCaseRshps = new ViewModelCollection<DerivingGoalViewModel>();
        public ReadOnlyObservableCollection<DerivingGoalViewModel> ChildGoalDerivedUseCaseRshps { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInExtensionPoints, applied to the goal relationship
        /// collection.
        /// </summary>
        public DerivingGoalViewModel CreateItemInChildGoalDerivedUseCaseRshps(bool localInitialization)
        {
            DerivingGoalViewModel result;

            if (localInitialization)
            {
                result = new DerivingGoalViewModel();
                result.InitNew(this.EntityId, parent: this);
            }
            else
            {
                result = ViewModelService.InitViewModel<DerivingGoalViewModel>(this);
            }

            _childGoalDerivedUseCaseRshps.Add(this, result);
            return result;
        }

        #endregion

        #region SelectedGoal

        private DerivingGoalViewModel _selectedGoal;
        public DerivingGoalViewModel SelectedGoal
        {
            get { return _selectedGoal; }
            set
            {
                if (_selectedGoal != value)
                {
                    _selectedGoal = value;
                    FirePropertyChanged(nameof(SelectedGoal), false);
                }
            }
        }

        public void RemoveItemFromChildGoalDerivedUseCaseRshps(DerivingGoalViewModel item)
        {
            _childGoalDerivedUseCaseRshps.Remove(item);
        }

        /// <summary>
        /// Like most Validate methods in this class, it always passes a null message, which clears
        /// any error recorded for the property. Only ValidateName and ValidateElement can report an
        /// error.
        /// </summary>
        private void ValidateSelectedGoal()
        {
            String errorMessage = null;
            SetValidationError(nameof(SelectedGoal), errorMessage);
        }

        #endregion
        #region PreCondition

        private string _preCondition;
        public string PreCondition
        {
            get { return _preCondition; }
            set
            {
                // Data setters compare first and then run the full Validate before raising the
                // notification, so listeners reacting to the change already see current validation
                // errors. Assigning an equal string does nothing at all.
                if (_preCondition != value)
                {
                    _preCondition = value;
                    Validate();
                    FirePropertyChanged(nameof(PreCondition));
                }
            }
        }

        #endregion
        #region SuccessGuarantee

        private string _successGuarantee;
        public string SuccessGuarantee
        {
            get { return _successGuarantee; }
            set
            {
                if (_successGuarantee != value)
                {
                    _successGuarantee = value;
                    Validate();
                    FirePropertyChanged(nameof(SuccessGuarantee));
                }
            }
        }

        #endregion
        #region MinimalGuarantee

        private string _minimalGuarantee;
        public string MinimalGuarantee
        {
            get { return _minimalGuarantee; }
            set
            {
                if (_minimalGuarantee != value)
                {
                    _minimalGuarantee = value;
                    Validate();
                    FirePropertyChanged(nameof(MinimalGuarantee));
                }
            }
        }

        #endregion

        #region CommunicatingActors

        private readonly ViewModelCollection<CommunicatingActorViewModel> _communicatingActors = new ViewModelCollection<CommunicatingActorViewModel>();
        public ReadOnlyObservableCollection<CommunicatingActorViewModel> CommunicatingActors { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInExtensionPoints. The new actor is appended before
        /// it is returned, so it appears in CommunicatingActors immediately.
        /// </summary>
        public CommunicatingActorViewModel CreateItemInCommunicatingActors(bool localInitialization)
        {
            CommunicatingActorViewModel result;

            if (localInitialization)
            {
                result = new CommunicatingActorViewModel();
                result.InitNew(this.EntityId, parent: this);
            }
            else
            {
                result = ViewModelService.InitViewModel<CommunicatingActorViewModel>(this);
            }

            _communicatingActors.Add(this, result);
            return result;
        }

        public void RemoveItemFromCommunicatingActors(CommunicatingActorViewModel item)
        {
            _communicatingActors.Remove(item);
        }

        private void ValidatePreCondition()
        {
            String errorMessage = null;
            SetValidationError(nameof(PreCondition), errorMessage);
        }
        private void ValidateSuccessGuarantee()
        {
            String errorMessage = null;
            SetValidationError(nameof(SuccessGuarantee), errorMessage);
        }
        private void ValidateMinimalGuarantee()
        {
            String errorMessage = null;
            SetValidationError(nameof(MinimalGuarantee), errorMessage);
        }
        private void ValidateSubElementsSortCriteria()
        {
            String errorMessage = null;
            // The key is a string literal because this class declares no property of that name.
            SetValidationError("SubElementsSortCriteria", errorMessage);
        }
        #endregion

        #region SelectedActor

        private CommunicatingActorViewModel _selectedActor;
        public CommunicatingActorViewModel SelectedActor
        {
            get { return _selectedActor; }
            set
            {
                if (_selectedActor != value)
                {
                    _selectedActor = value;
                    FirePropertyChanged(nameof(SelectedActor), false);
                }
            }
        }

        private void ValidateSelectedActor()
        {
            String errorMessage = null;
            SetValidationError(nameof(SelectedActor), errorMessage);
        }

        #endregion
        #region LastOpenedDiagram
        private ViewModel _lastOpenedDiagram;
        public ViewModel LastOpenedDiagram
        {
            get
            {
                // When the parent is a UseCaseNodeDialogModel, the parent's value wins and the
                // local field is ignored on read. Otherwise the local field is returned.
                if (ParentViewModel != null && ParentViewModel is UseCaseNodeDialogModel)
                {
                    return ((UseCaseNodeDialogModel)ParentViewModel).LastOpenedDiagram;
                }
                return _lastOpenedDiagram;
            }
            set
            {
                // The value is written to the parent, when it is a UseCaseNodeDialogModel, and to
                // the local field, so the local copy still holds it if the model is read without
                // that parent. No notification or validation is raised here.
                if (ParentViewModel != null && ParentViewModel is UseCaseNodeDialogModel)
                {
                    ((UseCaseNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
                }

                _lastOpenedDiagram = value;
            }
        }

        private void ValidateLastOpenedDiagram()
        {
            String errorMessage = null;
            SetValidationError(nameof(LastOpenedDiagram), errorMessage);
        }
        #endregion

        #region IsReadOnly

        /// <summary>
        /// Starts as true, so the dialog is read-only until something sets it to false.
        /// CopyFromViewData does not touch it.
        /// </summary>
        private bool _isReadOnly = true;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsReadOnly), errorMessage);
        }

        #endregion

        #region Element

        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    // The new element is reparented to this model before Validate runs, and
                    // ValidateElement then checks its StereoTypeId. This setter does not refresh
                    // IsArchitectureComponentEnabled; only SetArchitectureComponentEnabledFlag
                    // does.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        /// <summary>
        /// String.IsNullOrEmpty rejects null and the empty string but accepts whitespace, so a name
        /// consisting of a single space passes. The message text is looked up through the
        /// localization key.
        /// </summary>
        private void ValidateName()
        {
            String errorMessage = null;
            if (String.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateTabPositionSettings()
        {
            String errorMessage = null;
            SetValidationError(nameof(TabPositionSettings), errorMessage);
        }

        #region TabPositionSettings

        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        #endregion

        private void ValidateExtensionPoints()
        {
            String errorMessage = null;
            SetValidationError(nameof(ExtensionPoints), errorMessage);
        }
        private void ValidateChildGoalDerivedUseCaseRshps()
        {
            String errorMessage = null;
            SetValidationError(nameof(ChildGoalDerivedUseCaseRshps), errorMessage);
        }
        private void ValidateCommunicatingActors()
        {
            String errorMessage = null;
            SetValidationError(nameof(CommunicatingActors), errorMessage);
        }
        #endregion

        #region IsFlowsTabSelected
        private bool _IsFlowsTabSelected;
        public bool IsFlowsTabSelected
        {
            get { return _IsFlowsTabSelected; }
            set
            {
                if (_IsFlowsTabSelected != value)
                {
                    _IsFlowsTabSelected = value;
                    // No change notification is raised. Only a change from false to true calls
                    // InitBasicFlow, so setting true twice in a row runs it once, and switching
                    // back to false only stores the value.
                    if (_IsFlowsTabSelected == true)
                    {
                        InitBasicFlow();
                    }
                }
            }
        }

        #endregion

        #region BasicFlow

        private UseCaseFlowViewModel _basicFlow;
        public UseCaseFlowViewModel BasicFlow
        {
            get { return _basicFlow; }
            set
            {
                if (_basicFlow != value)
                {
                    _basicFlow = value;
                    // The new flow is reparented before validation. AddChild assigns the field
                    // directly and therefore bypasses this setter.
                    if (_basicFlow != null)
                    {
                        _basicFlow.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(BasicFlow));
                }
            }
        }

        /// <summary>
        /// Returns true when it created the basic flow or its first step, and false when both
        /// already existed; assigning a missing IntermediaryId or name does not count. For example,
        /// a new dialog with no flow gets start and end steps, a flow with a fresh Guid, the
        /// localized name and one Base step, and returns true. An immediate second call returns
        /// false.
        /// </summary>
        public bool InitBasicFlow()
        {
            bool basicFlowInit = false;
            // Start and end markers are ensured on every call, whether or not the flow itself
            // needs to be created.
            InitStartEndStep();
            if (this.BasicFlow == null)
            {
                BasicFlow = new UseCaseFlowViewModel();
                BasicFlow.InitNew(EntityId, parent: this);
                basicFlowInit = true;

            }
            // A flow loaded without an IntermediaryId, or one just created, gets a new random
            // Guid.
            if (BasicFlow.IntermediaryId == Guid.Empty)
            {
                BasicFlow.IntermediaryId = Guid.NewGuid();
            }
            if (String.IsNullOrEmpty(BasicFlow.Name))
            {
                BasicFlow.Name = LocalizationService.Localize("StoriesControl_BasicFlowName");
            }
            if (BasicFlow.UseCaseFlowSteps.Count == 0)
            {
                // The position is obtained before the step is created and added, and then assigned
                // to it. UpdateSteps runs only after the position, kind and name have been set.
                long suggestedPosition = BasicFlow.GetNextAvailablePosition();
                UseCaseFlowStepViewModel firstStep = BasicFlow.CreateItemInUseCaseFlowSteps(true);
                firstStep.Position = suggestedPosition;
                firstStep.FlowStepKind = FlowStepKind.Base;
                firstStep.InitFlowStepName();
                BasicFlow.UpdateSteps();
                basicFlowInit = true;
            }

            return basicFlowInit;
        }

        private void ValidateBasicFlow()
        {
            String errorMessage = null;
            SetValidationError(nameof(BasicFlow), errorMessage);
        }

        #endregion

        #region UseCaseStories

        private readonly ViewModelCollection<UseCaseStoryViewModel> _useCaseStories = new ViewModelCollection<UseCaseStoryViewModel>();
        public ReadOnlyObservableCollection<UseCaseStoryViewModel> UseCaseStories { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInExtensionPoints, applied to the stories collection.
        /// </summary>
        public UseCaseStoryViewModel CreateItemInUseCaseStories(bool localInitialization)
        {
            UseCaseStoryViewModel result;

            if (localInitialization)
            {
                result = new UseCaseStoryViewModel();
                result.InitNew(this.EntityId, parent: this);
            }
            else
            {
                result = ViewModelService.InitViewModel<UseCaseStoryViewModel>(this);
            }

            _useCaseStories.Add(this, result);
            return result;
        }

        public void RemoveItemFromUseCaseStories(UseCaseStoryViewModel item)
        {
            _useCaseStories.Remove(item);
        }

        private void ValidateUseCaseStories()
        {
            String errorMessage = null;
            SetValidationError(nameof(UseCaseStories), errorMessage);
        }
        #endregion
        private void ValidateEndFlowStep()
        {
            String errorMessage = null;
            SetValidationError(nameof(EndFlowStep), errorMessage);
        }
        private void ValidateStartFlowStep()
        {
            String errorMessage = null;
            SetValidationError(nameof(StartFlowStep), errorMessage);
        }
        private void ValidateSelectedUseCaseStoryItemText()
        {
            String errorMessage = null;
            SetValidationError(nameof(SelectedUseCaseStoryItemText), errorMessage);
        }
        private void ValidateSelectedUseCaseStory()
        {
            String errorMessage = null;
            SetValidationError(nameof(SelectedUseCaseStory), errorMessage);
        }

        #region Identifier

        private String _identifier;
        public String Identifier
        {
            get { return _identifier; }
            // The setter is internal. CopyFromViewData fills the value, but CopyToViewData does
            // not write it back.
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        private void ValidateIdentifier()
        {
            String errorMessage = null;
            SetValidationError(nameof(Identifier), errorMessage);
        }

        #region IsFlowsTabSelected

        private void ValidateIsFlowsTabSelected()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsFlowsTabSelected), errorMessage);
        }

        private void ValidateAdditionalChildren()
        {
            String errorMessage = null;
            SetValidationError(nameof(AdditionalChildren), errorMessage);
        }

        #endregion

        #region ChildUseCaseAttachRships

        private readonly ViewModelCollection<UseCaseAttachRshipViewModel> _childUseCaseAttachRships = new ViewModelCollection<UseCaseAttachRshipViewModel>();
        public ReadOnlyObservableCollection<UseCaseAttachRshipViewModel> ChildUseCaseAttachRships { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInExtensionPoints, applied to the attach relationship
        /// collection.
        /// </summary>
        public UseCaseAttachRshipViewModel CreateItemInChildUseCaseAttachRships(bool localInitialization)
        {
            UseCaseAttachRshipViewModel result;

            if (localInitialization)
            {
                result = new UseCaseAttachRshipViewModel();
                result.InitNew(this.EntityId, parent: this);
            }
            else
            {
                result = ViewModelService.InitViewModel<UseCaseAttachRshipViewModel>(this);
            }

            _childUseCaseAttachRships.Add(this, result);
            return result;
        }

        public void RemoveItemFromChildUseCaseAttachRships(UseCaseAttachRshipViewModel item)
        {
            _childUseCaseAttachRships.Remove(item);
        }

        private void ValidateChildUseCaseAttachRships()
        {
            String errorMessage = null;
            SetValidationError(nameof(ChildUseCaseAttachRships), errorMessage);
        }

        private void ValidateSelectedFileProduct()
        {
            String errorMessage = null;
            SetValidationError(nameof(SelectedFileProduct), errorMessage);
        }
        #endregion

        #endregion

        #region Abstract

        private bool _abstract;
        public bool Abstract
        {
            get { return _abstract; }
            set
            {
                if (_abstract != value)
                {
                    _abstract = value;
                    Validate();
                    FirePropertyChanged(nameof(Abstract));
                }
            }
        }

        #endregion
        #region ShortDescription

        private string _shortDescription;
        public string ShortDescription
        {
            get { return _shortDescription; }
            set
            {
                if (_shortDescription != value)
                {
                    _shortDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(ShortDescription));
                }
            }
        }

        #endregion
        #region Name

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion
        #region IsCreateFromGoalDerivedUseCaseDialog
        /// <summary>
        /// Plain auto-property with no notification or validation behaviour. It is not part of the
        /// view data copied in either direction.
        /// </summary>
        internal bool IsCreateFromGoalDerivedUseCaseDialog { get; set; }

        private void ValidateIsCreateFromGoalDerivedUseCaseDialog()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsCreateFromGoalDerivedUseCaseDialog), errorMessage);
        }
        #endregion
        #region PlannedWorkload

        private long _plannedWorkload;
        /// <summary>
        /// Copied in both directions. Any long is accepted, since its validator never reports an
        /// error.
        /// </summary>
        public long PlannedWorkload
        {
            get { return _plannedWorkload; }
            set
            {
                if (_plannedWorkload != value)
                {
                    _plannedWorkload = value;
                    Validate();
                    FirePropertyChanged(nameof(PlannedWorkload));
                }
            }
        }

        #endregion
        #region IsFixed

        private bool _isFixed;
        public bool IsFixed
        {
            get { return _isFixed; }
            set
            {
                if (_isFixed != value)
                {
                    _isFixed = value;
                    Validate();
                    FirePropertyChanged(nameof(IsFixed));
                }
            }
        }

        #endregion

        #region AccumulatedPlannedWorkload

        private long _accumulatedPlannedWorkload;
        /// <summary>
        /// Loaded from the view data but not saved. It is also listed in the ignored-properties
        /// array near the top.
        /// </summary>
        public long AccumulatedPlannedWorkload
        {
            get { return _accumulatedPlannedWorkload; }
            set
            {
                if (_accumulatedPlannedWorkload != value)
                {
                    _accumulatedPlannedWorkload = value;
                    Validate();
                    FirePropertyChanged(nameof(AccumulatedPlannedWorkload));
                }
            }
        }

        #endregion

        #region PlannedWorkload

        private void ValidatePlannedWorkload()
        {
            String errorMessage = null;
            SetValidationError(nameof(PlannedWorkload), errorMessage);
        }

        #endregion
        #region IsFixed

        private void ValidateIsFixed()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsFixed), errorMessage);
        }

        #endregion

        #region AccumulatedPlannedWorkload

        private void ValidateAccumulatedPlannedWorkload()
        {
            String errorMessage = null;
            SetValidationError(nameof(AccumulatedPlannedWorkload), errorMessage);
        }

        #endregion
        #region IsAccumulatedPlannedWorkloadLoaded

        private bool _isAccumulatedPlannedWorkloadLoaded;
        public bool IsAccumulatedPlannedWorkloadLoaded
        {
            get { return _isAccumulatedPlannedWorkloadLoaded; }
            set
            {
                if (_isAccumulatedPlannedWorkloadLoaded != value)
                {
                    _isAccumulatedPlannedWorkloadLoaded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsAccumulatedPlannedWorkloadLoaded));
                }
            }
        }

        #endregion
        #region IsAccumulatedPlannedWorkloadLoaded

        private void ValidateIsAccumulatedPlannedWorkloadLoaded()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsAccumulatedPlannedWorkloadLoaded), errorMessage);
        }

        #endregion
        #region ArchitectureComponentName

        private string _architectureComponentName;
        public string ArchitectureComponentName
        {
            get { return _architectureComponentName; }
            set
            {
                if (_architectureComponentName != value)
                {
                    _architectureComponentName = value;
                    Validate();
                    FirePropertyChanged(nameof(ArchitectureComponentName));
                }
            }
        }

        #endregion
        #region ArchitectureComponentId

        private EntityId _architectureComponentId;
        public EntityId ArchitectureComponentId
        {
            get { return _architectureComponentId; }
            set
            {
                // Unlike the other setters, this one always stores the value and re-derives
                // CanOpenArchitectureComponent and validation. It raises a notification only when
                // going from null to an id, or when the ids differ ignoring version. For example,
                // replacing an id with the same id at a newer version stores it without notifying.
                var orig = _architectureComponentId;
                _architectureComponentId = value;
                // True only for a non-null id whose HasListAccessKind check passes.
                CanOpenArchitectureComponent = _architectureComponentId != null && _architectureComponentId.HasListAccessKind();
                Validate();
                if ((orig == null && _architectureComponentId != null) ||
                    (orig != null && !orig.EqualsIgnoreVersion(_architectureComponentId)))
                {
                    FirePropertyChanged(nameof(ArchitectureComponentId));
                }
            }
        }

        #endregion
        #region CanOpenArchitectureComponent
        private bool _canOpenArchitectureComponent;
        public bool CanOpenArchitectureComponent
        {
            get { return _canOpenArchitectureComponent; }
            set
            {
                if (_canOpenArchitectureComponent != value)
                {
                    _canOpenArchitectureComponent = value;
                    FirePropertyChanged(nameof(CanOpenArchitectureComponent));
                }
            }
        }
        #endregion

        #region ArchitectureComponentName

        private void ValidateArchitectureComponentName()
        {
            String errorMessage = null;
            SetValidationError(nameof(ArchitectureComponentName), errorMessage);
        }

        #endregion
        #region ArchitectureComponentId

        private void ValidateArchitectureComponentId()
        {
            String errorMessage = null;
            SetValidationError(nameof(ArchitectureComponentId), errorMessage);
        }

        #endregion ArchitectureComponentId
        #region IsArchitectureComponentEnabled
        private bool _isArchitectureComponentEnabled;
        public bool IsArchitectureComponentEnabled
        {
            get { return _isArchitectureComponentEnabled; }
            set
            {
                if (_isArchitectureComponentEnabled != value)
                {
                    _isArchitectureComponentEnabled = value;
                    Validate();
                    FirePropertyChanged(nameof(IsArchitectureComponentEnabled));
                }
            }
        }

        /// <summary>
        /// The flag is set when an Element is present and cleared otherwise. It is called at the
        /// end of CopyFromViewData, and the Element setter does not call it, so a later element
        /// change leaves the flag as it was.
        /// </summary>
        private void SetArchitectureComponentEnabledFlag()
        {
            if (Element == null)
            {
                IsArchitectureComponentEnabled = false;
            }
            else
            {
                IsArchitectureComponentEnabled = true;
            }
        }

        private void ValidateCanOpenArchitectureComponent()
        {
            String errorMessage = null;
            SetValidationError(nameof(CanOpenArchitectureComponent), errorMessage);
        }

        private void ValidateIsArchitectureComponentEnabled()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsArchitectureComponentEnabled), errorMessage);
        }
        #endregion

        #region DialogResult
        /// <summary>
        /// Nullable result with no notification; nothing in this class assigns it.
        /// </summary>
        public bool? DialogResult { get; set; }

        private void ValidateDialogResult()
        {
            String errorMessage = null;
            SetValidationError(nameof(DialogResult), errorMessage);
        }

        private void ValidateProcessResultAction()
        {
            String errorMessage = null;
            SetValidationError(nameof(ProcessResultAction), errorMessage);
        }
        #endregion

        #region DialogSettings

        private DialogSettingsViewModel _dialogSettings;

        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        private void ValidateDialogSettings()
        {
            String errorMessage = null;
            SetValidationError(nameof(DialogSettings), errorMessage);
        }

        /// <summary>
        /// A missing DialogSettings yields 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Same fallback as GetCustomWidth, applied to the height.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        #region ElementDialogHistoryView

        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            // The setter is private, so only CopyFromViewData assigns it. The value is loaded but
            // not written back by CopyToViewData.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(ElementDialogHistoryView));
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            String errorMessage = null;
            SetValidationError(nameof(ElementDialogHistoryView), errorMessage);
        }
        #endregion
        #endregion

        #endregion

        /// <summary>
        /// Each public collection is a read-only view over its private backing list. Validate runs
        /// once here, so a fresh model already carries errors for the null Name and the missing
        /// Element. ObserveChildren is then called for all six backing lists.
        /// </summary>
        public UseCaseDialogModel() : base()
        {
            ExtensionPoints = new ReadOnlyObservableCollection<UseCaseExtensionPointViewModel>(_extensionPoints);
            ChildGoalDerivedUseCaseRshps = new ReadOnlyObservableCollection<DerivingGoalViewModel>(_childGoalDerivedUseCaseRshps);
            CommunicatingActors = new ReadOnlyObservableCollection<CommunicatingActorViewModel>(_communicatingActors);
            UseCaseStories = new ReadOnlyObservableCollection<UseCaseStoryViewModel>(_useCaseStories);
            ChildUseCaseAttachRships = new ReadOnlyObservableCollection<UseCaseAttachRshipViewModel>(_childUseCaseAttachRships);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            Validate();

            ObserveChildren(_extensionPoints);
            ObserveChildren(_childGoalDerivedUseCaseRshps);
            ObserveChildren(_communicatingActors);
            ObserveChildren(_useCaseStories);
            ObserveChildren(_childUseCaseAttachRships);
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// Calls 39 per-property validators in a fixed order. Since most data setters call this
        /// method, one property change refreshes the errors of all those properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateAbstract();
            ValidateShortDescription();
            ValidateName();
            ValidateExtensionPoints();
            ValidateAdditionalChildren();
            ValidateChildGoalDerivedUseCaseRshps();
            ValidateSelectedGoal();
            ValidatePreCondition();
            ValidateSuccessGuarantee();
            ValidateMinimalGuarantee();
            ValidateCommunicatingActors();
            ValidateSelectedActor();
            ValidateLastOpenedDiagram();
            ValidateIsReadOnly();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateBasicFlow();
            ValidateUseCaseStories();
            ValidateEndFlowStep();
            ValidateStartFlowStep();
            ValidateSelectedUseCaseStoryItemText();
            ValidateSelectedUseCaseStory();
            ValidateIdentifier();
            ValidateIsFlowsTabSelected();
            ValidateChildUseCaseAttachRships();
            ValidateSelectedFileProduct();
            ValidateIsCreateFromGoalDerivedUseCaseDialog();
            ValidatePlannedWorkload();
            ValidateIsFixed();
            ValidateAccumulatedPlannedWorkload();
            ValidateIsAccumulatedPlannedWorkloadLoaded();
            ValidateArchitectureComponentName();
            ValidateArchitectureComponentId();
            ValidateCanOpenArchitectureComponent();
            ValidateIsArchitectureComponentEnabled();
            ValidateDialogResult();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        /// <summary>
        /// Always clears the error for Abstract; any bool is accepted.
        /// </summary>
        private void ValidateAbstract()
        {
            String errorMessage = null;
            SetValidationError(nameof(Abstract), errorMessage);
        }

        private void ValidateShortDescription()
        {
            String errorMessage = null;
            SetValidationError(nameof(ShortDescription), errorMessage);
        }

        /// <summary>
        /// Reports the stereotype error both when there is no Element and when the Element has a
        /// null StereoTypeId.
        /// </summary>
        private void ValidateElement()
        {
            String errorMessage = null;
            if (_element == null || _element.StereoTypeId == null)
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            SetValidationError(nameof(Element), errorMessage);
        }

        /// <summary>
        /// Extends the base list with every collection and single child. Single children are added
        /// even when their fields are null, so the list can contain null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_extensionPoints);
            children.AddRange(_childGoalDerivedUseCaseRshps);
            children.AddRange(_communicatingActors);
            children.Add(_element);
            children.AddRange(_useCaseStories);
            children.Add(_basicFlow);
            children.AddRange(_childUseCaseAttachRships);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);
            children.AddRange(_additionalChildren);

            return children;
        }

        /// <summary>
        /// Routes an incoming child by property name. Single children are stored straight into
        /// their fields, skipping the setters, so no Validate or notification happens; collections
        /// use the one-argument Add. Names not listed here go to the base class, and whatever the
        /// branch, the child is reparented to this model at the end.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ExtensionPoints")
            {
                _extensionPoints.Add((UseCaseExtensionPointViewModel)childViewModel);
            }
            else if (propertyName == "ChildGoalDerivedUseCaseRshps")
            {
                _childGoalDerivedUseCaseRshps.Add((DerivingGoalViewModel)childViewModel);
            }
            else if (propertyName == "CommunicatingActors")
            {
                _communicatingActors.Add((CommunicatingActorViewModel)childViewModel);
            }
            else if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "UseCaseStories")
            {
                _useCaseStories.Add((UseCaseStoryViewModel)childViewModel);
            }
            else if (propertyName == "BasicFlow")
            {
                _basicFlow = (UseCaseFlowViewModel)childViewModel;
            }
            else if (propertyName == "ChildUseCaseAttachRships")
            {
                _childUseCaseAttachRships.Add((UseCaseAttachRshipViewModel)childViewModel);
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are assigned through their setters, so each differing value triggers a full
        /// Validate and a notification. Collections are rebuilt through CopyFromViewDataCollection,
        /// and single children come from ViewModelFactory.GetOrCreate or become null.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var useCaseDialogData = (UseCaseDialogData)viewData;
            Name = useCaseDialogData.Name;
            Abstract = useCaseDialogData.Abstract;
            ShortDescription = useCaseDialogData.ShortDescription;
            PreCondition = useCaseDialogData.PreCondition;
            SuccessGuarantee = useCaseDialogData.SuccessGuarantee;
            MinimalGuarantee = useCaseDialogData.MinimalGuarantee;
            TabPositionSettings = useCaseDialogData.TabPositionSettings;
            Identifier = useCaseDialogData.Identifier;
            PlannedWorkload = useCaseDialogData.PlannedWorkload;
            IsFixed = useCaseDialogData.IsFixed;
            AccumulatedPlannedWorkload = useCaseDialogData.AccumulatedPlannedWorkload;
            ArchitectureComponentName = useCaseDialogData.ArchitectureComponentName;
            ArchitectureComponentId = useCaseDialogData.ArchitectureComponentId;
            _extensionPoints.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.ExtensionPoints);
            _childGoalDerivedUseCaseRshps.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.ChildGoalDerivedUseCaseRshps);
            _communicatingActors.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.CommunicatingActors);
            // A null Element in the data clears the field; otherwise the factory supplies the view
            // model, and the setter reparents and validates it.
            Element = useCaseDialogData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, useCaseDialogData.Element);
            _useCaseStories.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.UseCaseStories);
            BasicFlow = useCaseDialogData.BasicFlow == null ? null : ViewModelFactory.GetOrCreate<UseCaseFlowViewModel>(this, useCaseDialogData.BasicFlow);
            _childUseCaseAttachRships.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.ChildUseCaseAttachRships);
            DialogSettings = useCaseDialogData.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, useCaseDialogData.DialogSettings);
            ElementDialogHistoryView = useCaseDialogData.ElementDialogHistoryView == null ? null : ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, useCaseDialogData.ElementDialogHistoryView);
            _additionalChildren.CopyFromViewDataCollection(parent: this, viewDatas: useCaseDialogData.AdditionalChildren);
            // With the flag set, loaded extension points that lack both a name and a condition are
            // dropped. One blank point is then appended when every remaining point has a name.
            ExtendExtensionPointCollection(removeExtensionPointsWithEmptyName: true);

            // Runs after Element has been loaded, so the flag reflects the element just read.
            SetArchitectureComponentEnabledFlag();
        }

        /// <summary>
        /// Each marker step is created only when missing, so repeated calls keep the same
        /// instances. The steps are reparented to this model before InitFlowStepName runs, and they
        /// stay outside any collection and outside GetChildren.
        /// </summary>
        private void InitStartEndStep()
        {
            if (StartFlowStep == null)
            {
                StartFlowStep = new UseCaseFlowStepViewModel()
                {
                    FlowStepKind = FlowStepKind.Start
                };
                StartFlowStep.SetParentViewModel(this);
                StartFlowStep.InitFlowStepName();
            }

            if (EndFlowStep == null)
            {
                EndFlowStep = new UseCaseFlowStepViewModel()
                {
                    FlowStepKind = FlowStepKind.End
                };
                EndFlowStep.SetParentViewModel(this);
                EndFlowStep.InitFlowStepName();
            }
        }

        /// <summary>
        /// Writes scalars, collections and single children back. Identifier,
        /// AccumulatedPlannedWorkload, ElementDialogHistoryView and AdditionalChildren are not
        /// written, and the basic flow and extension points are trimmed after the copy.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var useCaseDialogData = (UseCaseDialogData)viewData;
            useCaseDialogData.Name = this.Name;
            useCaseDialogData.Abstract = this.Abstract;
            useCaseDialogData.ShortDescription = this.ShortDescription;
            useCaseDialogData.PreCondition = this.PreCondition;
            useCaseDialogData.SuccessGuarantee = this.SuccessGuarantee;
            useCaseDialogData.MinimalGuarantee = this.MinimalGuarantee;
            useCaseDialogData.PlannedWorkload = this.PlannedWorkload;
            useCaseDialogData.IsFixed = this.IsFixed;
            useCaseDialogData.ArchitectureComponentName = this.ArchitectureComponentName;
            useCaseDialogData.ArchitectureComponentId = this.ArchitectureComponentId;
            useCaseDialogData.ExtensionPoints = _extensionPoints.GetViewDataCollection<UseCaseExtensionPointViewData>();
            useCaseDialogData.ChildGoalDerivedUseCaseRshps = _childGoalDerivedUseCaseRshps.GetViewDataCollection<DerivingGoalViewData>();
            useCaseDialogData.CommunicatingActors = _communicatingActors.GetViewDataCollection<CommunicatingActorViewData>();
            useCaseDialogData.Element = this.Element == null ? null : this.Element.GetViewData<ElementStateViewData>();
            useCaseDialogData.UseCaseStories = _useCaseStories.GetViewDataCollection<UseCaseStoryViewData>();
            useCaseDialogData.BasicFlow = this.BasicFlow == null ? null : this.BasicFlow.GetViewData<UseCaseFlowViewData>();
            useCaseDialogData.ChildUseCaseAttachRships = _childUseCaseAttachRships.GetViewDataCollection<UseCaseAttachRshipViewData>();
            useCaseDialogData.DialogSettings = this.DialogSettings == null ? null : this.DialogSettings.GetViewData<DialogSettingsViewData>();
            // A basic flow with neither steps nor alternative flows is saved as null, even though
            // the model keeps it. For example, a flow whose only step was deleted and that has no
            // alternatives is written as null.
            if (this.BasicFlow != null && BasicFlow.AlternativeUseCaseFlows.Count == 0 && BasicFlow.UseCaseFlowSteps.Count == 0)
            {//set to null
                useCaseDialogData.BasicFlow = null;
            }
            useCaseDialogData.TabPositionSettings = this.TabPositionSettings;

            // Runs after ExtensionPoints has been filled, so it can drop the blank entries from
            // the saved data.
            UpdateExtensionPointsForSave(useCaseDialogData);
        }

        /// <summary>
        /// Removes from the saved data every extension point whose Name is null or empty, including
        /// ones with a Condition that ExtendExtensionPointCollection keeps in the model. The
        /// matches are copied into a new list first, so removing from Items does not disturb the
        /// enumeration.
        /// </summary>
        private void UpdateExtensionPointsForSave(UseCaseDialogData useCaseDialogData)
        {
            foreach (var ext in new List<UseCaseExtensionPointViewData>(useCaseDialogData.ExtensionPoints.Items.Where(e => String.IsNullOrEmpty(e.Name))))
            {
                useCaseDialogData.ExtensionPoints.Items.Remove(ext);
            }
        }

        /// <summary>
        /// Yields this model's EntityId and the ArchitectureComponentId, skipping whichever is
        /// null, so the sequence holds zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return EntityId;
            }

            if (ArchitectureComponentId != null)
            {
                yield return ArchitectureComponentId;
            }
        }

    }

    #endregion Ria generated code
}
