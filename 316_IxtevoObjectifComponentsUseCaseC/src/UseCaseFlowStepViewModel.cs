/*
 * Models one step of a use case flow for editing: description, name, step number, position, a Guid
 * called IntermediaryId, the step kind and several UI flags. The data setters call Validate before
 * notifying; Validate runs eleven validators that each clear their property's error, so the step
 * is always reported valid. CopyFromViewData loads values through those setters, replaces an empty
 * IntermediaryId and derives FlowStepKind from how its parent flow is nested. CopyToViewData sends
 * the five data values back. InitFlowStepName supplies a default name from the step kind or parent
 * flow, never overwriting an existing name.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// View model for <see cref="UseCaseFlowStepViewData"/>.
    /// </summary>
    [ViewModel(typeof(UseCaseFlowStepViewData))]
    public class UseCaseFlowStepViewModel
        : ValidatingViewModel
    {
        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        public UseCaseFlowStepViewModel()
        {
            // Going through the setter means a new step already has a non-empty id and has run
            // Validate once; CopyFromViewData may later overwrite the id.
            this.IntermediaryId = Guid.NewGuid();
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// Leaves any non-empty name alone. Otherwise Base steps get the localized start label, End
        /// steps the localized end label, and other kinds take the parent flow's name when the
        /// parent is a UseCaseFlowViewModel; with any other parent the name stays as it is.
        /// </summary>
        internal void InitFlowStepName()
        {
            if (!string.IsNullOrEmpty(_name))
                return;
            if (this.FlowStepKind == FlowStepKind.Base)
            {
                // Writes the field directly instead of using the Name setter, so Validate is
                // skipped and only this notification fires; the same holds for the two branches
                // below.
                _name = LocalizationService.Localize("StoriesControl_StartElement");
                FirePropertyChanged("Name", false);
            }
            else if (this.FlowStepKind == FlowStepKind.End)
            {
                _name = LocalizationService.Localize("StoriesControl_EndElement");
                FirePropertyChanged("Name", false);
            }
            else
            {
                if (this.ParentViewModel is UseCaseFlowViewModel flow)
                {
                    _name = flow.Name;
                    FirePropertyChanged("Name", false);
                }
            }
        }

        #endregion Internal Methods

        #region ViewModel Properties

        /// <summary>
        /// Indicates whether or not this flow step is selected in its viewer.
        /// </summary>
        public bool UiIsSelected
        {
            get => _UiIsSelected;
            set
            {
                // Only a real change fires the notification.
                if(this._UiIsSelected != value)
                {
                    _UiIsSelected = value;
                    FirePropertyChanged(nameof(UiIsSelected), false);
                }
            }
        }

        /// <summary>
        /// Indicates whether or not the Flow Step is the first step.
        /// </summary>  
        public bool IsFirstStep
        {
            get => _isFirstStep;
            set
            {
                // Stores and notifies on every assignment, even when the value is unchanged; the
                // Position setter assigns this property too.
                _isFirstStep = value;
                FirePropertyChanged(nameof(IsFirstStep), false);
            }
        }

        /// <summary>
        /// Indicates whether or not the Flow Step is the last step.
        /// </summary>
        public bool IsLastStep
        {
            get => _isLastStep;
            set
            {
                // Not derived from Position here; the value changes only when something assigns
                // it.
                _isLastStep = value;
                FirePropertyChanged(nameof(IsLastStep), false);
            }
        }

        /// <summary>
        /// Indicates whether or not the text-box for the StepName is visible and can be edited.
        /// </summary>
        public bool StartInEditMode
        {
            get => _startInEditMode;
            // No notification is raised, so bindings do not see later changes to this flag.
            set => _startInEditMode = value;
        }

        /// <summary>
        /// enumerable of view models of selected flows. 
        /// </summary>
        public ReadOnlyCollection<UseCaseFlowViewModel> AssociatedScenarios
        {
            get => _associatedScenarios;
            // Private setter; the field starts as an empty read-only collection, so readers do not
            // get null.
            private set
            {
                _associatedScenarios = value;
                FirePropertyChanged(nameof(AssociatedScenarios));
            }
        }

        /// <summary>
        /// Description of the FlowStep
        /// </summary>
        public string Description
        {
            get => this._description;
            set
            {
                if (_description != value)
                {
                    this._description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Position of the <see cref="UseCaseFlowStepViewModel"/> in the Story.
        /// </summary>
        public long Position
        {
            get => this._position;
            set
            {
                if (_position != value)
                {
                    this._position = value;
                    // Keeps IsFirstStep in line with Position: for example moving from 0 to 3 sets
                    // it false and fires its notification before Position's own. Assigning 0 to a
                    // new step is no change and skips this line, which is why the field for
                    // IsFirstStep starts true.
                    this.IsFirstStep = this._position == 0L;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// IntermediaryId of the FlowStep
        /// </summary>
        public Guid IntermediaryId
        {
            get => this._intermediaryId;
            set
            {
                if (_intermediaryId != value)
                {
                    this._intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }

        /// <summary>
        /// Kind of the flow step.
        /// </summary>
        public FlowStepKind FlowStepKind
        {
            get => _flowStepKind;
            set
            {
                if (_flowStepKind != value)
                {
                    _flowStepKind = value;
                    FirePropertyChanged(nameof(FlowStepKind));
                }
            }
        }
        
        #endregion ViewModel Properties

        #region ValidatingViewModel Methods

        /// <summary>
        /// Validate the view model.
        /// </summary>
        protected override void Validate()
        {
            // The order has no effect on the outcome, since every validator only clears an error.
            ValidateDescription();
            ValidatePosition();
            ValidateIntermediaryId();
            ValidateAssociatedScenarios();
            ValidateStartInEditMode();
            ValidateFlowStepKind();
            ValidateName();
            ValidateIsFirstStep();
            ValidateIsLastStep();
            ValidateStepNumber();
            ValidateUiIsSelected();
        }
        private void ValidateDescription()
        {
            this.SetValidationError(nameof(Description), null);
        }
        private void ValidatePosition()
        {
            this.SetValidationError(nameof(Position), null);
        }

        private void ValidateIntermediaryId()
        {
            SetValidationError(nameof(IntermediaryId), null);
        }

        private void ValidateStartInEditMode()
        {
            SetValidationError(nameof(StartInEditMode), null);
        }

        /// <summary>
        /// Copy all information from the view data to the view model.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for other view data types. Values go through
            // the setters, so each changed one validates and notifies, and Position also updates
            // IsFirstStep.
            UseCaseFlowStepViewData stepData = (UseCaseFlowStepViewData)viewData;
            this.Description = stepData.Description;
            this.IntermediaryId = stepData.IntermediaryId;
            this.Name = stepData.Name;
            this.StepNumber = stepData.StepNumber;
            this.Position = stepData.Position;

            // View data holding Guid.Empty gets a freshly generated id, so every loaded step has a
            // non-empty IntermediaryId.
            if (this.IntermediaryId == Guid.Empty)
                this.IntermediaryId = Guid.NewGuid();
            // Init flow step kind
            if (this.ParentViewModel is UseCaseFlowViewModel)
            {
                // A flow nested inside another flow makes this an Alternate step, while a flow
                // with any other parent makes it Base. When this step's parent is not a
                // UseCaseFlowViewModel, the kind keeps its current value, Base by default.
                if (((UseCaseFlowViewModel)this.ParentViewModel).ParentViewModel is UseCaseFlowViewModel)
                    this.FlowStepKind = FlowStepKind.Alternate;
                else
                    this.FlowStepKind = FlowStepKind.Base;
            }
        }

        /// <summary>
        /// Copy all information from the view model to the view data.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the five data values are written back; FlowStepKind and the UI flags are not.
            UseCaseFlowStepViewData stepData = (UseCaseFlowStepViewData)viewData;
            stepData.Description = this.Description;
            stepData.Name = this.Name;
            stepData.StepNumber = this.StepNumber;
            stepData.Position = this.Position;
            stepData.IntermediaryId = this.IntermediaryId;
        }

        /// <summary>
        /// Returns an enumerable of <see cref="EntityId"/> that are observed by this <see cref="ViewModel"/>.
        /// </summary>
        /// <returns>A enumerable of observed EntityIds.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A step observes only its own entity id, and nothing when that id is null.
            if (EntityId != null)
                yield return EntityId;
        }

        #endregion ValidatingViewModel Methods

        #region Utility Methods

        private ReadOnlyCollection<UseCaseFlowViewModel> _associatedScenarios = new ReadOnlyCollection<UseCaseFlowViewModel>(new List<UseCaseFlowViewModel>());
        /// <summary>
        /// Base is the default kind, which InitFlowStepName maps to the start label.
        /// </summary>
        private FlowStepKind _flowStepKind = FlowStepKind.Base;

        private void ValidateFlowStepKind()
        {
            SetValidationError(nameof(FlowStepKind), null);
        }

        /// <summary>
        /// Name of the FlowStep
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before the notification, as in the other data setters.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private void ValidateName()
        {
            SetValidationError(nameof(Name), null);
        }
        private void ValidateIsFirstStep()
        {
            SetValidationError(nameof(IsFirstStep), null);
        }

        private void ValidateIsLastStep()
        {
            SetValidationError(nameof(IsLastStep), null);
        }

        /// <summary>
        /// Step Number.
        /// </summary>
        public long StepNumber
        {
            get => _stepNumber;
            set
            {
                if(_stepNumber != value)
                {
                    // Like the other data setters, an unchanged number skips both validation and
                    // notification.
                    _stepNumber = value;
                    Validate();
                    FirePropertyChanged(nameof(StepNumber));
                }
            }
        }
        private void ValidateStepNumber()
        {
            SetValidationError(nameof(StepNumber), null);
        }

        private void ValidateUiIsSelected()
        {
            SetValidationError(nameof(UiIsSelected), null); // Always valid
        }

        private void ValidateAssociatedScenarios()
        {
            SetValidationError(nameof(AssociatedScenarios), null);
        }

        #endregion Utility Methods

        #region Fields
        private bool _UiIsSelected;
        /// <summary>
        /// True by default to match the default position 0.
        /// </summary>
        private bool _isFirstStep = true;
        private bool _isLastStep;
        private bool _startInEditMode;
        private string _description;
        private long _position;
        private Guid _intermediaryId;
        private string _name;
        private long _stepNumber;
        #endregion
    }
}
