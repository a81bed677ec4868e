/*
 * Collects the inputs for a requirements import: server and client file paths, the target package
 * id and name, and a child collection of available imports. Setters store a value, run Validate
 * over all properties and raise a change event; the only checks that can produce errors are the
 * two requiring a selected package. Children enter the collection either through
 * CreateItemInAvailableImports or through AddChild when children are attached by property name,
 * and GetChildren hands them back to the framework. CopyFromViewData and CopyToViewData move the
 * scalar values and the whole child collection between this model and
 * ImportRequirementsFromWordImportsViewData.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModelAttribute(typeof(ImportRequirementsFromWordImportsViewData))]
    public class ImportRequirementsFromWordImportsViewModel : ValidatingViewModel
    {
        private string _serverFilePath;

        public string ServerFilePath
        {
            get
            {
                return this._serverFilePath;
            }
            set
            {
                // Strings compare by value; an equal path leaves the model untouched.
                if (this._serverFilePath != value)
                {
                    string oldValue = this._serverFilePath;
                    this._serverFilePath = value;
                    this.Validate();
                    this.FirePropertyChanged("ServerFilePath");
                }
            }
        }

        private string _clientFilePath;

        public string ClientFilePath
        {
            get
            {
                return this._clientFilePath;
            }
            set
            {
                if (this._clientFilePath != value)
                {
                    string oldValue = this._clientFilePath;
                    this._clientFilePath = value;
                    this.Validate();
                    this.FirePropertyChanged("ClientFilePath");
                }
            }
        }

        private EntityId _selectedPackageId;

        public EntityId SelectedPackageId
        {
            get
            {
                return this._selectedPackageId;
            }
            set
            {
                // The previous id decides the event after the field is replaced, so the new id is
                // kept even when no event fires.
                EntityId oldValue = this._selectedPackageId;
                this._selectedPackageId = value;
                this.Validate();
                // Fires for null to non-null or for a replacement that EqualsIgnoreVersion does
                // not match; the same entity at another version updates the field without an event
                // if EqualsIgnoreVersion treats them as equal.
                if (((oldValue == null) 
                            && (this._selectedPackageId != null))
                            || ((oldValue != null) 
                            && !oldValue.EqualsIgnoreVersion(this._selectedPackageId)))
                {
                    this.FirePropertyChanged("SelectedPackageId");
                }
            }
        }

        private string _selectedPackageName;

        public string SelectedPackageName
        {
            get
            {
                return this._selectedPackageName;
            }
            set
            {
                if (this._selectedPackageName != value)
                {
                    string oldValue = this._selectedPackageName;
                    this._selectedPackageName = value;
                    this.Validate();
                    this.FirePropertyChanged("SelectedPackageName");
                }
            }
        }

        /// <summary>
        /// Owned, mutable store of child entries; outside code reads it only through
        /// AvailableImports and changes it through the create and remove methods.
        /// </summary>
        private readonly ViewModelCollection<ImportRequirementsFromWordAvailableImportViewModel> _availableImports = new ViewModelCollection<ImportRequirementsFromWordAvailableImportViewModel>();
               
        /// <summary>
        /// Read-only wrapper over _availableImports set up in the constructor; it reflects every
        /// add and remove and forwards their collection-changed notifications.
        /// </summary>
        public ReadOnlyObservableCollection<ImportRequirementsFromWordAvailableImportViewModel> AvailableImports { get; private set; }

        /// <summary>
        /// With localInitialization true the entry is built here and initialized with this model's
        /// EntityId and this as parent; otherwise ViewModelService creates it. Either way it is
        /// appended to _availableImports with this as owner and returned to the caller.
        /// </summary>
        public ImportRequirementsFromWordAvailableImportViewModel CreateItemInAvailableImports(bool localInitialization)
        {
            ImportRequirementsFromWordAvailableImportViewModel item;
            if (localInitialization)
            {
                item = new ImportRequirementsFromWordAvailableImportViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ImportRequirementsFromWordAvailableImportViewModel>(this);
            }
            _availableImports.Add(this, item);
            return item;
        }

        /// <summary>
        /// Detaches an entry; the change is visible through AvailableImports.
        /// </summary>
        public void RemoveItemFromAvailableImports(ImportRequirementsFromWordAvailableImportViewModel item)
        {
            _availableImports.Remove(item);
        }
               
        public ImportRequirementsFromWordImportsViewModel()
        {            
            // Must run before anything reads AvailableImports, which would otherwise be null.
            AvailableImports = new ReadOnlyObservableCollection<ImportRequirementsFromWordAvailableImportViewModel>(_availableImports);
        }

        protected override void Validate()
        {
            
            this.ValidateServerFilePath();
            this.ValidateClientFilePath();
            this.ValidateSelectedPackageId();
            this.ValidateSelectedPackageName();
            this.ValidateAvailableImports();
        }

        private void ValidateServerFilePath()
        {
            string validationResult = null;
            this.SetValidationError("ServerFilePath", validationResult);
        }

        private void ValidateClientFilePath()
        {
            string validationResult = null;
            this.SetValidationError("ClientFilePath", validationResult);
        }

        /// <summary>
        /// A null id yields the localized message; if Localize returns null, the fixed text is used
        /// instead. Example: SelectedPackageId null with no translation gives
        /// "&lt;SelectedPackageId&gt; must not be null."; any non-null id clears the error.
        /// </summary>
        private void ValidateSelectedPackageId()
        {
            string validationResult = null;
            if ((this._selectedPackageId == null))
            {
                validationResult = LocalizationService.Localize("ImportRequirementsFromWord_Imports_NoPackageSelected") ?? "<SelectedPackageId> must not be null.";
            }
            this.SetValidationError("SelectedPackageId", validationResult);
        }

        private void ValidateSelectedPackageName()
        {
            string validationResult = null;
            // Uses the same localization key as the id check, so both properties show one message
            // when no package is chosen; only the fallback text differs.
            if ((this._selectedPackageName == null))
            {
                validationResult = LocalizationService.Localize("ImportRequirementsFromWord_Imports_NoPackageSelected") ?? "<SelectedPackageName> must not be null.";
            }
            this.SetValidationError("SelectedPackageName", validationResult);
        }

        /// <summary>
        /// The collection has no rule; its error is cleared on each pass.
        /// </summary>
        private void ValidateAvailableImports()
        {
            string validationResult = null;
            this.SetValidationError("AvailableImports", validationResult);
        }
        
        /// <summary>
        /// Base children first, then each available import, so walks over the child tree reach
        /// every entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_availableImports.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Entries named AvailableImports go into the collection through the single-argument Add;
        /// every child, whichever branch it took, then gets this as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableImports")
            {
                _availableImports.Add((ImportRequirementsFromWordAvailableImportViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel,  propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordImportsViewData)(viewData));
            this.ServerFilePath = viewDataLocal.ServerFilePath;
            this.ClientFilePath = viewDataLocal.ClientFilePath;
            this.SelectedPackageId = viewDataLocal.SelectedPackageId;
            this.SelectedPackageName = viewDataLocal.SelectedPackageName;
            // Fills the child entries from the view data list through the collection helper, with
            // this model as owner.
            _availableImports.CopyFromViewDataCollection(this, viewDataLocal.AvailableImports);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordImportsViewData)(viewData));
            viewDataLocal.ServerFilePath = this.ServerFilePath;
            viewDataLocal.ClientFilePath = this.ClientFilePath;
            viewDataLocal.SelectedPackageId = this.SelectedPackageId;
            viewDataLocal.SelectedPackageName = this.SelectedPackageName;
            // Replaces the view data's list with one produced from the current entries.
            viewDataLocal.AvailableImports = _availableImports.GetViewDataCollection<ImportRequirementsFromWordAvailableImportViewData>();
        }

        /// <summary>
        /// Yields the own id and then the selected package id, each only if present; child entries
        /// are not listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SelectedPackageId != null)
            {
                yield return SelectedPackageId;
            }
        }
    }
}
