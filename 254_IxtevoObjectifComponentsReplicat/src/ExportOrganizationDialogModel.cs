/*
 * Backs the export-organization dialog. It loads flags, rights, a file path and three child
 * collections from an ExportOrganizationDialogData, lets the view edit them, and writes back only
 * the chosen entities, the encryption flag, the full-export flag and the path. Most setters go
 * through Validate, which reruns every per-property check and records each result with
 * SetValidationError; the file path is the only check that can yield an error. Child view models
 * live in private ViewModelCollection fields shown through read-only wrappers. GetChildren and
 * AddChild route framework traversal and attachment into those fields by property name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// The attribute pairs this model with ExportOrganizationDialogData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ExportOrganizationDialogData))]
    public class ExportOrganizationDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Status of a running export. The Operation setters below skip Validate and raise
        /// PropertyChanged even when the value is unchanged, so assigning the same value still
        /// notifies the view.
        /// </summary>
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isExportInProgress;

        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }
        public bool OperationFailed
        {
            get
            {
                return _operationFailed;
            }
            set
            {
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }
        public bool IsExportInProgress
        {
            get
            {
                return _isExportInProgress;
            }
            set
            {
                // The equality guard means a repeated assignment neither revalidates nor notifies.
                if (_isExportInProgress != value)
                {
                    _isExportInProgress = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExportInProgress));
                }
            }
        }

        /// <summary>
        /// These lists are the only ones mutated. The public collection properties are
        /// ReadOnlyObservableCollection wrappers built over them in the constructor, so the view
        /// sees every change but cannot add or remove items itself.
        /// </summary>
        private readonly ViewModelCollection<ExportOrganizationDialogOrganizationViewModel> _childOrganizations = new ViewModelCollection<ExportOrganizationDialogOrganizationViewModel>();
        private readonly ViewModelCollection<ExportOrganizationDialogProjectViewModel> _projects = new ViewModelCollection<ExportOrganizationDialogProjectViewModel>();
        private readonly ViewModelCollection<ExportEntityViewModel> _entitiesToExport = new ViewModelCollection<ExportEntityViewModel>();

        public ExportOrganizationDialogModel()
        {
            ChildOrganizations = new ReadOnlyObservableCollection<ExportOrganizationDialogOrganizationViewModel>(_childOrganizations);
            Projects = new ReadOnlyObservableCollection<ExportOrganizationDialogProjectViewModel>(_projects);
            EntitiesToExport = new ReadOnlyObservableCollection<ExportEntityViewModel>(_entitiesToExport);

            // Only organizations and projects are handed to ObserveChildren; the
            // entities-to-export list is not.
            ObserveChildren(_childOrganizations);
            ObserveChildren(_projects);
        }

        private bool _isFullExport;
        public bool IsFullExport
        {
            get
            {
                return _isFullExport;
            }
            set
            {
                if (_isFullExport != value)
                {
                    bool oldValue = _isFullExport;
                    _isFullExport = value;
                    Validate();
                    FirePropertyChanged(nameof(IsFullExport));
                }
            }
        }
        /// <summary>
        /// This runs on every guarded property change and rechecks all properties, not just the one
        /// that changed. Every step except ValidateFilePath clears its property's error, so
        /// FilePath decides whether the model has any error.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsFullExport();
            ValidateFilePath();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationStatus();
            ValidateIsExportInProgress();
            ValidateChildOrganizations();
            ValidateProjects();
            ValidateEntitiesToExport();
            ValidateIsEncrypted();
            ValidateCanExportSxmiOrXmi();
            ValidateHasSxmiExportRights();
            ValidateHasXmiExportRights();
        }

        /// <summary>
        /// Always clears the error; no value of IsFullExport is rejected.
        /// </summary>
        private void ValidateIsFullExport()
        {
            string validationError = null;
            SetValidationError(nameof(IsFullExport), validationError);
        }

        /// <summary>
        /// Each setter here revalidates the whole model. Because IsFullExport is set before
        /// FilePath, an empty-path error can be recorded briefly and is then cleared once a
        /// non-empty path arrives.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExportOrganizationDialogData data = (ExportOrganizationDialogData)viewData;
            IsFullExport = data.IsFullExport;
            FilePath = data.FilePath;
            IsEncrypted = data.IsEncrypted;
            CanExportSxmiOrXmi = data.CanExportSxmiOrXmi;
            HasSxmiExportRights = data.HasSxmiExportRights;
            HasXmiExportRights = data.HasXmiExportRights;
            // Each collection is rebuilt from its matching view-data list, with this model passed
            // as the owner.
            _childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
            _projects.CopyFromViewDataCollection(this, data.Projects);
            _entitiesToExport.CopyFromViewDataCollection(this, data.EntitiesToExport);

            // Overrides the IsEncrypted value loaded above with the SXMI right. For example,
            // data.IsEncrypted = false with HasSxmiExportRights = true leaves IsEncrypted true.
            IsEncrypted = data.HasSxmiExportRights;

            // Forces a full export on every load, so data.IsFullExport never survives. Both result
            // flags are also reset so a reopened dialog shows no earlier outcome.
            IsFullExport = true;
            OperationFailed = false;
            OperationSucceeded = false;
        }

        /// <summary>
        /// Writes back only the user-editable parts. Rights, the status flags, organizations and
        /// projects are left as they were on the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ExportOrganizationDialogData data = (ExportOrganizationDialogData)viewData;
            data.EntitiesToExport = _entitiesToExport.GetViewDataCollection<ExportEntityViewData>();
            data.IsEncrypted = IsEncrypted;
            data.IsFullExport = IsFullExport;
            data.FilePath = FilePath;
        }

        /// <summary>
        /// Yields at most one id, and none while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }

        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // A real change to the path revalidates at once, so the empty-path error appears
                // or clears as the user edits.
                if (_filePath != value)
                {
                    string oldValue = _filePath;
                    _filePath = value;
                    Validate();
                    FirePropertyChanged(nameof(FilePath));
                }
            }
        }

        private void ValidateFilePath()
        {
            string validationError = null;

            // Both null and "" give the localized error; a path of only spaces passes this check.
            if (string.IsNullOrEmpty(_filePath))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_FilePathIsEmpty");
            }

            SetValidationError(nameof(FilePath), validationError);
        }

        public ReadOnlyObservableCollection<ExportOrganizationDialogOrganizationViewModel> ChildOrganizations { get; private set; }

        public ReadOnlyObservableCollection<ExportOrganizationDialogProjectViewModel> Projects { get; private set; }

        public ReadOnlyObservableCollection<ExportEntityViewModel> EntitiesToExport { get; private set; }

        /// <summary>
        /// Creates an export entry and appends it to EntitiesToExport. With localInitialization
        /// true the entry is built here and initialized with this model's EntityId and this model
        /// as parent. Otherwise the view model service builds it.
        /// </summary>
        public ExportEntityViewModel CreateItemInEntitiesToExport(bool localInitialization)
        {
            ExportEntityViewModel result;
            if (localInitialization)
            {
                result = new ExportEntityViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ExportEntityViewModel>(this, 0, null);
            }
            // Whichever branch created it, the entry is added with this model passed alongside it,
            // and the same instance is returned to the caller.
            _entitiesToExport.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the given entry from the backing list; the read-only EntitiesToExport view
        /// reflects the removal.
        /// </summary>
        public void RemoveItemFromEntitiesToExport(ExportEntityViewModel item)
        {
            _entitiesToExport.Remove(item);
        }


        /// <summary>
        /// These status validators always clear their errors.
        /// </summary>
        private void ValidateOperationSucceeded()
        {
            string validationError = null;

            SetValidationError(nameof(OperationSucceeded), validationError);
        }

        private void ValidateOperationFailed()
        {
            string validationError = null;

            SetValidationError(nameof(OperationFailed), validationError);
        }

        private void ValidateOperationStatus()
        {
            string validationError = null;

            SetValidationError(nameof(OperationStatus), validationError);
        }

        private void ValidateIsExportInProgress()
        {
            string validationError = null;

            SetValidationError(nameof(IsExportInProgress), validationError);
        }

        /// <summary>
        /// Children are listed after the base children in a fixed order: organizations, then
        /// projects, then entities to export.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            children.AddRange(_projects.Cast<ViewModel>());
            children.AddRange(_entitiesToExport.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a framework-created child into the backing list named by propertyName; unknown
        /// names fall through to the base class. A child of the wrong type throws an
        /// InvalidCastException at the cast, before any parent is set.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ChildOrganizations):
                    _childOrganizations.Add((ExportOrganizationDialogOrganizationViewModel)childViewModel);
                    break;
                case nameof(Projects):
                    _projects.Add((ExportOrganizationDialogProjectViewModel)childViewModel);
                    break;
                case nameof(EntitiesToExport):
                    _entitiesToExport.Add((ExportEntityViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the base fallback, so each attached child ends up
            // with this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        private bool _isEncrypted;

        public bool IsEncrypted
        {
            get
            {
                return _isEncrypted;
            }
            set
            {
                // Guarded like the other editable flags: only a real change revalidates and
                // notifies. CopyFromViewData sets this property twice, and the second value wins.
                if (_isEncrypted != value)
                {
                    bool oldvalue = _isEncrypted;
                    _isEncrypted = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEncrypted));
                }
            }
        }

        /// <summary>
        /// These validators always clear their errors, so none of these properties can block the
        /// dialog.
        /// </summary>
        private void ValidateIsEncrypted()
        {
            string validationError = null;
            SetValidationError(nameof(IsEncrypted), validationError);
        }

        private void ValidateChildOrganizations()
        {
            string validationError = null;
            SetValidationError(nameof(ChildOrganizations), validationError);
        }

        private void ValidateProjects()
        {
            string validationError = null;
            SetValidationError(nameof(Projects), validationError);
        }

        private void ValidateEntitiesToExport()
        {
            string validationError = null;
            SetValidationError(nameof(EntitiesToExport), validationError);
        }

        private bool _hasSxmiExportRights;

        /// <summary>
        /// Loaded from view data and never written back. Its value also decides IsEncrypted on each
        /// load.
        /// </summary>
        public bool HasSxmiExportRights
        {
            get
            {
                return _hasSxmiExportRights;
            }
            set
            {
                if (_hasSxmiExportRights != value)
                {
                    bool oldValue = _hasSxmiExportRights;
                    _hasSxmiExportRights = value;
                    Validate();
                    FirePropertyChanged(nameof(HasSxmiExportRights));
                }
            }
        }

        private bool _hasXmiExportRights;

        public bool HasXmiExportRights
        {
            get
            {
                return _hasXmiExportRights;
            }
            set
            {
                if (_hasXmiExportRights != value)
                {
                    bool oldValue = _hasXmiExportRights;
                    _hasXmiExportRights = value;
                    Validate();
                    FirePropertyChanged(nameof(HasXmiExportRights));
                }
            }
        }

        private bool _canExportSxmiOrXmi;

        /// <summary>
        /// Loaded from view data only; CopyToViewData does not return it.
        /// </summary>
        public bool CanExportSxmiOrXmi
        {
            get
            {
                return _canExportSxmiOrXmi;
            }
            set
            {
                if (_canExportSxmiOrXmi != value)
                {
                    bool oldValue = _canExportSxmiOrXmi;
                    _canExportSxmiOrXmi = value;
                    Validate();
                    FirePropertyChanged(nameof(CanExportSxmiOrXmi));
                }
            }
        }

        private void ValidateCanExportSxmiOrXmi()
        {
            string validationError = null;
            SetValidationError(nameof(CanExportSxmiOrXmi), validationError);
        }

        private void ValidateHasSxmiExportRights()
        {
            string validationError = null;
            SetValidationError(nameof(HasSxmiExportRights), validationError);
        }

        private void ValidateHasXmiExportRights()
        {
            string validationError = null;
            SetValidationError(nameof(HasXmiExportRights), validationError);
        }
    }
}
