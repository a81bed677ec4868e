/*
 * Holds the state of a merge-from-template dialog as a validating view model bound to
 * MergeFromTemplateDialogData. CopyFromViewData fills the text, date and template properties from
 * the view data. It resolves the template through ViewModelFactory.GetOrCreate and refills a
 * read-only collection with it. CopyToViewData writes back only ShortName, Name and the template's
 * view data. The setters of the data properties rerun Validate before raising change notification,
 * and each per-property validator passes a null error. Selection checks ask the base class for
 * selected children and accept exactly one.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// DISCLAIMER: this is a generated class and should NOT be modified manually, modifications will be overridden (with any regenerate)
    /// If additional logic needs to be added the file MergeFromTemplateDialogModel.custom.cs should be used (see VM Modelitem)
    /// </summary>
    [ViewModel(typeof(MergeFromTemplateDialogData))]
    public class MergeFromTemplateDialogModel : ValidatingViewModel
    {
        #region Internal Fields

        //start aggregations
        private readonly ViewModelCollection<ProjectTemplateViewModel> _projectTemplateViewAsCollection = new ViewModelCollection<ProjectTemplateViewModel>();
        //end aggregations

        private string _shortName;
        private string _name;
        private string _sourceTemplateName;
        private string _sourceTemplateRevisionDescription;
        private DateTime _sourceTemplateRevisionDateTime;
        /// <summary>
        /// The single template child. The ProjectTemplate setter does not touch
        /// _projectTemplateViewAsCollection; only CopyFromViewData clears and refills that
        /// collection with the current template.
        /// </summary>
        private ProjectTemplateViewModel _projectTemplate;
        /// <summary>
        /// Flag changed through IsMergeInProgress, whose setter raises change notification but does
        /// not run Validate.
        /// </summary>
        private bool _isMergeInProgress;
        /// <summary>
        /// Override text for the selection error; while it is null or empty, the
        /// InvalidSelectionErrorMessage getter falls back to localized text.
        /// </summary>
        private string _invalidSelectionErrorMessage;

        #endregion Internal Fields

        #region Constructors

        /// <summary>
        /// Constructor of MergeFromTemplateDialogModel  for VM-Modelitem
        /// </summary>
        public MergeFromTemplateDialogModel()
        {
            //start aggregations
            ProjectTemplateViewAsCollection = new ReadOnlyObservableCollection<ProjectTemplateViewModel>(_projectTemplateViewAsCollection);
            //end aggregations
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Accesses the ShortName object property. 
        /// </summary>
        public string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                // String != compares by value, so assigning equal text does nothing: no validation
                // and no change notification.
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;
                    // Validate re-checks every property, not just this one, so any single change
                    // refreshes all recorded errors before listeners are told of the change.
                    Validate();
                    FirePropertyChanged(nameof(ShortName));
                }
            }
        }

        /// <summary>
        /// Accesses the Name object property. 
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Accesses the SourceTemplateName object property. 
        /// </summary>
        public string SourceTemplateName
        {
            get
            {
                return _sourceTemplateName;
            }
            set
            {
                if (_sourceTemplateName != value)
                {
                    var oldValue = _sourceTemplateName;
                    _sourceTemplateName = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceTemplateName));
                }
            }
        }

        /// <summary>
        /// Accesses the SourceTemplateRevisionDescription object property. 
        /// </summary>
        public string SourceTemplateRevisionDescription
        {
            get
            {
                return _sourceTemplateRevisionDescription;
            }
            set
            {
                if (_sourceTemplateRevisionDescription != value)
                {
                    var oldValue = _sourceTemplateRevisionDescription;
                    _sourceTemplateRevisionDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceTemplateRevisionDescription));
                }
            }
        }

        /// <summary>
        /// Accesses the SourceTemplateRevisionDateTime object property. 
        /// </summary>
        public DateTime SourceTemplateRevisionDateTime
        {
            get
            {
                return _sourceTemplateRevisionDateTime;
            }
            set
            {
                // DateTime != compares ticks only, so a value that differs just in its Kind counts
                // as unchanged and is not stored.
                if (_sourceTemplateRevisionDateTime != value)
                {
                    var oldValue = _sourceTemplateRevisionDateTime;
                    _sourceTemplateRevisionDateTime = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceTemplateRevisionDateTime));
                }
            }
        }

        /// <summary>
        /// Accesses the ProjectTemplate object property. 
        /// </summary>
        public ProjectTemplateViewModel ProjectTemplate
        {
            get
            {
                return _projectTemplate;
            }
            set
            {
                if (_projectTemplate != value)
                {
                    _projectTemplate = value;
                    if (_projectTemplate != null)
                    {
                        // The new template is pointed at this model as its parent before
                        // validation runs; assigning null leaves the previous template's parent
                        // link as it was.
                        _projectTemplate.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ProjectTemplate));
                }
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Runs verification on all user interface properties.
        /// </summary>
        protected override void Validate()
        {
            // Runs the nine property validators in a fixed order; each reports its result for one
            // property name through SetValidationError.
            ValidateShortName();
            ValidateName();
            ValidateSourceTemplateName();
            ValidateSourceTemplateRevisionDescription();
            ValidateSourceTemplateRevisionDateTime();
            ValidateProjectTemplate();
            ValidateIsMergeInProgress();
            ValidateProjectTemplateViewAsCollection();
            ValidateInvalidSelectionErrorMessage();
        }

        /// <summary>
        /// Validates the ShortName.
        /// </summary>
        private void ValidateShortName()
        {
            // Error stays null, so ShortName is reported with no error whatever its value; the
            // other validators in this class follow the same shape.
            string error = null;

            SetValidationError(nameof(ShortName), error);
        }

        /// <summary>
        /// Validates the Name.
        /// </summary>
        private void ValidateName()
        {
            string error = null;

            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// Validates the SourceTemplateName.
        /// </summary>
        private void ValidateSourceTemplateName()
        {
            string error = null;

            SetValidationError(nameof(SourceTemplateName), error);
        }

        /// <summary>
        /// Validates the SourceTemplateRevisionDescription.
        /// </summary>
        private void ValidateSourceTemplateRevisionDescription()
        {
            string error = null;

            SetValidationError(nameof(SourceTemplateRevisionDescription), error);
        }

        /// <summary>
        /// Validates the SourceTemplateRevisionDateTime.
        /// </summary>
        private void ValidateSourceTemplateRevisionDateTime()
        {
            string error = null;

            SetValidationError(nameof(SourceTemplateRevisionDateTime), error);
        }

        private void ValidateProjectTemplate()
        {
            string error = null;

            SetValidationError(nameof(ProjectTemplate), error);
        }

        /// <summary>
        /// Gets all child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Appends the single template child after whatever children the base class reports.
            var children = base.GetChildren();
            children.Add(_projectTemplate);
            return children;
        }

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A ProjectTemplate child is written straight into the field and bypasses the property
            // setter, so no validation or change notification fires. Any other property name is
            // handed to the base class. Both paths then set this model as the child's parent.
            switch (propertyName)
            {
                case nameof(ProjectTemplate):
                    _projectTemplate = (ProjectTemplateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies properties from the specified view data to this view model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so passing any other ViewData type throws InvalidCastException.
            var concreteViewData = (MergeFromTemplateDialogData)viewData;

            // Each assignment goes through its setter, so every changed value triggers a full
            // Validate and a change notification, one property at a time.
            ShortName = concreteViewData.ShortName;
            Name = concreteViewData.Name;
            SourceTemplateName = concreteViewData.SourceTemplateName;
            SourceTemplateRevisionDescription = concreteViewData.SourceTemplateRevisionDescription;
            SourceTemplateRevisionDateTime = concreteViewData.SourceTemplateRevisionDateTime;
            // A null template in the view data yields null here. Otherwise
            // ViewModelFactory.GetOrCreate is asked for a ProjectTemplateViewModel for that data,
            // with this model passed in.
            ProjectTemplate = concreteViewData.ProjectTemplate != null ? ViewModelFactory.GetOrCreate<ProjectTemplateViewModel>(this, concreteViewData.ProjectTemplate) : null;

            // Clearing first stops templates from piling up across repeated copies.
            // ProjectTemplateViewAsCollection then exposes the same template as ProjectTemplate.
            _projectTemplateViewAsCollection.Clear();
            _projectTemplateViewAsCollection.Add(this, ProjectTemplate);
        }

        /// <summary>
        /// Copies this view model's properties to the specified view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only ShortName, Name and the template go back; the source template fields,
            // IsMergeInProgress and the selection message are not written to the view data.
            var concreteViewData = (MergeFromTemplateDialogData)viewData;

            concreteViewData.ShortName = ShortName;
            concreteViewData.Name = Name;
            // The template's own view data comes from GetViewData, or null is written when no
            // template is set.
            concreteViewData.ProjectTemplate = ProjectTemplate != null ? ProjectTemplate.GetViewData<ProjectTemplateViewData>() : null;
        }

        /// <summary>
        /// Gets the entity ids that this view model observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, this model's own EntityId, and nothing while it is null.
            if (EntityId != null)
            { yield return EntityId; }
        }

        #region IsMergeInProgress

        /// <summary>
        /// Unlike the data properties, this setter skips Validate and only raises change
        /// notification when the flag actually flips.
        /// </summary>
        public bool IsMergeInProgress
        {
            get
            {
                return this._isMergeInProgress;
            }
            set
            {
                if(this._isMergeInProgress != value)
                {
                    this._isMergeInProgress = value;
                    this.FirePropertyChanged(nameof(this.IsMergeInProgress));
                }
            }
        }

        /// <summary>
        /// Validates the IsMergeInProgress
        /// </summary>
        private void ValidateIsMergeInProgress()
        {
            string error = null;
            

            this.SetValidationError(nameof(this.IsMergeInProgress), error);
        }
        #endregion IsMergeInProgress

        #region ProjectTemplateViewAsCollection

        /// <summary>
        /// Created once in the constructor as a read-only wrapper over
        /// _projectTemplateViewAsCollection, so it reflects later Clear and Add calls without being
        /// replaced.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectTemplateViewModel> ProjectTemplateViewAsCollection { get; private set; }

        /// <summary>
        /// Validates the ProjectTemplateViewAsCollection
        /// </summary>
        private void ValidateProjectTemplateViewAsCollection()
        {
            string error = null;
            

            this.SetValidationError(nameof(this.ProjectTemplateViewAsCollection), error);
        }
        #endregion ProjectTemplateViewAsCollection

        #region InvalidSelectionErrorMessage

        /// <summary>
        /// Notify the user about the selection being invalid
        /// </summary>
        public bool ValidateSelection()
        {
            // Returns the same result as SelectionIsValid and raises no notification.
            return this.SelectionIsValid;
        }

        /// <summary>
        /// Validates the selection, true if selection is valid, false otherwise
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                // Count() enumerates every child that GetSelectedChildren(true) returns. The
                // selection is valid only at exactly one: zero or two selected children both give
                // false.
                return this.GetSelectedChildren(true).Count() == 1;
            }
        }

        public string InvalidSelectionErrorMessage
        {
            get
            {
                // A non-empty value set from outside wins; otherwise the text is looked up again
                // on every get.
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return this._invalidSelectionErrorMessage;
                }
                
                var errorMessage = LocalizationService.Localize("MergeFromTemlpateDialogModel_InvalidSelection");
                // When the localized result starts with '@', a fixed English text is returned
                // instead.
                if (errorMessage.StartsWith("@"))
                {
                    errorMessage = "Please select valid elements";
                }

                return errorMessage;
            }
            // Setting this raises no change notification and runs no validation; setting null or
            // empty brings back the localized fallback.
            set
            {
                this._invalidSelectionErrorMessage = value;
            }
        }

        /// <summary>
        /// SelectionIsValid is computed and its value is not otherwise announced in this class, so
        /// callers use this to make bindings re-read it after the selection changes.
        /// </summary>
        public void ForceValidityCheck()
        {
            this.FirePropertyChanged(nameof(this.SelectionIsValid));
        }

        /// <summary>
        /// Validates the InvalidSelectionErrorMessage
        /// </summary>
        private void ValidateInvalidSelectionErrorMessage()
        {
            string error = null;

            this.SetValidationError(nameof(this.InvalidSelectionErrorMessage), error);
        }

        #endregion InvalidSelectionErrorMessage

        public override bool IsManualRefreshDisabled => true;

        #endregion Internal Methods
    }
}
