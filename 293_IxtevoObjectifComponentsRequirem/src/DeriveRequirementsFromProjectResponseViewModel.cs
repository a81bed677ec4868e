using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Coherent view values and operations for entity type DeriveRequirementsFromProjectResponseViewData. 
    /// </summary>
    [ViewModel(typeof(DeriveRequirementsFromProjectResponseViewData))]
    public class DeriveRequirementsFromProjectResponseViewModel : ValidatingViewModel 
    {
        private ImportLogDialogModel _deriveImportLog;

        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectResponseViewData.DeriveImportLog"/>
        /// </summary>
        public ImportLogDialogModel DeriveImportLog
        {
            get { return _deriveImportLog; }
            set
            {
                if (_deriveImportLog != value)
                {
                    var oldDeriveImportLog = _deriveImportLog;
                    _deriveImportLog = value;
                    // Parent is set only for a non-null log; the replaced log keeps its old parent
                    // reference.
                    if (_deriveImportLog != null)
                    {
                        _deriveImportLog.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DeriveImportLog");
                }
            }
        }
        

        /// Constructor for the <see cref="DeriveRequirementsFromProjectResponseViewData"/> entity type.
        public DeriveRequirementsFromProjectResponseViewModel() 
        {
        }

        /// Adds a child view model to this view model.
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "DeriveImportLog":
                    // The field is assigned directly, without the property setter, so adding a
                    // child neither validates nor raises PropertyChanged.
                    _deriveImportLog = (ImportLogDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Parent is set for every child, including those handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the properties of the specified view data to this ViewModel.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castViewData = (DeriveRequirementsFromProjectResponseViewData)viewData;
            // GetOrCreate may return an existing view model for the same view data, so the
            // reference check in the setter can skip notification.
            DeriveImportLog = castViewData.DeriveImportLog != null ? ViewModelFactory.GetOrCreate<ImportLogDialogModel>(this, castViewData.DeriveImportLog) : null;

        }

        /// <summary>
        /// Copies the properties of this ViewModel to the specified view data.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castViewData = (DeriveRequirementsFromProjectResponseViewData)viewData;
            castViewData.DeriveImportLog = DeriveImportLog?.GetViewData<ImportLogDialogData>();
        }

        /// Method used to navigate child viewmodels.
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Added even when null, so callers walking the children must skip null entries.
            children.Add(_deriveImportLog);
            return children;
        }

        /// <summary>
        /// Returns the EntityIds of all entities that are observed by this ViewModel.
        /// </summary>
        /// <returns>The EntityIds of all entities that are observed by this ViewModel.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        /// <summary>
        /// Check validation of values of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            ValidateDeriveImportLog();

        }

        private void ValidateDeriveImportLog()
        {
            string errorMessage = null;

            SetValidationError("DeriveImportLog", errorMessage);
        }
    }
}
