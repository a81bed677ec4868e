/*
 * Holds the state of a confirmation step for creating a value stream project: short name, name,
 * the chosen source (a template name or an XMIFilePath), organization, stereotype hierarchy,
 * flags, creation status and failure message. Most setters store the value, run Validate over
 * every property, then raise PropertyChanged. The two source-kind flags are kept mutually
 * exclusive and, with XMIFilePath and SelectedTemplateName, drive the derived SourceName. Values
 * arrive through CopyFromViewData, which assigns through the setters, and part of them flows back
 * through CopyToViewData. A nested create-project dialog view model is held as a child and
 * parented to this instance both when assigned and when added through AddChild.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Names the view data type this view model is paired with. Both copy methods cast their
    /// argument to that type, so any other type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogConfirmProjectViewData))]
    public class CreateValueStreamsDialogConfirmProjectViewModel : ValidatingViewModel
    {
        #region Properties and backing fields
        private string _shortName;

        public string ShortName
        {
            get => _shortName;
            set
            {
                // Equality guard: assigning the current value does nothing, so no validation or
                // notification runs. Strings compare by value, so an equal but distinct string
                // instance is also skipped.
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;
                    // Validate runs before the notification, so validation for the new value has
                    // already happened when listeners are told about ShortName.
                    Validate();
                    FirePropertyChanged(nameof(ShortName));
                }
            }
        }
        private string _name;

        public string Name
        {
            get => _name;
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
        private string _xMIFilePath;

        public string XMIFilePath
        {
            get => _xMIFilePath;
            set
            {
                if (_xMIFilePath != value)
                {
                    var oldValue = _xMIFilePath;
                    _xMIFilePath = value;
                    // SourceName returns this path when only IsCreateFromFile is set, so its
                    // change is announced too. The field is already updated, so listeners reading
                    // SourceName get the new path.
                    FirePropertyChanged(nameof(SourceName));
                    Validate();
                    FirePropertyChanged(nameof(XMIFilePath));
                }
            }
        }
        private string _selectedTemplateName;

        public string SelectedTemplateName
        {
            get => _selectedTemplateName;
            set
            {
                if (_selectedTemplateName != value)
                {
                    var oldValue = _selectedTemplateName;
                    _selectedTemplateName = value;
                    // SourceName returns this name whenever IsCreateFromTemplate is set, so it is
                    // re-announced along with the template name itself.
                    FirePropertyChanged(nameof(SourceName));
                    Validate();
                    FirePropertyChanged(nameof(SelectedTemplateName));
                }
            }
        }
        private bool _createAsTemplate;

        public bool CreateAsTemplate
        {
            get => _createAsTemplate;
            set
            {
                if (_createAsTemplate != value)
                {
                    var oldValue = _createAsTemplate;
                    _createAsTemplate = value;
                    Validate();
                    FirePropertyChanged(nameof(CreateAsTemplate));
                }
            }
        }
        private string _selectedOrganizationName;

        public string SelectedOrganizationName
        {
            get => _selectedOrganizationName;
            set
            {
                if (_selectedOrganizationName != value)
                {
                    var oldValue = _selectedOrganizationName;
                    _selectedOrganizationName = value;
                    Validate();
                    FirePropertyChanged(nameof(SelectedOrganizationName));
                }
            }
        }
        private bool _isCreateFromTemplate;

        public bool IsCreateFromTemplate
        {
            get => _isCreateFromTemplate;
            set
            {
                if (_isCreateFromTemplate != value)
                {
                    bool oldValue = _isCreateFromTemplate;
                    _isCreateFromTemplate = value;
                    // Choosing a template clears the file flag through its backing field rather
                    // than its setter, so only one SourceName notification follows, the one below.
                    // Setting this flag to false leaves the file flag as it was, so both flags can
                    // be false, and SourceName then returns null.
                    if (value)
                    {
                        _isCreateFromFile = false;
                        FirePropertyChanged(nameof(IsCreateFromFile));
                    }
                    FirePropertyChanged(nameof(SourceName));
                    FirePropertyChanged(nameof(IsCreateFromTemplate));
                }
            }
        }
        private bool _isCreateFromFile;

        public bool IsCreateFromFile
        {
            get => _isCreateFromFile;
            set
            {
                if (_isCreateFromFile != value)
                {
                    bool oldValue = _isCreateFromFile;
                    _isCreateFromFile = value;
                    // Mirror of the template flag: turning file mode on clears the template flag
                    // directly and announces that change, while turning it off leaves the template
                    // flag alone.
                    if (value)
                    {
                        _isCreateFromTemplate = false;
                        FirePropertyChanged(nameof(IsCreateFromTemplate));
                    }
                    FirePropertyChanged(nameof(SourceName));
                    FirePropertyChanged(nameof(IsCreateFromFile));
                }
            }
        }

        /// <summary>
        /// The template check comes first: with IsCreateFromTemplate true and SelectedTemplateName
        /// "T", the result is "T" whatever XMIFilePath holds; with only IsCreateFromFile true it is
        /// XMIFilePath; with neither, null. There is no setter, so each setter that feeds it raises
        /// its change explicitly.
        /// </summary>
        public string SourceName
        {
            get
            {
                if (_isCreateFromTemplate)
                {
                    return SelectedTemplateName;
                }
                else if (_isCreateFromFile)
                {
                    return XMIFilePath;
                }
                return null;
            }
        }

        private ValueStreamProjectCreationStatus _creationStatus;
        public ValueStreamProjectCreationStatus CreationStatus
        {
            get => _creationStatus;
            // Unlike most setters here, status and failure message only raise PropertyChanged and
            // do not call Validate.
            set
            {
                if (_creationStatus != value)
                {
                    _creationStatus = value;

                    FirePropertyChanged(nameof(CreationStatus));
                }
            }
        }
        private string _creationFailedMessage;
        public string CreationFailedMessage
        {
            get => _creationFailedMessage;
            set
            {
                if (_creationFailedMessage != value)
                {
                    _creationFailedMessage = value;

                    FirePropertyChanged(nameof(CreationFailedMessage));
                }
            }
        }
        private CreateValueStreamsDialogCreateProjectDialogModel _createProjectDialog;
        public CreateValueStreamsDialogCreateProjectDialogModel CreateProjectDialog
        {
            get
            {
                return _createProjectDialog;
            }
            set
            {
                // A newly assigned dialog is parented to this view model. Assigning null only
                // drops the reference, and the previous dialog is not detached here.
                if (_createProjectDialog != value)
                {
                    _createProjectDialog = value;

                    if (_createProjectDialog != null)
                    {
                        _createProjectDialog.SetParentViewModel(this);
                    }

                    // Validate precedes the notification, in the same order as the scalar setters.
                    Validate();
                    FirePropertyChanged(nameof(CreateProjectDialog));
                }
            }
        }
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private bool _isMigrationFromOtherSystem;

        public bool IsMigrationFromOtherSystem
        {
            get => _isMigrationFromOtherSystem;
            set
            {
                if (_isMigrationFromOtherSystem != value)
                {
                    var oldValue = _isMigrationFromOtherSystem;
                    _isMigrationFromOtherSystem = value;
                    Validate();
                    FirePropertyChanged(nameof(IsMigrationFromOtherSystem));
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Runs each per-property validator in turn. Each one passes a null message to
        /// SetValidationError under its property name, so none of them ever reports a message.
        /// </summary>
        protected override void Validate()
        {
            ValidateShortName();
            ValidateName();
            ValidateXMIFilePath();
            ValidateSelectedTemplateName();
            ValidateCreateAsTemplate();
            ValidateSelectedOrganizationName();
            ValidateCreateProjectDialog();
            ValidateIsCreateFromTemplate();
            ValidateIsCreateFromFile();
            ValidateCreationStatus();
            ValidateCreationFailedMessage();
            ValidateStereoTypeHierarchy();
            ValidateIsMigrationFromOtherSystem();
        }

        /// <summary>
        /// Every validator has this shape: build a message, here always null, and record it under
        /// the nameof key, so renaming a property keeps the key in step.
        /// </summary>
        private void ValidateShortName()
        {
            string errorMessage = null;

            SetValidationError(nameof(ShortName), errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateXMIFilePath()
        {
            string errorMessage = null;

            SetValidationError(nameof(XMIFilePath), errorMessage);
        }

        private void ValidateSelectedTemplateName()
        {
            string errorMessage = null;

            SetValidationError(nameof(SelectedTemplateName), errorMessage);
        }

        private void ValidateCreateAsTemplate()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreateAsTemplate), errorMessage);
        }

        private void ValidateSelectedOrganizationName()
        {
            string errorMessage = null;

            SetValidationError(nameof(SelectedOrganizationName), errorMessage);
        }

        private void ValidateCreateProjectDialog()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreateProjectDialog), errorMessage);
        }

        private void ValidateIsCreateFromTemplate()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsCreateFromTemplate), errorMessage);
        }

        private void ValidateIsCreateFromFile()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsCreateFromFile), errorMessage);
        }

        private void ValidateCreationStatus()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreationStatus), errorMessage);
        }

        private void ValidateCreationFailedMessage()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreationFailedMessage), errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
        }

        private void ValidateIsMigrationFromOtherSystem()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsMigrationFromOtherSystem), errorMessage);
        }
        #endregion

        #region ViewData Binding

        /// <summary>
        /// Assigns through the public setters, so each changed value triggers Validate and
        /// PropertyChanged, and unchanged values are skipped by the guards. XMIFilePath and
        /// SelectedTemplateName also re-announce SourceName. The source-kind flags, creation status
        /// and failure message are not read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogConfirmProjectViewData)viewData;

            ShortName = data.ShortName;
            Name = data.Name;
            XMIFilePath = data.XMIFilePath;
            SelectedTemplateName = data.SelectedTemplateName;
            CreateAsTemplate = data.CreateAsTemplate;
            SelectedOrganizationName = data.SelectedOrganizationName;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            IsMigrationFromOtherSystem = data.IsMigrationFromOtherSystem;
            // GetOrCreate gets this instance as parent together with the dialog's view data. A
            // null dialog in the data sets the property to null, and the setter parents any
            // non-null result to this again.
            CreateProjectDialog = data.CreateProjectDialog != null ? ViewModelFactory.GetOrCreate<CreateValueStreamsDialogCreateProjectDialogModel>(this, data.CreateProjectDialog) : null;
        }

        /// <summary>
        /// Writes back only ShortName, Name and the nested dialog. The dialog's view data is
        /// produced by the child itself, and a missing dialog writes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogConfirmProjectViewData)viewData;

            data.ShortName = ShortName;
            data.Name = Name;
            data.CreateProjectDialog = CreateProjectDialog?.GetViewData<CreateValueStreamsDialogCreateProjectDialogData>();
        }
        /// <summary>
        /// Yields this view model's own EntityId when set and otherwise an empty sequence. The
        /// nested dialog adds no ids here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        /// <summary>
        /// Appends the dialog field to the list from the base. The field is read directly rather
        /// than through the property.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_createProjectDialog);
            return children;
        }

        /// <summary>
        /// Stores a child by property name directly in the backing field and bypasses the setter,
        /// so no Validate or PropertyChanged runs. Other names go to the base. A child of the wrong
        /// type makes the cast throw.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(CreateProjectDialog):
                    _createProjectDialog = (CreateValueStreamsDialogCreateProjectDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set after either branch, so children handled by the base are also
            // parented to this view model.
            childViewModel.SetParentViewModel(this);
        }
    }
}
