/*
 * Holds a master and a detail Excel mapping child model plus a CSV flag for one dialog, and
 * derives a dialog-level invalid-configuration flag from the two children. CopyFromViewData sets
 * IsCsvFile, builds Master and Detail through ViewModelFactory, and then recomputes
 * HasInvalidConfiguration. CopyToViewData writes the CSV flag and the children's view data back.
 * When a child's configuration changes, NotifyConfigurationChanged recomputes the flag and passes
 * the notice on to the parent if that parent is an ArtefactsFromExcelDialogModel.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Model for Artefacts Excel Mapping Dialog.
    /// </summary>
    [ViewModel(typeof(ArtefactsExcelMappingDialogData))]
    public class ArtefactsExcelMappingDialogModel : ValidatingViewModel
    {
        private ArtefactsExcelMappingViewModel _master;
        private ArtefactsExcelMappingViewModel _detail;
        private bool _hasInvalidConfiguration;
        private bool _isCsvFile;

        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets Master.
        /// </summary>
        public ArtefactsExcelMappingViewModel Master
        {
            get { return _master; }
            set
            {
                // The reference check skips re-parenting, validation and notification when the
                // same child is assigned again. A new child is attached to this model before
                // Validate runs and before listeners hear of the change.
                if (_master != value)
                {
                    _master = value;
                    if (_master != null) _master.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Master");
                }
            }
        }

        /// <summary>
        /// Gets or sets Detail.
        /// </summary>
        public ArtefactsExcelMappingViewModel Detail
        {
            get { return _detail; }
            set
            {
                if (_detail != value)
                {
                    _detail = value;
                    if (_detail != null) _detail.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Detail");
                }
            }
        }

        protected override void Validate()
        {
            ValidateMaster();
            ValidateDetail();
            // Of the four checks, only this one can produce a non-null error, and it reads the
            // stored flag. The HasInvalidConfiguration setter does not call Validate, so this
            // error follows the flag's value at the time Validate last ran.
            ValidateHasInvalidConfiguration();
            ValidateIsCsvFile();
        }

        private void ValidateMaster()
        {
            string error = null;
            SetValidationError("Master", error);
        }

        private void ValidateDetail()
        {
            string error = null;
            SetValidationError("Detail", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_master);
            children.Add(_detail);
            return children;
        }

        /// <summary>
        /// Used when children are attached by property name. Master and Detail are written straight
        /// into their fields, bypassing the property setters, so no Validate or change notification
        /// runs here. Every child, including one passed on to the base, gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Master")
                _master = (ArtefactsExcelMappingViewModel)childViewModel;
            else if (propertyName == "Detail")
                _detail = (ArtefactsExcelMappingViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ArtefactsExcelMappingDialogData)viewData;
            this.IsCsvFile = data.IsCsvFile;
            this.Master = data.Master != null ? ViewModelFactory.GetOrCreate<ArtefactsExcelMappingViewModel>(this, data.Master) : null;
            this.Detail = data.Detail != null ? ViewModelFactory.GetOrCreate<ArtefactsExcelMappingViewModel>(this, data.Detail) : null;
            // Runs after both children are assigned because the flag is built from their own
            // HasInvalidConfiguration values; for example, a Master reporting true and a null
            // Detail give true.
            UpdateConfigurationStatus();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ArtefactsExcelMappingDialogData)viewData;
            data.IsCsvFile = this.IsCsvFile;
            // HasInvalidConfiguration is not written here; it is rebuilt from the children on the
            // next CopyFromViewData or NotifyConfigurationChanged.
            data.Master = this.Master != null ? this.Master.GetViewData<ArtefactsExcelMappingViewData>() : null;
            data.Detail = this.Detail != null ? this.Detail.GetViewData<ArtefactsExcelMappingViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null) yield return this.EntityId;
        }

        public bool HasInvalidConfiguration
        {
            get { return _hasInvalidConfiguration; }
            set
            {
                if (_hasInvalidConfiguration == value)
                    return;

                _hasInvalidConfiguration = value;
                FirePropertyChanged("HasInvalidConfiguration");
            }
        }

        private void ValidateHasInvalidConfiguration()
        {
            string error = null;
            if (_hasInvalidConfiguration)
            {
                error = "Configuration is not valid.";
            }
            SetValidationError("HasInvalidConfiguration", error);
        }

        public bool SelfAndChildrenAreValid
        {
            // Reads base.IsValid directly, so unlike IsValid it does not run
            // PropagateDialogValidation first, and it also requires the configuration flag to be
            // false.
            get { return base.IsValid && !this.HasInvalidConfiguration; }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs on every read of IsValid, before the base result
                // is taken.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Updates the HasInvalidConfiguration based on child ViewModels' states.
        /// </summary>
        private void UpdateConfigurationStatus()
        {
            HasInvalidConfiguration = (Master != null && Master.HasInvalidConfiguration) ||
                                       (Detail != null && Detail.HasInvalidConfiguration);
        }

        /// <summary>
        /// Updates the configuration status and notifies the parent (ArtefactsFromExcelDialogModel).
        /// </summary>
        public void NotifyConfigurationChanged()
        {
            UpdateConfigurationStatus();

            // With any other parent type or no parent, only this model's flag is updated and
            // nothing is forwarded.
            var parent = ParentViewModel as ArtefactsFromExcelDialogModel;
            if (parent != null)
            {
                parent.NotifyConfigurationChanged();
            }
        }

        public bool IsCsvFile
        {
            get { return _isCsvFile; }
            set
            {
                if (_isCsvFile != value)
                {
                    var oldValue = _isCsvFile;
                    _isCsvFile = value;
                    Validate();
                    FirePropertyChanged("IsCsvFile");
                }
            }
        }

        private void ValidateIsCsvFile()
        {
            string error = null;
            SetValidationError("IsCsvFile", error);
        }
    }
}
