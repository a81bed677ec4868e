/*
 * Holds one additional cost line of an activity for editing: name, planned and actual amounts,
 * registration date, payment due kind and cost category. Most setters rerun the full Validate pass
 * and then raise their change notice. CostCategoryId validates on every assignment but notifies
 * only when the id really differs. Name has the only content rule, the caller-set HasDuplicateName
 * flag adds a second error key, and ErrorMessage collapses both into one localized text.
 * CopyFromViewData loads through the setters and fills a missing registration date with today;
 * CopyToViewData writes back, taking the category id from SelectedCostCategory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityCostViewData))]
    public class ActivityCostViewModel : ValidatingViewModel
    {
        private string _name;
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
                    string oldName = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private double _plannedCosts;
        public double PlannedCosts
        {
            get
            {
                return _plannedCosts;
            }
            set
            {
                if (_plannedCosts != value)
                {
                    double oldPlannedCosts = _plannedCosts;
                    _plannedCosts = value;
                    Validate();
                    FirePropertyChanged("PlannedCosts");
                }
            }
        }
        private double _actualCosts;
        public double ActualCosts
        {
            get
            {
                return _actualCosts;
            }
            set
            {
                if (_actualCosts != value)
                {
                    double oldActualCosts = _actualCosts;
                    _actualCosts = value;
                    Validate();
                    FirePropertyChanged("ActualCosts");
                }
            }
        }
        private DateTime? _registrationDate;
        public DateTime? RegistrationDate
        {
            get
            {
                return _registrationDate;
            }
            set
            {
                if (_registrationDate != value)
                {
                    DateTime? oldRegistrationDate = _registrationDate;
                    _registrationDate = value;

                    // Null and DateTime.MinValue are never kept. Null only reaches this block when
                    // a date was stored before, because equal values skip the outer check, and in
                    // that case the old date is put back. MinValue is replaced by today's date
                    // without a time part. Example: with a date stored, assigning null keeps that
                    // date but still raises the RegistrationDate notice; assigning MinValue stores
                    // today.
                    if (value == null || value == DateTime.MinValue)
                    {
                        _registrationDate = oldRegistrationDate != null && value != DateTime.MinValue
                            ? oldRegistrationDate
                            : _registrationDate = DateTime.Now.Date;
                    }

                    Validate();
                    FirePropertyChanged("RegistrationDate");
                }
            }
        }
        /// <summary>
        /// Any enum value is accepted; ValidatePaymentDue never sets an error.
        /// </summary>
        private PaymentDueKind _paymentDue;
        public PaymentDueKind PaymentDue
        {
            get
            {
                return _paymentDue;
            }
            set
            {
                if (_paymentDue != value)
                {
                    PaymentDueKind oldPaymentDue = _paymentDue;
                    _paymentDue = value;
                    Validate();
                    FirePropertyChanged("PaymentDue");
                }
            }
        }
        private EntityId _costCategoryId;
        public EntityId CostCategoryId
        {
            get
            {
                return _costCategoryId;
            }
            set
            {
                // Assigns and validates even when the same id comes in again. The notice fires
                // only when an id appears where there was none, or when EqualsIgnoreVersion says
                // the old and new ids differ. An id that differs only in version stays silent, and
                // so does null replacing null.
                EntityId oldCostCategoryId = _costCategoryId;
                _costCategoryId = value;
                Validate();
                if ((oldCostCategoryId == null && _costCategoryId != null) ||
                        (oldCostCategoryId != null && !oldCostCategoryId.EqualsIgnoreVersion(_costCategoryId)))
                {
                    FirePropertyChanged("CostCategoryId");
                }
            }
        }

        private CostCategoryViewModel _selectedCostCategory;
        /// <summary>
        /// The setter does not rerun Validate, and CopyFromViewData never assigns it;
        /// CopyToViewData reads its EntityId.
        /// </summary>
        public CostCategoryViewModel SelectedCostCategory
        {
            get
            {
                return _selectedCostCategory;
            }
            set
            {
                if (_selectedCostCategory != value)
                {
                    _selectedCostCategory = value;
                    FirePropertyChanged("SelectedCostCategory");
                }
            }
        }
        public ActivityCostViewModel()
        {
        }
        /// <summary>
        /// ValidateHasDuplicateName sets the error from the current flag on every run, so a full
        /// validation keeps a duplicate error that the HasDuplicateName setter had raised.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePlannedCosts();
            ValidateActualCosts();
            ValidateRegistrationDate();
            ValidatePaymentDue();
            ValidateCostCategoryId();
            ValidateSelectedCostCategory();
            ValidateProjectCurrencyUnit();
            ValidateHasDuplicateName();
        }
        private void ValidateName()
        {
            string validationError = null;

            // Null, empty and whitespace-only names all fail; for example "   " is rejected. The
            // stored text is a fixed English sentence, not a localized one.
            if (string.IsNullOrWhiteSpace(_name))
            {
                validationError = "<Name> must not be null.";
            }
            SetValidationError("Name", validationError);
        }
        /// <summary>
        /// PlannedCosts and ActualCosts carry no rule: their checks always clear the key, so zero
        /// or negative amounts pass.
        /// </summary>
        private void ValidatePlannedCosts()
        {
            string validationError = null;

            SetValidationError("PlannedCosts", validationError);
        }
        private void ValidateActualCosts()
        {
            string validationError = null;

            SetValidationError("ActualCosts", validationError);
        }
        private void ValidateRegistrationDate()
        {
            string validationError = null;

            SetValidationError("RegistrationDate", validationError);
        }
        private void ValidatePaymentDue()
        {
            string validationError = null;

            SetValidationError("PaymentDue", validationError);
        }
        private void ValidateCostCategoryId()
        {
            string validationError = null;

            SetValidationError("CostCategoryId", validationError);
        }
        /// <summary>
        /// Assigns through the setters, so each field that differs from the current value reruns
        /// Validate and raises its notice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityCostViewData castedViewData = (ActivityCostViewData)viewData;
            Name = castedViewData.Name;
            PlannedCosts = castedViewData.PlannedCosts;
            ActualCosts = castedViewData.ActualCosts;
            RegistrationDate = castedViewData.RegistrationDate;
            PaymentDue = castedViewData.PaymentDue;
            CostCategoryId = castedViewData.CostCategoryId;

            // Covers the case the setter skips: a null arriving while the stored date is already
            // null compares equal and leaves the date null. After this line the loaded date is
            // never null.
            if (!RegistrationDate.HasValue)
            {
                RegistrationDate = DateTime.Today.Date;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityCostViewData castedViewData = (ActivityCostViewData)viewData;
            castedViewData.Name = Name;
            castedViewData.PlannedCosts = PlannedCosts;
            castedViewData.ActualCosts = ActualCosts;
            castedViewData.RegistrationDate = RegistrationDate;
            castedViewData.PaymentDue = PaymentDue;
            castedViewData.CostCategoryId = CostCategoryId;
            // Overwrites the id copied from CostCategoryId with the id of SelectedCostCategory, so
            // the selection decides what the view data holds. SelectedCostCategory must be set
            // before this runs, because its EntityId is read without a null check.
            castedViewData.CostCategoryId = _selectedCostCategory.EntityId;
        }

        /// <summary>
        /// Yields the cost's own id and its cost category id, each only when non-null; with neither
        /// set the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (CostCategoryId != null)
            {
                yield return CostCategoryId;
            }
        }

        private string _projectCurrencyUnit;
        /// <summary>
        /// Changing it raises its notice without rerunning Validate.
        /// </summary>
        public string ProjectCurrencyUnit
        {
            get
            {
                return _projectCurrencyUnit;
            }
            set
            {
                if (_projectCurrencyUnit != value)
                {
                    _projectCurrencyUnit = value;
                    FirePropertyChanged("ProjectCurrencyUnit");
                }
            }
        }

        private bool _hasDuplicateName;
        public bool HasDuplicateName
        {
            get
            {
                return _hasDuplicateName;
            }

            // A change sets or clears the HasDuplicateName key directly, using the key name as the
            // error text. It raises ErrorMessage but no notice under the flag's own name.
            set
            {
                if (_hasDuplicateName != value)
                {
                    _hasDuplicateName = value;
                    string validationError = null;
                    if (_hasDuplicateName)
                    {
                        validationError = "HasDuplicateName";
                    }

                    SetValidationError("HasDuplicateName", validationError);
                    FirePropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// PropagateDialogValidation runs before the base result is read; ErrorMessage uses
        /// base.IsValid directly and does not trigger it.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// A duplicate name wins over any other error. Example: a whitespace name together with the
        /// duplicate flag returns only the duplicate text. A whitespace name alone, with
        /// base.IsValid false, returns the general validation text.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                bool hasDuplicateName = HasDuplicateName;
                bool hasValidationErrors = !base.IsValid;
                if (!hasDuplicateName && !hasValidationErrors)
                {
                    return string.Empty;
                }

                var message = new StringBuilder();
                if (hasDuplicateName)
                {
                    message.Append((LocalizationService.Localize("AdditionalCostEditor_Duplicate_Error")).ToString());
                }
                else if (hasValidationErrors)
                {
                    message.Append((LocalizationService.Localize("AdditionalCostEditor_Validate_Error")).ToString());
                }
                return message.ToString();
            }
        }

        /// <summary>
        /// Returns every PaymentDueKind value, sorted by underlying value, and builds a new
        /// sequence on each read.
        /// </summary>
        public IEnumerable<PaymentDueKind> PaymentDues
        {
            get
            {
                return Enum.GetValues(typeof(PaymentDueKind)).Cast<PaymentDueKind>();
            }
        }

        /// <summary>
        /// Only clears its key; ValidateProjectCurrencyUnit below does the same, so neither the
        /// selection nor the currency text is checked.
        /// </summary>
        private void ValidateSelectedCostCategory()
        {
            string validationError = null;
            SetValidationError("SelectedCostCategory", validationError);
        }

        private void ValidateProjectCurrencyUnit()
        {
            string validationError = null;
            SetValidationError("ProjectCurrencyUnit", validationError);
        }

        private void ValidateHasDuplicateName()
        {
            string validationError = null;
            if (_hasDuplicateName)
            {
                validationError = "HasDuplicateName";
            }

            SetValidationError("HasDuplicateName", validationError);
        }
    }
}
